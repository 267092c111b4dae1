/*
 * Each frame, shows a spinner object while a network request is in progress and hides it
 * otherwise.
 */
using UnityEngine;

public class GUIInternetConnection : MonoBehaviour
{
	[SerializeField] private GameObject spriteRequestInProgress;
	
	void Update()
	{
		if(NetworkManager.RequestInProgress)
		{
			if(!spriteRequestInProgress.activeSelf)
			{
				spriteRequestInProgress.SetActive(true);
			}
			
			if(NetworkManager.ServerInProgress)
			{
				// Spins the indicator one full turn per second about Z, but only while
				// ServerInProgress is set.
				spriteRequestInProgress.transform.eulerAngles += new Vector3(0f, 0f, 360) * Time.deltaTime;
			}
		}
		else if(spriteRequestInProgress.activeSelf)
		{
			spriteRequestInProgress.SetActive(false);
		}
	}
}
