/*
 * Shows news entries one at a time. An entry arriving while the window is open is queued, and
 * closing shows the next queued entry instead of closing. Each entry's image, if any, is
 * downloaded and shown after the text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUINews : GUIBase
{
    [SerializeField] private UILabel labelHead;
    [SerializeField] private UILabel labelText;
    [SerializeField] private UITexture textureBackground;
	[SerializeField] private UIScrollView scrollView;
	private List<NewsManager.NewsEntry> remainingNewsEntries = new List<NewsManager.NewsEntry>();

    /// <summary>
    /// Example: three entries arrive while closed. The first is shown and two are queued, so the
    /// window really closes on the third Close.
    /// </summary>
    public void Initialize(NewsManager.NewsEntry newsEntry)
    {
		if(!gameObject.activeSelf)
		{
	        Open();
			BuildWindow(newsEntry);
		}
		else
		{
			remainingNewsEntries.Add(newsEntry);
		}
    }

    public override void Close()
    {
		if(remainingNewsEntries.Count > 0)
		{
			// The next entry is built before it is removed from the front of the queue.
			BuildWindow(remainingNewsEntries[0]);
			remainingNewsEntries.RemoveAt(0);
		}
		else
			base.Close();
    }
	
	private void BuildWindow(NewsManager.NewsEntry newsEntry)
	{
        labelHead.text = newsEntry.Headline;
        labelText.text = newsEntry.Text;
		labelText.ResizeCollider();

        // The image stays hidden until its download succeeds.
        textureBackground.gameObject.SetActive(false);
        // An earlier entry's download still running is stopped, so its image never shows here.
        StopAllCoroutines();
        if (!string.IsNullOrEmpty(newsEntry.ImagePath))
        {
            IEnumerator textureCoroutine = SetTextureCoroutine(NetworkManager.BaseGameURL + newsEntry.ImagePath);
            StartCoroutine(textureCoroutine);	
        }
		
		// Scrolls back to the top for each new entry.
		scrollView.ResetPosition();
	}

    private IEnumerator SetTextureCoroutine(string url)
    {
        WWW www = new WWW(url);
        yield return www;
		// The image is only applied when the download had no error, returned a texture and the
		// window is still active.
		if(string.IsNullOrEmpty(www.error) && www.texture != null && gameObject.activeInHierarchy)
		{
			textureBackground.gameObject.SetActive(true);
			textureBackground.mainTexture = www.texture;
		}
    }
}
