// Stands in for Unity's UnityEngine.Screen: a fixed landscape screen size and a sleep timeout
// that holds what is set.
namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>Width of the headless screen in pixels.</summary>
        public static int width { get { return 1920; } }

        /// <summary>Height of the headless screen in pixels.</summary>
        public static int height { get { return 1080; } }

        /// <summary>-1 never sleeps, -2 is the system setting (Unity's start value).</summary>
        public static int sleepTimeout { get; set; } = -2;
    }
}
