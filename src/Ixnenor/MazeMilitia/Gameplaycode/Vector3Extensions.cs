/*
 * Squared length and unit vector, computed by hand; a vector no longer than 1e-5 normalizes to
 * zero instead of being divided.
 */
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public static class Vector3Extensions
    {
        public static float GetSqrMagnitude(this Vector3 v)
        {
            return v.x * v.x + v.y * v.y + v.z * v.z;
        }

        public static Vector3 GetNormalize(this Vector3 v)
        {
            float magnitude = Mathf.Sqrt(v.GetSqrMagnitude());
            return magnitude > 1e-5f ? v / magnitude : Vector3.zero;
        }
    }
}
