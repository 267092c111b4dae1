/*
 * One highscore row showing rank, name, level with points, tasks and quests, with an alternating
 * background color. It keeps the player name so its friend-request and message buttons can use it.
 */
using UnityEngine;

public class GUIHighscoreElement : MonoBehaviour
{
	[SerializeField] private UILabel labelRank;
	[SerializeField] private UILabel labelName;
	[SerializeField] private UILabel labelPoints;
	[SerializeField] private UILabel labelTasks;
	[SerializeField] private UILabel labelQuests;
	[SerializeField] private UISprite spriteBackground;
	[SerializeField] private Color colorNormal;
	[SerializeField] private Color colorOdd;
	[SerializeField] private Color colorOwnPlayer;
	[SerializeField] private UIButton buttonFriendRequest;

	public string PlayerName { get; private set; }
	
	public void Initialize(HighscoreManager.HighscoreData data, bool isOdd)
	{
		PlayerName = data.Name;
		labelRank.text = data.Rank.ToString();
		labelName.text = PlayerName;
		// For example, level 12 with 3400 points shows as "12 (3400)".
		labelPoints.text = data.Level + " (" + data.Points + ")";
		labelTasks.text = data.Tasks.ToString();
		labelQuests.text = data.Quests.ToString();
		spriteBackground.color = isOdd ? colorOdd : colorNormal;
		// The friend-request button is hidden on the player's own row and on entries blocked for
		// the player.
		buttonFriendRequest.gameObject.SetActive(!data.BlockedForPlayer && data.Name != GameManager.Player.Name);
		
		// Labels are recolored only for the searched name; other rows keep whatever label colors
		// they already have.
		if(data.Name == HighscoreManager.PlayerNameSearched)
		{
			labelRank.color = colorOwnPlayer;
			labelName.color = colorOwnPlayer;
			labelPoints.color = colorOwnPlayer;
			labelQuests.color = colorOwnPlayer;
			labelTasks.color = colorOwnPlayer;
		}
	}
	
	public void OnClickFriendRequest()
	{
		RelationsManager.AddFriendRequestPopup(PlayerName);
	}
	
	public void OnClickSendMessage()
	{
		MessageManager.Initialize(PlayerName);
	}
}
