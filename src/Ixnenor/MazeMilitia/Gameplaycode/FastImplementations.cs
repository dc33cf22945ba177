/*
 * Float and vector helpers computed component by component. The lerps clamp t to [0,1], and
 * distance and tolerance comparison rest on GetSqrMagnitude. MoveTowards steps by a fixed
 * distance. The SmoothDamp overloads forward to Unity's Vector3.SmoothDamp with no speed cap. The
 * tolerance Equal is an extension method, so it can be called as a.Equal(b).
 */
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Math helpers written out on plain floats, for the per-frame weapon and camera code.
    /// </summary>
    public static class FastImplementations
    {
        public static float Abs(float value)
        {
            return value < 0f ? -value : value;
        }

        public static float Min(float a, float b)
        {
            return a < b ? a : b;
        }

        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : (value > max ? max : value);
        }

        public static int Clamp(int value, int min, int max)
        {
            return value < min ? min : (value > max ? max : value);
        }

        public static float Lerp(float from, float to, float t)
        {
            // t is clamped first, so from 0, to 10 and t 1.5 gives 10, not 15; a negative t gives
            // from.
            return from + (to - from) * Clamp(t, 0f, 1f);
        }

        public static Vector2 V2Lerp(Vector2 from, Vector2 to, float t)
        {
            t = Clamp(t, 0f, 1f);
            return new Vector2(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t);
        }

        public static Vector3 V3Lerp(Vector3 from, Vector3 to, float t)
        {
            t = Clamp(t, 0f, 1f);
            return new Vector3(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t, from.z + (to.z - from.z) * t);
        }

        public static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            return Mathf.Sqrt((a - b).GetSqrMagnitude());
        }

        public static bool Equal(this Vector3 a, Vector3 b)
        {
            // The default tolerance 1e-5 is compared with the squared distance, so points about
            // 0.003 apart still count as equal.
            return Equal(a, b, 1e-5f);
        }

        /// <summary>True when the squared distance between a and b is below epsilon.</summary>
        public static bool Equal(Vector3 a, Vector3 b, float epsilon)
        {
            return (a - b).GetSqrMagnitude() < epsilon;
        }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 delta = target - current;
            float sqrDistance = delta.GetSqrMagnitude();
            // Returns the target when the points coincide, which keeps the division below away
            // from zero, or when the step covers the remaining distance. Comparing squares avoids
            // a square root. A negative maxDistanceDelta skips the second test and moves the point
            // away from the target.
            if (sqrDistance == 0f || (maxDistanceDelta >= 0f && sqrDistance <= maxDistanceDelta * maxDistanceDelta))
            {
                return target;
            }
            // Unit direction times step. For example, current (0,0,0), target (10,0,0) and step 4
            // give sqrDistance 100, direction (1,0,0) and result (4,0,0).
            return current + delta / Mathf.Sqrt(sqrDistance) * maxDistanceDelta;
        }

        public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 velocity, float smoothTime)
        {
            // Uses this frame's Time.deltaTime, so each call advances the damping by one frame.
            return SmoothDamp(current, target, ref velocity, smoothTime, Time.deltaTime);
        }

        public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 velocity, float smoothTime, float deltaTime)
        {
            // Mathf.Infinity leaves the speed uncapped; velocity carries state between calls, so
            // the caller must keep the same variable from frame to frame.
            return Vector3.SmoothDamp(current, target, ref velocity, smoothTime, Mathf.Infinity, deltaTime);
        }
    }
}
