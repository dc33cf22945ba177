// Stand-in for the CnControls plug-in: the on-screen sticks' axes. There is no touch screen here, so the host sets
// nothing: an axis never set reads 0.
using System.Collections.Generic;
using UnityEngine;

namespace CnControls
{
    public static class CnInputManager
    {
        static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();

        static CnInputManager()
        {
            Engine.Resetting += () => _axes.Clear();
        }

        public static float GetAxis(string axisName)
        {
            return _axes.TryGetValue(axisName, out float value) ? value : 0f;
        }
    }
}
