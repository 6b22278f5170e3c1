/*
 * Stand-in for the Unity engine (not Unity's code): Input. The player queues touches, keys and the
 * mouse for one frame (play/ does it from the commands tap and key); nothing else touches the
 * screen.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { A = 97, X = 120 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly List<Touch> touches = new List<Touch>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static bool mouse;

        /// <summary>Touches the screen at a pixel for the next frame, with the mouse button down
        /// there too, as a tap on a device does; the finger lifts in the frame after (Ended).</summary>
        public static void Tap(Vector2 pixel)
        {
            touches.Add(new Touch { fingerId = touches.Count, position = pixel, phase = TouchPhase.Began });
            mousePosition = pixel;
            mouse = true;
        }
        /// <summary>Presses a key for the next frame.</summary>
        public static void Press(KeyCode key) { keys.Add(key); }

        internal static void EndFrame()
        {
            var lifted = touches.FindAll(t => t.phase == TouchPhase.Began).ConvertAll(t => new Touch { fingerId = t.fingerId, position = t.position, phase = TouchPhase.Ended });
            Clear();
            touches.AddRange(lifted);
        }
        internal static void Clear()
        {
            touches.Clear();
            keys.Clear();
            mouse = false;
        }

        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButton(int button) { return button == 0 && mouse; }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
    }
}
