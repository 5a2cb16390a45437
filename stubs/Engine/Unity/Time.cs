// Stand-in for UnityEngine.Time (Unity engine), written from the app's calls. Advanced only by PlayerLoop.RunFrame.
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time, s_Unscaled;
        internal static float s_Delta, s_UnscaledDelta;
        internal static int s_Frame;

        public static float deltaTime { get { return s_Delta; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDelta; } }
        public static float time { get { return (float)s_Time; } }
        public static float unscaledTime { get { return (float)s_Unscaled; } }
        /// <summary>
        /// Unity reads the wall clock here; in this stub it is the sum of frame deltas, so it does
        /// not change within a frame.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)s_Unscaled; } }
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get { return s_Frame; } }

        internal static void Advance(float dt)
        {
            s_UnscaledDelta = dt;
            s_Delta = dt * timeScale;
            s_Unscaled += dt;
            s_Time += s_Delta;
            s_Frame++;
        }

        internal static void Reset()
        {
            s_Time = s_Unscaled = 0;
            s_Delta = s_UnscaledDelta = 0;
            s_Frame = 0;
            timeScale = 1;
        }
    }
}
