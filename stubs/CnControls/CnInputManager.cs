// Stand-in for the CnControls plug-in: the on-screen sticks' axes and buttons. There is no touch screen here: the host
// and tests set them (SetAxis, SetButton); an axis never set reads 0, a button never pressed is up.
using System.Collections.Generic;
using UnityEngine;

namespace CnControls
{
    public static class CnInputManager
    {
        static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
        static readonly HashSet<string> _held = new HashSet<string>();
        static readonly HashSet<string> _wentDown = new HashSet<string>();

        static CnInputManager()
        {
            // A press is seen through one whole frame, then forgotten at its end.
            Engine.AfterLateUpdate += () => _wentDown.Clear();
            Engine.Resetting += () => { _axes.Clear(); _held.Clear(); _wentDown.Clear(); };
        }

        /// <summary>Where an on-screen stick's axis stands, -1 to 1.</summary>
        public static void SetAxis(string axisName, float value)
        {
            _axes[axisName] = value;
        }

        /// <summary>An on-screen button pressed (true) or let go.</summary>
        public static void SetButton(string buttonName, bool down)
        {
            if (!down) _held.Remove(buttonName);
            else if (_held.Add(buttonName)) _wentDown.Add(buttonName);
        }

        /// <summary>True while the button is held.</summary>
        public static bool GetButton(string buttonName)
        {
            return _held.Contains(buttonName);
        }

        /// <summary>True only in the frame after the button went down.</summary>
        public static bool GetButtonDown(string buttonName)
        {
            return _wentDown.Contains(buttonName);
        }

        public static float GetAxis(string axisName)
        {
            return _axes.TryGetValue(axisName, out float value) ? value : 0f;
        }
    }
}
