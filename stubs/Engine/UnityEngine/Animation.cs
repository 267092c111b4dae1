// Stand-in for Unity's UnityEngine animation and particles (Animator, Animation, AnimationClip, ParticleSystem): state only.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        /// <summary>Seconds; blank clips last 0.</summary>
        public float length { get; set; }
    }

    public class Animation : Behaviour
    {
        private bool played;
        private float playStart;

        public AnimationClip clip { get; set; }

        public bool isPlaying { get { return played && clip != null && Time.time < playStart + clip.length; } }

        public bool Play()
        {
            played = true;
            playStart = Time.time;
            return clip != null;
        }
    }

    /// <summary>Keeps the parameters and the state last played; no state machine (there is no controller data).</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        private string state = "";

        public bool GetBool(string name)
        {
            object value;
            return parameters.TryGetValue(name, out value) && value is bool && (bool)value;
        }

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
        }

        public void SetFloat(string name, float value)
        {
            parameters[name] = value;
        }

        public void SetInteger(string name, int value)
        {
            parameters[name] = value;
        }

        public void SetTrigger(string name)
        {
            parameters[name] = true;
        }

        public void Play(string stateName)
        {
            state = stateName;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            // layerIndex is ignored: every layer reports the state last passed to Play, unlike
            // Unity, which keeps a state for each layer.
            return new AnimatorStateInfo(state);
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string stateName;

        internal AnimatorStateInfo(string stateName)
        {
            this.stateName = stateName;
        }

        public bool IsName(string name)
        {
            // Only an exact match counts here, whereas Unity's IsName also accepts the
            // layer-qualified name.
            return stateName == name;
        }
    }

    public class ParticleSystem : Component
    {
        private bool playing;

        public bool isPlaying { get { return playing; } }

        public float emissionRate { get; set; } = 10f;

        public bool enableEmission { get; set; } = true;

        public bool loop { get; set; } = true;

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }
    }
}
