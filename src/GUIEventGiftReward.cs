/*
 * Opens a reward panel showing how many hearts were received, hiding the count for a single heart,
 * and loads the event atlas once.
 */
using UnityEngine;

public class GUIEventGiftReward : GUIBase
{
	[SerializeField]
	private UISprite spriteCharacter;

	[SerializeField]
	private UILabel labelHearts;

	private UIAtlas atlas;

	public void Initialize(int hearts)
	{
		this.Open();
		this.labelHearts.text = "x" + hearts;
		this.labelHearts.gameObject.SetActive(hearts > 1);
		if (this.atlas == null)
		{
			GameObject gameObject = (GameObject)Resources.Load("Interface/EventAtlas_Weihnachts-Aktion");
			if (gameObject != null)
			{
				this.atlas = gameObject.GetComponent<UIAtlas>();
				this.spriteCharacter.atlas = this.atlas;
			}
		}
	}
}
