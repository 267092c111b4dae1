using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Persistent singleton that fades music sources, plays one-shot sounds and scales ambient sources
/// with saved volumes.
/// </summary>
public class AudioManager : MonoBehaviour {
    public static AudioManager Instance; //Instanz

    public float FadeTime; //Sekunden einer Überblendung

    private List<AudioSource> ambientAudioSources; //Ambient-AudioSources
    public static List<AudioSource> AmbientAudioSources {
        get {
            return Instance.ambientAudioSources;
        }
        set {
            Instance.ambientAudioSources = value;
            if (Instance.ambientAudioSources.Count > 0) {
                // Scales the newly assigned sources by the sound volume, then applies the current
                // sound setting; 0 disables them when sound is off.
                foreach (AudioSource audioSource in value) {
                    if (audioSource != null) {
                        audioSource.volume *= volumeSound;
                    }
                }
                ChangeSoundVolume(soundActive ? volumeSound : 0);
            }
        }
    }

    [SerializeField]
    private string playerPrefsSaveIndexMusic; //Bezeichnung der PlayerPrefs jeweils des Index der Lautstärkenregelung der Musik
    [SerializeField]
    private string playerPrefsSaveIndexSound; //Bezeichnung der PlayerPrefs jeweils des Index der Lautstärkenregelung des Sounds

    /// <summary>
    /// Container der verschiedenen Sources, die die Musik-AudioQuellen abbilden
    /// </summary>
    private class AudioManagerSource {
        public int Id; //Identifikation der Quelle
        public AudioSource Source; //Quelle
        public float VolumeValue; //Ziel der Veränderung
        public bool DestroyAfterFading; //Quelle danach löschen
    }
    private List<AudioManagerSource> audioManagerSources; //Alle aktiv spielenden AudioSources

    /// <summary>
    /// Container der Clips, die ein Ereignis ausfüren, wie zum Beispiel der Nach-n-Sekunden Index
    /// </summary>
    private class SoundClipEvent {
        public AudioClip Clip; //Clip
        public EventDelegate ClipEvent; //Methode
        public float Timer; //Zeitabstand
    }
    private List<SoundClipEvent> soundClipEvents; //Alle aktiven Clip-Ereignisse

    private AudioSource soundSource; //Default-Sound

    private static bool musicActive = false; //Ist die Musik an?
    private static bool soundActive = false; //Ist der Sound an?
    private static float volumeMusic; //Lautstärke der Musik
    private static float volumeSound; //Lautstärke des Sounds
    private int newId; //Die Nummer, die das letzte AudioClip an die AudioListe rankommt


    #region MonoBehaviour Impemlementations
    /// <summary>
    /// The first instance survives scene loads; later copies from reloaded scenes destroy
    /// themselves.
    /// </summary>
    void Awake() {
        if (Instance == null) { //Initialisierung
            Instance = this;
            DontDestroyOnLoad(this.gameObject);

            soundSource = (AudioSource)Instance.gameObject.AddComponent(typeof(AudioSource));

            soundClipEvents = new List<SoundClipEvent>();
            audioManagerSources = new List<AudioManagerSource>();
            // Goes through the property setter, which needs Instance already set.
            AmbientAudioSources = new List<AudioSource>();

            //Laden der Lautstärken-Einstellung
            LoadAudioSettings();
        } else { //Ansonsten wird dieses Objekt gelöscht
            //Bereinigung der Ambient-Listen
            for (int i = AmbientAudioSources.Count - 1; i >= 0; i--) {
                if(AmbientAudioSources[i] == null) {
                    AmbientAudioSources.RemoveAt(i);
                }
            }
            Destroy(this.gameObject);
        }
    }
    #endregion

    /// <summary>
    /// A missing pref defaults to full volume. A volume saved as off starts from full volume as
    /// the level that switching it on again scales from.
    /// </summary>
    void LoadAudioSettings() {
        //Lautstärke
        volumeMusic = 1;
        volumeSound = 1;

        ChangeMusicVolume(PlayerPrefs.GetFloat(playerPrefsSaveIndexMusic, 1));
        ChangeSoundVolume(PlayerPrefs.GetFloat(playerPrefsSaveIndexSound, 1));
    }

