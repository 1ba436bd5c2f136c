// Stand-in for Unity's UnityEngine.Input: no keyboard, mouse, touch screen or pad is read here. The host or a test
// says what the player does (Press, Release, Type, mousePosition, Touch, Lift) and the game's scripts read it back as
// from Unity.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Space = 32, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52,
        A = 97, D = 100, H = 104, R = 114, Z = 122,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Mouse0 = 323, JoystickButton0 = 330, Joystick1Button0 = 350
    }

    public struct Touch
    {
        public Vector2 position;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>(), s_down = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
        static readonly List<Touch> s_touches = new List<Touch>();
        static string s_typed = "";

        public static Vector3 mousePosition;
        public static bool multiTouchEnabled = true;

        /// <summary>The player presses a key (or mouse or pad button): down this frame, held until Release.</summary>
        public static void Press(KeyCode key) { s_held.Add(key); s_down.Add(key); }
        public static void Release(KeyCode key) { s_held.Remove(key); }
        /// <summary>The player types text: Input.inputString holds it for one frame.</summary>
        public static void Type(string text) { s_typed += text; }
        /// <summary>The player puts a finger on the screen at position (pixels): a touch until Lift.</summary>
        public static void Touch(Vector2 position) { s_touches.Add(new Touch { position = position }); }
        /// <summary>The player lifts the finger put down last.</summary>
        public static void Lift() { s_touches.RemoveAt(s_touches.Count - 1); }

        internal static void EndFrame() { s_down.Clear(); s_typed = ""; }
        internal static void Reset() { s_held.Clear(); s_down.Clear(); s_axes.Clear(); s_touches.Clear(); s_typed = ""; mousePosition = Vector3.zero; }

        public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
        public static bool GetKey(string name) { return name == "mouse 0" && GetKey(KeyCode.Mouse0); }
        public static bool GetMouseButtonDown(int button) { return s_down.Contains(KeyCode.Mouse0 + button); }
        public static bool anyKey { get { return s_held.Count > 0; } }
        public static bool anyKeyDown { get { return s_down.Count > 0 || s_typed.Length > 0; } }
        public static string inputString { get { return s_typed; } }
        public static float GetAxis(string axisName) { return s_axes.TryGetValue(axisName, out float v) ? v : 0f; }
        public static string[] GetJoystickNames() { return new string[0]; }
        public static int touchCount { get { return s_touches.Count; } }
        public static Touch GetTouch(int index) { return s_touches[index]; }
    }
}
