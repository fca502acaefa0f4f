// Stand-in for Unity's Input: keys, axes, touches and the mouse, fed by the host's input script.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { O = 111, JoystickButton0 = 330, JoystickButton1 = 331, JoystickButton2 = 332, JoystickButton3 = 333, JoystickButton7 = 337 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>(), before = new HashSet<string>();
        static Touch[] touchList = new Touch[0];
        static bool mouseHeld, mouseBefore;
        static Vector3 mouse;

        internal static void Clear()
        {
            held.Clear(); before.Clear();
            touchList = new Touch[0];
            mouseHeld = mouseBefore = false;
        }

        /// <summary>The host holds or releases a key by its Unity name ("j", "space", "left").</summary>
        public static void SetKey(string name, bool down) { if (down) held.Add(name); else held.Remove(name); }
        /// <summary>The host sets this frame's touches.</summary>
        public static void SetTouches(params Touch[] touches) => touchList = touches;
        /// <summary>The host sets the pointer and mouse button 0.</summary>
        public static void SetMouse(Vector3 position, bool button) { mouse = position; mouseHeld = button; }

        internal static void EndFrame()
        {
            before.Clear();
            before.UnionWith(held);
            mouseBefore = mouseHeld;
        }

        static string Name(KeyCode key) => key == KeyCode.O ? "o" : "joystick button " + ((int)key - 330);
        public static bool GetKey(string name) => held.Contains(name);
        public static bool GetKeyDown(string name) => held.Contains(name) && !before.Contains(name);
        public static bool GetKeyUp(string name) => !held.Contains(name) && before.Contains(name);
        public static bool GetKey(KeyCode key) => GetKey(Name(key));
        public static bool GetKeyDown(KeyCode key) => GetKeyDown(Name(key));
        public static bool GetKeyUp(KeyCode key) => GetKeyUp(Name(key));
        public static bool anyKey => held.Count > 0 || mouseHeld;

        /// <summary>-1, 0 or 1 from the arrows and a/d (Horizontal) or w/s (Vertical).</summary>
        public static float GetAxis(string axis)
        {
            // Unity's GetAxis eases toward the held direction over several frames, and an unknown
            // axis name is an error there; this stub jumps to -1, 0 or 1 at once and reads any
            // name other than "Horizontal" from the vertical keys.
            string plus = axis == "Horizontal" ? "right" : "up", minus = axis == "Horizontal" ? "left" : "down";
            string plus2 = axis == "Horizontal" ? "d" : "w", minus2 = axis == "Horizontal" ? "a" : "s";
            return (held.Contains(plus) || held.Contains(plus2) ? 1 : 0) - (held.Contains(minus) || held.Contains(minus2) ? 1 : 0);
        }

        public static int touchCount => touchList.Length;
        public static Touch[] touches => touchList.ToArray();
        public static Vector3 mousePosition => mouse;
        /// <summary>
        /// Only button 0 is tracked here, so buttons 1 and 2 always read false, while Unity reports
        /// the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseHeld && !mouseBefore;
        public static bool GetMouseButtonUp(int button) => button == 0 && !mouseHeld && mouseBefore;
    }
}
