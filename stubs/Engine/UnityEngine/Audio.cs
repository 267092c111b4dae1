// Stand-in for Unity's UnityEngine audio (AudioClip, AudioSource, AudioListener): state only, no sound.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>Seconds; blank clips (no sound files here) last 0.</summary>
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        private bool playing;
        private float playStart;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public float volume { get; set; } = 1f;

        /// <summary>True from Play until Stop or until the clip has run out on the simulated clock (never, when looping).</summary>
        public bool isPlaying
        {
            get { return playing && clip != null && (loop || Time.time < playStart + clip.length); }
        }

        public void Play()
        {
            PlayDelayed(0f);
        }

        public void PlayDelayed(float delay)
        {
            playing = true;
            playStart = Time.time + delay;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            PlayOneShot(oneShot, 1f);
        }

        /// <summary>A one-shot plays beside the source's clip and does not change its state.</summary>
        public void PlayOneShot(AudioClip oneShot, float volumeScale)
        {
        }

        public void Stop()
        {
            playing = false;
        }
    }

    public static class AudioListener
    {
        public static bool pause { get; set; }
    }
}
