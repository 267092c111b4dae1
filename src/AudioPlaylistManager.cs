using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays enabled tracks in a loop from Resources, crossfading each one in before the previous one
/// ends.
/// </summary>
public class AudioPlaylistManager : MonoBehaviour {
    private static AudioPlaylistManager instance; //Instanz des Managers

    [SerializeField]
    private string playerPrefsPlaylistIndex;

    [SerializeField]
    private string filePath; //Pfad
    [SerializeField]
    private List<string> musicNames;
    /// <summary>
    /// Liste aller Musiknamen
    /// </summary>
    public static List<string> MusicNames {
        get {
            return instance.musicNames;
        }
    }
    [SerializeField]
    private List<float> musicVolumeModification; //Alle Lautstärkenveränderungen des jeweiligen Tracks

    /// <summary>
    /// Aktuell gespielter Track
    /// </summary>
    public static AudioClip ActualPlayedClip {
        get;
        private set;
    }
    public static int ActualPlayedClipIndex {
        get;
        private set;
    }
    private static int actualPlayedClipAudioManagerID = -1;
    /// <summary>
    /// Zeit, der das aktuelle Lied spielt
    /// </summary>
    public static float ActualPlayedClipTimer {
        get;
        private set;
    }

    /// <summary>
    /// Läuft der Abspielmanager?
    /// </summary>
    public static bool IsPlayingClip {
        get {
            return instance.enabled;
        }
    }

    #region MonoBehaviour Implementation
    void Start() {
        //Initialisierung

        if (instance == null) {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
            
            // Starting at the last index makes GetNewClip begin its search with track 0.
            ActualPlayedClipIndex = musicNames.Count - 1;
            GetNewClip();
        } else {
            Destroy(this.gameObject);
        }
    }

    void Update() {
        ActualPlayedClipTimer -= Time.deltaTime;
        // Switches FadeTime seconds early so the crossfade finishes as the old track ends.
        if (ActualPlayedClipTimer <= AudioManager.Instance.FadeTime) {
            GetNewClip();
        }
    }
    #endregion

    /// <summary>
    /// Wähle einen neuen Clip
    /// </summary>
    private void GetNewClip() {
        int index = ActualPlayedClipIndex + 1;
        int playedIndex = ActualPlayedClipIndex;

        // SetNewClip changes ActualPlayedClipIndex to index, which ends the loop. If no other
        // track is enabled, the search ends when it reaches the current one again, which then
        // starts again if it is enabled.
        while (index != ActualPlayedClipIndex) {
            if (index >= musicNames.Count) {
                index = 0;
            } else if (PlayerPrefs.GetInt(playerPrefsPlaylistIndex + musicNames[index], 1) == 1) {
                SetNewClip(index);
            } else {
                index++;
            }
        }
        if (ActualPlayedClipIndex == playedIndex && index < musicNames.Count && PlayerPrefs.GetInt(playerPrefsPlaylistIndex + musicNames[index], 1) == 1) {
            SetNewClip(index);
        }

        // Turns Update off when nothing could be loaded; it can only turn it off, never on.
        enabled &= ActualPlayedClip != null;
    }
    /// <summary>
    /// Wählt einen bestimmten Track aus
    /// </summary>
    /// <param name="index">Index des Tracks, der abgespielt wird</param>
    private void SetNewClip(int index) {
        ActualPlayedClipIndex = index;
        
        // Frees the previous clip before loading the next one.
        Resources.UnloadUnusedAssets();
        ActualPlayedClip = Resources.Load(filePath + musicNames[index]) as AudioClip;

        if (ActualPlayedClip != null) {
            ActualPlayedClipTimer = ActualPlayedClip.length;
            // The first call passes -1, which FadeOutMusic ignores.
            actualPlayedClipAudioManagerID = AudioManager.CrossFadeMusic(ActualPlayedClip, actualPlayedClipAudioManagerID, musicVolumeModification[index]);
            enabled = true;
        }
    }

    /// <summary>
    /// Clip neu starten
    /// </summary>
    public static void PlayClip(string musicName) {
        PlayClip(MusicNames.FindIndex(obj => obj == musicName));
    }
    /// <summary>
    /// Clip neu starten
    /// </summary>
    public static void PlayClip(int musicIndex) {
        if (musicIndex >= 0 && musicIndex < MusicNames.Count) {
            instance.SetNewClip(musicIndex);
        }
    }
    /// <summary>
    /// Clip neu starten
    /// </summary>
    public static void PlayClip() {
        // Restarts the current track only if it is still enabled; otherwise it moves on to the
        // next enabled one.
        if (PlayerPrefs.GetInt(instance.playerPrefsPlaylistIndex + instance.musicNames[ActualPlayedClipIndex], 1) == 1) {
            PlayClip(ActualPlayedClipIndex);
        } else {
            instance.GetNewClip();
        }
    }

    /// <summary>
    /// Ändern des Zustandes der Player Prefs zur aktiven Editierung der Playlist
    /// </summary>
    /// <param name="musicIndex">Index des Musikstückes</param>
    /// <param name="active">Active</param>
    public static void ChangeClipStatus(int musicIndex, bool active) {
        // Only the upper bound is checked; a negative index throws.
        if (musicIndex < instance.musicNames.Count) {
            ChangeClipStatus(instance.musicNames[musicIndex], active);
        }
    }

    /// <summary>
    /// Ändern des Zustandes der Player Prefs zur aktiven Editierung der Playlist
    /// </summary>
    /// <param name="musicName">Name des Musikstückes</param>
    /// <param name="active">Active</param>
    public static void ChangeClipStatus(string musicName, bool active) {
        PlayerPrefs.SetInt(instance.playerPrefsPlaylistIndex + musicName, active ? 1 : 0);

        // Disabling the playing track skips to the next enabled one at once.
        if (!active && ActualPlayedClip != null && musicName == ActualPlayedClip.name) {
            instance.GetNewClip();
        }
    }

    /// <summary>
    /// Ist das gefragte Stück aktiv?
    /// </summary>
    /// <param name="musicIndex">Index des Musikstückes</param>
    /// <returns>Active</returns>
    public static bool GetClipStatus(int musicIndex) {
        if (musicIndex < instance.musicNames.Count) {
            return GetClipStatus(instance.musicNames[musicIndex]);
        }
        return false;
    }

    /// <summary>
    /// Ist das gefragte Stück aktiv?
    /// </summary>
    /// <param name="musicName">Name des Musikstückes</param>
    /// <returns>Active</returns>
    public static bool GetClipStatus(string musicName) {
        return PlayerPrefs.GetInt(instance.playerPrefsPlaylistIndex + musicName, 1) == 1;
    }
}