    void Update() {
        HandleSoundClipEvents();
        ChangeFadeVolume();
    }

    /// <summary>
    /// Methode zur Steuerung der Clip-Events
    /// </summary>
    void HandleSoundClipEvents() {
        // Removing while iterating forward skips the following event until the next frame.
        for (int i = 0; i < soundClipEvents.Count; i++) {
            soundClipEvents[i].Timer -= Time.deltaTime;
            if (soundClipEvents[i].Timer <= 0) {
                List<EventDelegate> l = new List<EventDelegate>();
                l.Add(soundClipEvents[i].ClipEvent);
                EventDelegate.Execute(l);
                // Clearing the delegate after running it keeps a shared EventDelegate from firing
                // again.
                soundClipEvents[i].ClipEvent.Clear();
                soundClipEvents.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Methode zur Überblendung der Lautstärken der Klänge, wenn der Sound an ist
    /// </summary>
    void ChangeFadeVolume() {
        for (int i = 0; i < audioManagerSources.Count; i++) {
            if (audioManagerSources[i].Source.volume < audioManagerSources[i].VolumeValue) {
                // The step scales with volumeMusic, so at volume 0.5 and FadeTime 2 a fade takes 4
                // seconds of real time to travel a full unit.
                audioManagerSources[i].Source.volume += Time.deltaTime * 1 / FadeTime * volumeMusic;
                // A FadeTime of 0 or less jumps straight to the target.
                if (audioManagerSources[i].Source.volume >= audioManagerSources[i].VolumeValue || FadeTime <= 0) {
                    audioManagerSources[i].Source.volume = audioManagerSources[i].VolumeValue;
                }
            } else if (audioManagerSources[i].Source.volume >= audioManagerSources[i].VolumeValue) {
                audioManagerSources[i].Source.volume -= Time.deltaTime * 1 / FadeTime * volumeMusic;
                if (audioManagerSources[i].Source.volume <= audioManagerSources[i].VolumeValue || FadeTime <= 0) {
                    audioManagerSources[i].Source.volume = audioManagerSources[i].VolumeValue;

                    // Only fade-outs to the target remove the source, also one already at the
                    // target; removing inside the loop skips the next source for this frame.
                    if (audioManagerSources[i].DestroyAfterFading) {
                        Destroy(audioManagerSources[i].Source);
                        audioManagerSources.RemoveAt(i);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Methode zum Abspielen eines SoundClips, nach einer Verzögerung
    /// </summary>
    /// <param name="audioClip">AudioClip zum Abspielen</param>
    /// <param name="delay">Verzögerung (in Sekunden)</param>
    /// <param name="volumeModificator">(Optional) Lautstärkenänderung als Parameter, wenn der Clip zu leise eingestellt ist (default = 1f)</param>
    IEnumerator PlaySoundAfterTime(AudioClip audioClip, float delay, float volumeModificator = 1) {
        yield return new WaitForSeconds(delay);
        soundSource.PlayOneShot(audioClip, volumeModificator * volumeSound);
    }


    #region Music-Methods
    /// <summary>
    /// Einblenden eines neuen AudioClips als Musik
    /// </summary>
    /// <param name="audioClip">AudioClip, der abgespielt wird</param>
    /// <param name="volumeModification">(Optional) Lautstärkenveränderung des AudioClips (default = 1f)</param>
    /// <returns>Identifier der AudioQuelle</returns>
    public static int FadeInMusic(AudioClip audioClip, float volumeModification = 1) {
        //AudioSource
        AudioSource audioSource = (AudioSource)Instance.gameObject.AddComponent(typeof(AudioSource));
        // Starts silent and looped; ChangeFadeVolume raises it toward VolumeValue.
        audioSource.clip = audioClip;
        audioSource.loop = true;
        audioSource.volume = 0f;
        audioSource.Play();
        // With music off the source is disabled like the others, until ChangeMusicVolume enables it.
        audioSource.enabled = musicActive;

        //Container zuweisen
        AudioManagerSource audioSourceContainer = new AudioManagerSource();
        audioSourceContainer.Id = Instance.newId;
        audioSourceContainer.Source = audioSource;
        audioSourceContainer.VolumeValue = volumeModification * volumeMusic;
        audioSourceContainer.DestroyAfterFading = false;

        //Zum AudioManager hinzufügen
        Instance.audioManagerSources.Add(audioSourceContainer);

        // Ids only grow, so an id of a removed source never matches a new one.
        Instance.newId++;
        return audioSourceContainer.Id;
    }

    /// <summary>
    /// Ausblenden eines bereits abgespielten Clips als Musik
    /// </summary>
    /// <param name="id">Identifier der AudioQuelle</param>
    public static void FadeOutMusic(int id) {
        //AudioSource suchen
        int index = Instance.audioManagerSources.FindIndex(obj => obj.Id == id);

        //Wenn gefunden, bei diesem Status ändern um das löschen beim Faden-Out zu gewährleisten
        if (index >= 0 && index < Instance.audioManagerSources.Count) {
            // Unknown ids, including -1, are ignored.
            Instance.audioManagerSources[index].DestroyAfterFading = true;
            Instance.audioManagerSources[index].VolumeValue = 0;
        }
    }

    /// <summary>
    /// Anderung des Klangs als Übergang
    /// </summary>
    /// <param name="id">Identifier der AudioQuelle, die ausgebledet wird</param>
    /// <param name="audioClip">AudioClip, der abgespielt wird</param>
    /// <param name="volumeModification">(Optional) Lautstärkenveränderung des AudioClips (default = 1f)</param>
    public static int CrossFadeMusic(AudioClip audioClip, int id, float volumeModification = 1) {
        // Fade-out and fade-in run in parallel, giving an overlapping crossfade.
        FadeOutMusic(id);
        return FadeInMusic(audioClip, volumeModification);
    }

    /// <summary>
    /// Veränderung einer Musik-Lautstärke während es am Spielen ist
    /// </summary>
    /// <param name="id">Identifier der AudioQuelle</param>
    /// <param name="volumeModification">Ziel-Lautstärkenveränderung des AudioClips</param>
    public static void FadeMusic(int id, float volumeModification) { 
        //AudioSource suchen
        int index = Instance.audioManagerSources.FindIndex(obj => obj.Id == id);

        //Wenn gefunden, die Ziel-Lautstärke ändern
        if (index >= 0 && index < Instance.audioManagerSources.Count) {
            Instance.audioManagerSources[index].VolumeValue = volumeModification * volumeMusic;
        }
    }
    #endregion

    #region Change Volume-Methods
    /// <summary>
    /// Methode zur Änderung der Musiklautstärke mit den gespawnten Objekten
    /// </summary>
    /// <param name="newVolume">Neue Lautstärke zwischen 0 und 1</param>
    public static void ChangeMusicVolume(float newVolume) {
        if (newVolume > 0) {
            musicActive = true;

            // Scales existing targets by the ratio of new to old volume; from 0.5 to 1 doubles
            // every target and current volume.
            float changeAmount = volumeMusic > 0 ? (newVolume / volumeMusic) : 1;
            for (int i = 0; i < Instance.audioManagerSources.Count; i++) {
                Instance.audioManagerSources[i].Source.enabled = true;
                Instance.audioManagerSources[i].VolumeValue *= changeAmount;
                Instance.audioManagerSources[i].Source.volume *= changeAmount;
            }
            // Turning music off keeps volumeMusic, so switching back on restores the old level,
            // but the saved pref becomes 0.
            volumeMusic = newVolume;
        } else {
            musicActive = false;

            for (int i = 0; i < Instance.audioManagerSources.Count; i++) {
                Instance.audioManagerSources[i].Source.enabled = false;
            }
        }

        //Abspeicherung der Lautstärke
        PlayerPrefs.SetFloat(Instance.playerPrefsSaveIndexMusic, newVolume);
    }

    /// <summary>
    /// Methode zur Änderung der Soundlautstärke mit den gespawnten Objekten
    /// </summary>
    /// <param name="newVolume">Neue Lautstärke zwischen 0 und 1</param>
    public static void ChangeSoundVolume(float newVolume) {
        if (newVolume > 0) {
            soundActive = true;
            Instance.soundSource.enabled = true;

            // Same ratio scaling as music, applied to ambient sources only; soundSource uses
            // volumeSound at play time.
            float changeAmount = volumeSound > 0 ? (newVolume / volumeSound) : 1;
            foreach (AudioSource audioClip in AmbientAudioSources) {
                if (audioClip != null) {
                    audioClip.enabled = true;
                    audioClip.volume *= changeAmount;
                }
            }
            volumeSound = newVolume;
        } else {
            soundActive = false;
            Instance.soundSource.enabled = false;
            foreach (AudioSource audioClip in AmbientAudioSources) {
                if (audioClip != null) {
                    audioClip.enabled = false;
                }
            }
        }

        //Abspeicherung der Lautstärke
        PlayerPrefs.SetFloat(Instance.playerPrefsSaveIndexSound, newVolume);
    }

    /// <summary>
    /// Gebe die aktuelle Lautstärke der Musik zurück
    /// </summary>
    /// <returns>Wert zwischen 0 und 1</returns>
    public static float GetMusicVolume() {
        return (musicActive ? volumeMusic : 0);
    }

    /// <summary>
    /// Gebe die aktuelle Lautstärke des Sounds zurück
    /// </summary>
    /// <returns>Wert zwischen 0 und 1</returns>
    public static float GetSoundVolume() {
        return (soundActive ? volumeSound : 0);
    }
    #endregion

    #region Sound-Methods
    /// <summary>
    /// In-Game Sound spielen
    /// </summary>
    /// <param name="audioClip">AudioClip als Musik</param>
    /// <param name="volumeModificator">(Optional) Lautstärkenänderung als Parameter, wenn der Clip zu leise eingestellt ist (default = 1f)</param>
    public static void PlaySound(AudioClip audioClip, float volumeModificator = 1) {
        // Silent sounds are skipped entirely rather than played at volume 0.
        if (soundActive) {
            Instance.soundSource.PlayOneShot(audioClip, volumeModificator * volumeSound);
        }
    }

    /// <summary>
    /// In-Game Sound spielen
    /// </summary>
    /// <param name="audioClip">AudioClip als Musik</param>
    /// <param name="eventAfterPlaying">Ereignis, wenn der Clip fertig abgespielt ist</param>
    /// <param name="volumeModificator">(Optional) Lautstärkenänderung als Parameter, wenn der Clip zu leise eingestellt ist (default = 1f)</param>
    public static void PlaySound(AudioClip audioClip, EventDelegate eventAfterPlaying, float volumeModificator = 1) {
        SoundClipEvent soundClipEvent = new SoundClipEvent();
        soundClipEvent.Clip = audioClip;
        soundClipEvent.ClipEvent = eventAfterPlaying;
        // The event fires after the clip's length even when sound is off and nothing was played.
        soundClipEvent.Timer = audioClip.length;

        Instance.soundClipEvents.Add(soundClipEvent);

        if (soundActive) {
            Instance.soundSource.PlayOneShot(audioClip, volumeModificator * volumeSound);
        }
    }

    /// <summary>
    /// In-Game Sound spielen bei einer im Endeffekt Zeitverzögerung
    /// </summary>
    /// <param name="audioClip">AudioClip als Musik</param>
    /// <param name="delay">Verzögerung in Sekunden</param>
    /// <param name="volumeModificator">(Optional) Lautstärkenänderung als Parameter, wenn der Clip zu leise eingestellt ist (default = 1f)</param>
    public static void PlaySound(AudioClip audioClip, float delay, float volumeModificator) {
        if (soundActive) {
            Instance.StartCoroutine(Instance.PlaySoundAfterTime(audioClip, delay, volumeModificator));
        }
    }
    #endregion
}
