/*
 * Decides when a news entry pops up. CheckNewsForID shows a cached entry or requests it from the
 * server, and the answer comes back through InitializeNews. InitializeNews caches the entry and
 * shows it only while its start-to-end window is open and no tutorial is active. A daily entry
 * shows at most once per calendar day, any other entry once per Interval seconds. The last-seen
 * time is kept per entry ID in PlayerPrefs, so it persists across app restarts.
 */
using System.Collections.Generic;
using System;
using System.Text;
using UnityEngine;

public class NewsManager
{
	private static List<NewsManager.NewsEntry> newsEntries = new List<NewsManager.NewsEntry>();
	
	public static void CheckNewsForID (int newsID)
	{
		if (!NewsManager.newsEntries.Exists (obj => obj.ID == newsID))
			NetworkRequests.GetNews (newsID);
		else {
			NewsManager.NewsEntry newsEntry = NewsManager.newsEntries.Find (obj => obj.ID == newsID);
			InitializeNews (newsEntry);
		}
	}
	
	
	public static void InitializeNews (NewsManager.NewsEntry newsEntry)
	{
		if (!NewsManager.newsEntries.Exists (obj => obj.ID == newsEntry.ID))
			NewsManager.newsEntries.Add (newsEntry);
			
		bool showNewsEntry = false;
		DateTime now = DateTime.Now;
		
		// Outside the window the stored time is deleted, so a later window for this ID starts as
		// never seen.
		if (now >= newsEntry.StartTime && now <= newsEntry.EndTime) {
			DateTime? lastSeen = newsEntry.TimestampLastSeen;
			
			// An entry never seen shows at once. A daily entry shows again once the date changes.
			// Otherwise Interval counts seconds: 3600 seen at 10:00 shows again from 11:00.
			if (lastSeen == null)
				showNewsEntry = true;
			else if (newsEntry.Daily)
				showNewsEntry |= lastSeen.Value.Date < now.Date;
			else {
				DateTime lastSeenIntervalFinished = lastSeen.Value.AddSeconds (newsEntry.Interval);
				
				if (lastSeenIntervalFinished <= now)
					showNewsEntry = true;
			}
		}
		else
			newsEntry.TimestampLastSeen = null;
		
		
		// The time is recorded only when the entry is actually shown, so an entry skipped during
		// the tutorial is still due afterwards.
		if (showNewsEntry && !TutorialManager.TutorialActive) {
			newsEntry.TimestampLastSeen = now;
			((GUINews)GameManager.GetGUIElement (typeof (GUINews))).Initialize (newsEntry);
		}
	}
	
	
	public class NewsEntry
	{
		public int ID;
		
		public DateTime StartTime;
		
		public DateTime EndTime;
		
		public string Headline;
		
		public string Text;
		
		public string ImagePath;
		
		public bool Daily;
		
		public int Interval;
		
		public DateTime? TimestampLastSeen {
			get {
				// Written with DateTime.ToString and read with TryParse, both in the current
				// culture; a value that fails to parse counts as never seen.
				string time = PlayerPrefs.GetString ("NewsTimestamp_" + ID, string.Empty);
				DateTime result;
				
				if (!string.IsNullOrEmpty (time) && DateTime.TryParse (time, out result))
					return result;

				return null;
			}
			set {
				if (value != null)
					PlayerPrefs.SetString ("NewsTimestamp_" + ID, value.Value.ToString ());
				else if (PlayerPrefs.HasKey ("NewsTimestamp_" + ID))
					PlayerPrefs.DeleteKey ("NewsTimestamp_" + ID);
			}
		}
	}
}
