/*
 * Holds a serialized output label and does nothing when it wakes.
 */
using UnityEngine;

public class OBBDownloadManager : MonoBehaviour
{
	[SerializeField]
	private UILabel labelOutput;
	
	
	private void Awake ()
	{
	}
}
