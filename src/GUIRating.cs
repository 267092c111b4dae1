/*
 * Rating prompt: Rate disables the prompt and opens the store page, while Close disables it only
 * if the never-again toggle is set.
 */
using UnityEngine;

public class GUIRating : GUIBase 
{	
	[SerializeField] private UIToggle toggleNeverAgain;
	
	public void OnClickRate()
	{
		RatingManager.ShowRatingWindow = false;
		
		GameManager.OpenGameStorePage();
		
		Close();
	}	
	
	public void OnClickClose()
	{
		if(toggleNeverAgain.value)
		{
			RatingManager.ShowRatingWindow = false;
		}
		
		Close();
	}	
}
