// Engine stand-in for UnityEngine.Input and KeyCode: the keys and mouse buttons held (the host and tests press them);
// GetKeyDown is true only in the frame after the key went down.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        D = 100,
        F = 102,
        R = 114,
        F4 = 285,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325,
        Mouse3 = 326,
        Mouse4 = 327,
        Mouse5 = 328,
        Mouse6 = 329
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> _wentDown = new HashSet<KeyCode>();

        static Input()
        {
            // The press is seen through one whole frame, then forgotten at its end.
            Engine.AfterLateUpdate += () => _wentDown.Clear();
            Engine.Resetting += () => { _held.Clear(); _wentDown.Clear(); };
        }

        public static bool GetKeyDown(KeyCode key) { return _wentDown.Contains(key); }

        /// <summary>For the host and tests: a key pressed (true) or let go.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (!down) _held.Remove(key);
            else if (_held.Add(key)) _wentDown.Add(key);
        }

        /// <summary>Button 0 is the left, 1 the right, 2 the middle button.</summary>
        public static bool GetMouseButton(int button)
        {
            if (button < 0 || button > 6) throw new ArgumentException("Invalid mouse button index.");
            return _held.Contains(KeyCode.Mouse0 + button);
        }
    }
}
