// Stands in for Unity's UnityEngine.Time: the frame loop's clock (EngineLoop). Inside FixedUpdate
// deltaTime and time are the fixed step's, as in Unity. realtimeSinceStartup is the loop's
// unscaled clock, so stepped runs are deterministic.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime
        {
            get { return Clock.InFixed ? Clock.FixedDelta : Clock.DeltaTime; }
        }

        public static float time
        {
            get { return (float)(Clock.InFixed ? Clock.FixedTime : Clock.Time); }
        }

        /// <summary>
        /// Inside FixedUpdate, Unity returns fixedUnscaledTime here, and fixedUnscaledDeltaTime for
        /// unscaledDeltaTime. This stub always returns the frame's unscaled values, even though
        /// time and deltaTime do switch to the fixed step.
        /// </summary>
        public static float unscaledTime
        {
            get { return (float)Clock.UnscaledTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return Clock.UnscaledDelta; }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)Clock.UnscaledTime; }
        }

        public static float timeScale
        {
            get { return Clock.TimeScale; }
            set { Clock.TimeScale = value < 0f ? 0f : value; }
        }

        public static float fixedDeltaTime
        {
            get { return Clock.FixedDelta; }
            set { Clock.FixedDelta = value > 0.0001f ? value : 0.0001f; }
        }

        public static int frameCount
        {
            get { return Clock.Frame; }
        }
    }

    /// <summary>The loop's clock, kept in doubles so long runs do not drift.</summary>
    internal static class Clock
    {
        internal static double Time;
        internal static double UnscaledTime;
        internal static double FixedTime;
        internal static float DeltaTime;
        internal static float UnscaledDelta;
        internal static float TimeScale = 1f;
        internal static float FixedDelta = 0.02f;
        internal static int Frame;
        internal static long FixedStep;
        internal static bool InFixed;
        internal static bool InFixedUpdateCalls;
        internal static bool InFrame;
        internal static bool InEndOfFrame;

        internal static void Reset()
        {
            Time = 0;
            UnscaledTime = 0;
            FixedTime = 0;
            DeltaTime = 0f;
            UnscaledDelta = 0f;
            TimeScale = 1f;
            FixedDelta = 0.02f;
            Frame = 0;
            FixedStep = 0;
            InFixed = false;
            InFixedUpdateCalls = false;
            InFrame = false;
            InEndOfFrame = false;
        }
    }
}
