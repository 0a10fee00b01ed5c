// Stands in for Unity's Input, Touch and TouchPhase. Headless there is no screen to touch and no
// mouse, keyboard or pad: no touches, the pointer rests at zero, axes read 0 and no button is pressed.
namespace UnityEngine
{
    public static class Input
    {
        public static int touchCount { get { return 0; } }

        public static Vector3 mousePosition { get { return Vector3.zero; } }

        public static Vector2 mouseScrollDelta { get { return Vector2.zero; } }

        /// <summary>There are no touches; any index gives a blank touch.</summary>
        public static Touch GetTouch(int index)
        {
            return default(Touch);
        }

        public static float GetAxisRaw(string axisName)
        {
            return 0f;
        }

        public static bool GetButtonDown(string buttonName)
        {
            return false;
        }
    }

    /// <summary>One finger on the screen.</summary>
    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }
}
