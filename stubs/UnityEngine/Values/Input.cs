// Stand-in for UnityEngine.Input and KeyCode (Unity engine, not rebuilt). The state is set by the host
// (the stand-in player) through the internal members, frame by frame: the "down" and "up" flags and the
// scroll last one frame; EndFrame (called by the frame loop at the end of each frame) clears them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> releaseNextFrame = new HashSet<KeyCode>();
        private static float scroll;

        public static Vector3 mousePosition { get; private set; }

        public static bool anyKeyDown => down.Count > 0;

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        public static bool GetMouseButton(int button) => held.Contains(MouseKey(button));

        public static bool GetMouseButtonDown(int button) => down.Contains(MouseKey(button));

        public static bool GetMouseButtonUp(int button) => up.Contains(MouseKey(button));

        /// <summary>"Mouse ScrollWheel" (this frame's scroll), 0 otherwise.</summary>
        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Mouse ScrollWheel": return scroll;
                // Any other axis name gives 0 here, while Unity reads the axes set up in the Input
                // Manager and throws for a name that is not there.
                default: return 0f;
            }
        }

        private static KeyCode MouseKey(int button)
        {
            if (button < 0 || button > 6) throw new ArgumentException("Invalid mouse button index.");
            return KeyCode.Mouse0 + button;
        }

        // ---- Host side ----

        /// <summary>Puts the mouse at a screen position (pixels, origin bottom left).</summary>
        internal static void SetMousePosition(Vector3 position)
        {
            mousePosition = position;
        }

        /// <summary>The key goes down this frame and stays held until ReleaseKey.</summary>
        internal static void PressKey(KeyCode key)
        {
            releaseNextFrame.Remove(key);
            if (held.Add(key)) down.Add(key);
        }

        /// <summary>The key goes up this frame.</summary>
        internal static void ReleaseKey(KeyCode key)
        {
            releaseNextFrame.Remove(key);
            if (held.Remove(key)) up.Add(key);
        }

        /// <summary>A tap: down (and held) this frame, up the next frame.</summary>
        internal static void TapKey(KeyCode key)
        {
            PressKey(key);
            releaseNextFrame.Add(key);
        }

        /// <summary>The mouse button (0 left, 1 right, 2 middle) goes down this frame and stays held until ReleaseMouseButton.</summary>
        internal static void PressMouseButton(int button) => PressKey(MouseKey(button));

        /// <summary>The mouse button goes up this frame.</summary>
        internal static void ReleaseMouseButton(int button) => ReleaseKey(MouseKey(button));

        /// <summary>The mouse wheel turns by this amount (GetAxis("Mouse ScrollWheel")) for this frame.</summary>
        internal static void Scroll(float amount) => scroll += amount;

        /// <summary>End of a frame: clears the one-frame flags; taps made last frame go up for the next one.</summary>
        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            scroll = 0f;
            foreach (var key in releaseNextFrame)
            {
                if (held.Remove(key)) up.Add(key);
            }
            releaseNextFrame.Clear();
        }

        /// <summary>Nothing held, no flags, mouse at (0, 0).</summary>
        internal static void Reset()
        {
            held.Clear();
            down.Clear();
            up.Clear();
            releaseNextFrame.Clear();
            scroll = 0f;
            mousePosition = Vector3.zero;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Clear = 12,
        Return = 13,
        Pause = 19,
        Escape = 27,
        Space = 32,
        Exclaim = 33,
        DoubleQuote = 34,
        Hash = 35,
        Dollar = 36,
        Percent = 37,
        Ampersand = 38,
        Quote = 39,
        LeftParen = 40,
        RightParen = 41,
        Asterisk = 42,
        Plus = 43,
        Comma = 44,
        Minus = 45,
        Period = 46,
        Slash = 47,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        Colon = 58,
        Semicolon = 59,
        Less = 60,
        Equals = 61,
        Greater = 62,
        Question = 63,
        At = 64,
        LeftBracket = 91,
        Backslash = 92,
        RightBracket = 93,
        Caret = 94,
        Underscore = 95,
        BackQuote = 96,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        Delete = 127,
        Keypad0 = 256,
        Keypad1 = 257,
        Keypad2 = 258,
        Keypad3 = 259,
        Keypad4 = 260,
        Keypad5 = 261,
        Keypad6 = 262,
        Keypad7 = 263,
        Keypad8 = 264,
        Keypad9 = 265,
        KeypadPeriod = 266,
        KeypadDivide = 267,
        KeypadMultiply = 268,
        KeypadMinus = 269,
        KeypadPlus = 270,
        KeypadEnter = 271,
        KeypadEquals = 272,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Insert = 277,
        Home = 278,
        End = 279,
        PageUp = 280,
        PageDown = 281,
        F1 = 282,
        F2 = 283,
        F3 = 284,
        F4 = 285,
        F5 = 286,
        F6 = 287,
        F7 = 288,
        F8 = 289,
        F9 = 290,
        F10 = 291,
        F11 = 292,
        F12 = 293,
        Numlock = 300,
        CapsLock = 301,
        ScrollLock = 302,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325,
        Mouse3 = 326,
        Mouse4 = 327,
        Mouse5 = 328,
        Mouse6 = 329
    }
}
