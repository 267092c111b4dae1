/*
 * A clickable reward card. A click asks FriendRewardManager to turn it, and TurnCard then shows
 * the reward icon and amount with a flip animation. IsTurned records whether the card shows a
 * reward. Reset returns a turned card to its face-down pose and re-enables its idle rotation and
 * collider.
 */
using System.Collections;
using UnityEngine;

public class GUIFriendRewardCardElement : MonoBehaviour
{
	[SerializeField] private UISprite spriteBackground;
	[SerializeField] private UISprite spriteIcon;
	[SerializeField] private UILabel labelCount;
	[SerializeField] private UIButtonRotation tweenRotation;
	
	private Transform trans { get; set; }
	
	public bool IsTurned { get; private set; }
	
	void Awake()
	{
		trans = transform;
	}
	
	void OnClick()
	{
		FriendRewardManager.TurnCardRequest(this);
	}
	
	public void Reset()
	{
		if(IsTurned)
		{
			IsTurned = false;
			
			tweenRotation.enabled = true;
			collider.enabled = true;
			
			trans.localEulerAngles = new Vector3(0, 180, 6);
			spriteBackground.gameObject.SetActive(true);
		}
	}
	
	public void TurnCard(int itemID, int amount)
	{
		IsTurned = true;
		
		spriteIcon.spriteName = FriendRewardManager.GetIconNameFromRewardID(itemID);
		labelCount.text = amount.ToString();
		
		// A coroutine cannot start on an inactive object, so there the values are set without the
		// flip.
		if(gameObject.activeInHierarchy)
		{
			StartCoroutine(TurnCardCoroutine());
		}
	}
	
	IEnumerator TurnCardCoroutine()
	{
		// Over about one second the card turns from 180 toward 0 degrees about Y and from 6 toward
		// 0 about Z. The back sprite hides after about half a second, near 90 degrees when the
		// card is edge-on. Finally the angles are snapped to exactly zero.
		float timer = 1f;
		tweenRotation.enabled = false;
		collider.enabled = false;
		
		trans.localEulerAngles = new Vector3(0, 180, 6);
		
		yield return null;
		
		while(timer > .05f)
		{
			timer -= Time.deltaTime;
			trans.localEulerAngles -= new Vector3(0, 180f * Time.deltaTime, 6f * Time.deltaTime);
			if(spriteBackground.gameObject.activeSelf && timer <= .51f)
			{
				spriteBackground.gameObject.SetActive(false);
			}
			
			yield return null;
		}
		
		trans.localEulerAngles = Vector3.zero;
	}
}
