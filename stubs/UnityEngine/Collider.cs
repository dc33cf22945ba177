// Engine stand-in for UnityEngine.Collider and the box, sphere and capsule colliders: each is an axis-aligned world box
// (its bounds) that Physics tests for overlaps and rays. The host's scene builders add colliders as a scene file
// would; the game reads isTrigger, enabled and SphereCollider.radius.

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        static Collider() { Physics.Hook(); }

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        /// <summary>The world box this collider fills.</summary>
        internal abstract void GetBounds(out Vector3 min, out Vector3 max);

        /// <summary>The point of the collider's box nearest the position (the position itself inside it).</summary>
        public Vector3 ClosestPoint(Vector3 position)
        {
            GetBounds(out Vector3 min, out Vector3 max);
            return Vector3.Max(min, Vector3.Min(max, position));
        }

        /// <summary>The body that moves this collider: a Rigidbody on its object or on a parent.</summary>
        internal Rigidbody Body { get { return gameObject.GetComponentInParent<Rigidbody>(); } }

        /// <summary>The largest scale of the given local axes, for radii.</summary>
        internal static float MaxScale(Vector3 scale, bool x, bool y, bool z)
        {
            float s = 0f;
            if (x) s = Mathf.Max(s, Mathf.Abs(scale.x));
            if (y) s = Mathf.Max(s, Mathf.Abs(scale.y));
            if (z) s = Mathf.Max(s, Mathf.Abs(scale.z));
            return s;
        }
    }

    /// <summary>A box of its size around its centre, in its object's space.</summary>
    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override void GetBounds(out Vector3 min, out Vector3 max)
        {
            Vector3 c = transform.TransformPoint(center);
            Vector3 half = Vector3.Scale(size, transform.lossyScale) * 0.5f;
            Vector3 extent = new Vector3(Mathf.Abs(half.x), Mathf.Abs(half.y), Mathf.Abs(half.z));
            min = c - extent;
            max = c + extent;
        }
    }

    public sealed class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override void GetBounds(out Vector3 min, out Vector3 max)
        {
            Vector3 c = transform.TransformPoint(center);
            float r = radius * MaxScale(transform.lossyScale, true, true, true);
            Vector3 extent = new Vector3(r, r, r);
            min = c - extent;
            max = c + extent;
        }
    }

    /// <summary>A capsule standing along its object's up axis.</summary>
    public sealed class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;

        internal override void GetBounds(out Vector3 min, out Vector3 max)
        {
            Vector3 scale = transform.lossyScale;
            float r = radius * MaxScale(scale, true, false, true);
            float halfLine = Mathf.Max(0f, height * 0.5f * Mathf.Abs(scale.y) - r);
            Vector3 c = transform.TransformPoint(center);
            Vector3 axis = transform.up * halfLine;
            Vector3 extent = new Vector3(r, r, r);
            min = Vector3.Min(c - axis, c + axis) - extent;
            max = Vector3.Max(c - axis, c + axis) + extent;
        }
    }
}
