// Engine stand-in for UnityEngine.AnimationCurve: a list of keys (time, value) kept in time order.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        List<Vector2> _keys = new List<Vector2>();

        public AnimationCurve() { }

        /// <summary>Adds a key; returns its index, or -1 when there is already a key at that time.</summary>
        public int AddKey(float time, float value)
        {
            int i = 0;
            while (i < _keys.Count && _keys[i].x < time) i++;
            if (i < _keys.Count && _keys[i].x == time) return -1;
            _keys.Insert(i, new Vector2(time, value));
            return i;
        }
    }
}
