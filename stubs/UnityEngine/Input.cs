// Stand-in for UnityEngine.Input, Touch, TouchPhase and KeyCode: what the host passed on for the current frame.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity's TouchPhase also has Moved, Stationary and Canceled; this stub has only these two.
    /// </summary>
    public enum TouchPhase
    {
        Began = 0,
        Ended = 3
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
        public float deltaTime { get; set; }
    }

    public static class Input
    {
        private static readonly List<Touch> s_Touches = new List<Touch>();
        private static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        private static bool s_MouseDown;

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
            // Only button 0 can read true here, and only after a Began touch; Unity also reports
            // its other mouse buttons.
            return button == 0 && s_MouseDown;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_KeysDown.Contains(key);
        }

        /// <summary>A finger at the screen point for the next frame; Began also presses the mouse's left button.</summary>
        internal static void Touch(Vector2 position, TouchPhase phase)
        {
            s_Touches.Add(new Touch { position = position, phase = phase, deltaTime = EngineLoop.FrameTime });
            s_MouseDown = phase == TouchPhase.Began;
        }

        internal static void Key(KeyCode key)
        {
            s_KeysDown.Add(key);
        }

        internal static void EndFrame()
        {
            s_Touches.Clear();
            s_KeysDown.Clear();
            s_MouseDown = false;
        }
    }
}
