// Stand-in for Unity's UnityEngine.Input, Touch, TouchPhase, KeyCode and Time: input and clock are simulated (see Engine).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static readonly List<Touch> touches = new List<Touch>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static int touchCount { get { return touches.Count; } }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }
    }

    public struct Touch
    {
        public Vector2 position { get; set; }

        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27
    }

    /// <summary>The simulated clock: each frame moves time on by a fixed step (times timeScale).</summary>
    public static class Time
    {
        /// <summary>
        /// Every frame moves the clock on by this fixed step, so deltaTime stays at one thirtieth
        /// of a second times timeScale, unlike Unity, where it follows the real frame time.
        /// </summary>
        internal const float fixedStep = 1f / 30f;

        private static double clock;
        private static double realClock;

        public static float time { get { return (float)clock; } }

        public static float deltaTime { get; private set; } = fixedStep;

        public static float timeScale { get; set; } = 1f;

        /// <summary>Unscaled simulated seconds since the start.</summary>
        public static float realtimeSinceStartup { get { return (float)realClock; } }

        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            deltaTime = fixedStep * timeScale;
            clock += (double)fixedStep * timeScale;
            realClock += fixedStep;
            frameCount++;
        }

        internal static void Reset()
        {
            clock = 0;
            realClock = 0;
            frameCount = 0;
            timeScale = 1f;
            deltaTime = fixedStep;
        }
    }
}
