// Stand-in for UnityEngine.Input, Touch, TouchPhase and KeyCode: what the host passed on for the current frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Return = 13,
        Escape = 27,
        Space = 32,
        Mouse0 = 323
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
        public float deltaTime { get; set; }
    }

    public static class Input
    {
        private static readonly List<Touch> s_Touches = new List<Touch>();
        private static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        private static bool s_MouseDown, s_MouseUp, s_MouseHeld;

        public static Vector3 mousePosition { get; private set; }

        public static int touchCount
        {
            get { return s_Touches.Count; }
        }

        public static Touch[] touches
        {
            get { return s_Touches.ToArray(); }
        }

        public static Touch GetTouch(int index)
        {
            return s_Touches[index];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && s_MouseDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && s_MouseUp;
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && s_MouseHeld;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_KeysDown.Contains(key);
        }

        public static bool GetKey(KeyCode key)
        {
            return s_KeysDown.Contains(key);
        }

        /// <summary>A finger (and the mouse's left button) at the screen point for the next frame: Began presses, Ended releases.</summary>
        internal static void Touch(Vector2 position, TouchPhase phase)
        {
            mousePosition = position;
            s_Touches.Add(new Touch { position = position, phase = phase, deltaTime = EngineLoop.FrameTime });
            s_MouseDown = phase == TouchPhase.Began;
            s_MouseUp = phase == TouchPhase.Ended;
            s_MouseHeld = phase != TouchPhase.Ended && phase != TouchPhase.Canceled;
        }

        internal static void Key(KeyCode key)
        {
            s_KeysDown.Add(key);
        }

        internal static void EndFrame()
        {
            s_Touches.Clear();
            s_KeysDown.Clear();
            s_MouseDown = s_MouseUp = false;
        }
    }
}
