// Stand-in for the Unity engine's input: the host sets each frame's touches and keys. As on a
// phone, a single finger also drives mouse button 0.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static Touch[] _touches = new Touch[0];
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();

        public static int touchCount => _touches.Length;
        public static Touch[] touches => (Touch[])_touches.Clone();

        public static bool GetMouseButtonUp(int button) => button == 0 && _touches.Length == 1 && _touches[0].phase == TouchPhase.Ended;
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);

        /// <summary>Stand-in only: the touches of the next frame.</summary>
        public static void SetTouches(params Touch[] touches) => _touches = touches;

        /// <summary>Stand-in only: a key pressed (down) or released (up) in the next frame.</summary>
        public static void SetKey(KeyCode key, bool isDown) => (isDown ? down : up).Add(key);

        internal static void EndFrame()
        {
            _touches = new Touch[0];
            down.Clear();
            up.Clear();
        }
    }
}
