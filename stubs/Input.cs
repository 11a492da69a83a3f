// Plain stand-in for the game engine's input: the host holds keys, named buttons, axes and mouse
// buttons; the Down/Up queries see only the frame of the change. Also Cursor. Written from how this
// project's scripts call it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        Mouse0 = 323, Mouse1, Mouse2,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
        JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11,
        JoystickButton12, JoystickButton13, JoystickButton14, JoystickButton15, JoystickButton16, JoystickButton17,
        JoystickButton18, JoystickButton19 = 349,
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
        internal static void Reset() { visible = true; lockState = CursorLockMode.None; }
    }

    public static class Input
    {
        // What the host holds now, and what was held at the start of the previous frame.
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static readonly HashSet<string> buttons = new HashSet<string>();
        internal static readonly bool[] mouse = new bool[3];
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static string[] joysticks = new string[0];
        static HashSet<KeyCode> keysBefore = new HashSet<KeyCode>(), keysNow = new HashSet<KeyCode>();
        static HashSet<string> buttonsBefore = new HashSet<string>(), buttonsNow = new HashSet<string>();
        static bool[] mouseBefore = new bool[3], mouseNow = new bool[3];

        public static Vector3 mousePosition { get; internal set; }

        internal static void Reset()
        {
            keys.Clear(); buttons.Clear(); axes.Clear();
            Array.Clear(mouse, 0, 3);
            joysticks = new string[0];
            mousePosition = Vector3.zero;
            keysBefore = new HashSet<KeyCode>(); keysNow = new HashSet<KeyCode>();
            buttonsBefore = new HashSet<string>(); buttonsNow = new HashSet<string>();
            mouseBefore = new bool[3]; mouseNow = new bool[3];
        }

        internal static void BeginFrame()
        {
            keysBefore = keysNow; keysNow = new HashSet<KeyCode>(keys);
            buttonsBefore = buttonsNow; buttonsNow = new HashSet<string>(buttons);
            mouseBefore = mouseNow; mouseNow = (bool[])mouse.Clone();
        }

        static KeyCode Parse(string name)
        {
            name = name.Trim().ToLowerInvariant();
            if (name.StartsWith("joystick button ")) return KeyCode.JoystickButton0 + int.Parse(name.Substring(16));
            switch (name)
            {
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "enter": return KeyCode.Return;
                case "mouse 0": return KeyCode.Mouse0;
            }
            if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
            if (Enum.TryParse(name.Replace(" ", ""), true, out KeyCode k)) return k;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        public static bool GetKey(KeyCode key) => keysNow.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keysNow.Contains(key) && !keysBefore.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !keysNow.Contains(key) && keysBefore.Contains(key);
        public static bool GetKeyDown(string name) => GetKeyDown(Parse(name));

        /// <summary>
        /// An undefined button name just reads false here, whereas Unity throws an
        /// ArgumentException for a button that is not set up in the input manager.
        /// </summary>
        public static bool GetButton(string name) => buttonsNow.Contains(name);
        public static bool GetButtonDown(string name) => buttonsNow.Contains(name) && !buttonsBefore.Contains(name);

        public static bool GetMouseButton(int button) => mouseNow[button];
        public static bool GetMouseButtonDown(int button) => mouseNow[button] && !mouseBefore[button];
        public static bool GetMouseButtonUp(int button) => !mouseNow[button] && mouseBefore[button];

        public static bool anyKey => keysNow.Any() || buttonsNow.Any() || Enumerable.Range(0, 3).Any(GetMouseButton);
        public static bool anyKeyDown =>
            keysNow.Except(keysBefore).Any() || buttonsNow.Except(buttonsBefore).Any() || Enumerable.Range(0, 3).Any(GetMouseButtonDown);

        static float Pair(KeyCode neg1, KeyCode neg2, KeyCode pos1, KeyCode pos2) =>
            (GetKey(pos1) || GetKey(pos2) ? 1f : 0f) - (GetKey(neg1) || GetKey(neg2) ? 1f : 0f);

        public static float GetAxisRaw(string axisName)
        {
            if (axes.TryGetValue(axisName, out float v)) return v;
            if (axisName == "Horizontal") return Pair(KeyCode.A, KeyCode.LeftArrow, KeyCode.D, KeyCode.RightArrow);
            if (axisName == "Vertical") return Pair(KeyCode.S, KeyCode.DownArrow, KeyCode.W, KeyCode.UpArrow);
            // An axis name that is not in the table and is neither Horizontal nor Vertical gives 0
            // in this stub, whereas Unity throws an ArgumentException for an axis that is not set
            // up.
            return 0f;
        }

        /// <summary>
        /// Returns the raw value unchanged, so there is no smoothing; in Unity GetAxis eases
        /// keyboard-driven axes toward their target over several frames.
        /// </summary>
        public static float GetAxis(string axisName) => GetAxisRaw(axisName);

        public static string[] GetJoystickNames() => (string[])joysticks.Clone();
    }
}
