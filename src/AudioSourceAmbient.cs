using UnityEngine;
using System.Collections.Generic;

public class AudioSourceAmbient : MonoBehaviour
{
    /// <summary>
    /// Contains the sounds.
    /// </summary>
	public List<AudioClip> AudioClips;
    /// <summary>
    /// The lower border for the random playing interval.
    /// </summary>
    public float RandomPlayMin;
    /// <summary>
    /// The upper border for the random playing interval.
    /// </summary>
    public float RandomPlayMax;

    /// <summary>
    /// The audio sourxe from wich the sound come from.
    /// </summary>
    private AudioSource audioSource;
    /// <summary>
    /// Amount of seconnds it need to play the next sound.
    /// </summary>
    private float PlayCounter;
    void Start()
    {
        audioSource = GetComponent<AudioSource>();

        if (audioSource == null)
        {
            // Adds an AudioSource when the object has none.
            audioSource = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
        }

        SetNewPlayCounter();
        // The first wait is shortened by up to RandomPlayMin so that sources do not all start in
        // step. With a minimum of 5 and a maximum of 10, the first sound comes after 0 to 10
        // seconds.
        PlayCounter -= Random.Range(0, RandomPlayMin);
        audioSource.loop = false;

        // Registered with AudioManager's ambient source list.
        AudioManager.AmbientAudioSources.Add(audioSource);
    }

    void Update()
    {
        PlayCounter -= Time.deltaTime;

        if(PlayCounter <= 0)
        {
            // When muted, the sound is skipped, but a new clip and delay are still picked so the
            // timing keeps running.
            if (AudioManager.GetSoundVolume() > 0)
            {
                // A one-shot keeps playing when SetNewPlayCounter swaps the clip below.
                audioSource.PlayOneShot(audioSource.clip);
            }

            SetNewPlayCounter();
        }
    }

    /// <summary>
    /// Sets a new count down counter.
    /// </summary>
    private void SetNewPlayCounter()
    {
        // AudioClips must hold at least one clip. The int Random.Range excludes its maximum, so
        // the index stays within 0 to Count-1.
        audioSource.clip = AudioClips[Random.Range(0, AudioClips.Count)];
        PlayCounter = Random.Range(RandomPlayMin, RandomPlayMax);
    }
}
