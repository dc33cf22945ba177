// Engine stand-in for UnityEngine.Physics, RaycastHit and Collision. Plain physics, run each fixed step (Engine.FixedStep):
// rigidbodies move, a moving body is pushed out of the solid colliders it sinks into, and the overlaps of colliders'
// world boxes give OnTriggerEnter/Stay/Exit (a trigger and any collider) and OnCollisionEnter/Exit (two solid colliders,
// one on a moving body), sent to the collider's object and to its body's object as Unity does.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Physics
    {
        const int IgnoreRaycastLayer = 2;
        // Colliders this close count as touching, so a body resting on the floor stays in contact.
        const float ContactSkin = 0.01f;

        internal static readonly Vector3 Gravity = new Vector3(0f, -9.81f, 0f);

        sealed class Contact
        {
            public Collider a, b;
            public bool trigger;
        }

        static Dictionary<long, Contact> _contacts = new Dictionary<long, Contact>();
        // Colliders whose object went to sleep since the last step: their contacts ended there, so one woken again (a pooled
        // object spawned anew) meets what it touches anew.
        static HashSet<Collider> _slept = new HashSet<Collider>();

        static Physics()
        {
            Engine.FixedStep += Step;
            Engine.Resetting += () => { _contacts = new Dictionary<long, Contact>(); _slept = new HashSet<Collider>(); };
        }

        internal static void Deactivated(GameObject go) { _slept.UnionWith(go.GetComponentsInChildren<Collider>(true)); }

        /// <summary>Makes sure the step is hooked to the frame loop; colliders and bodies call it when first made.</summary>
        internal static void Hook() { }

        /// <summary>The nearest collider the ray meets within maxDistance; colliders the ray starts inside are not hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) return false;
            bool found = false;
            float nearest = maxDistance;
            foreach (Collider c in LiveColliders())
            {
                if (c.gameObject.layer == IgnoreRaycastLayer) continue;
                c.GetBounds(out Vector3 min, out Vector3 max);
                if (RayEntersBox(origin, dir, min, max, out float distance) && distance <= nearest)
                {
                    nearest = distance;
                    hitInfo = new RaycastHit(c);
                    found = true;
                }
            }
            return found;
        }

        /// <summary>The colliders whose box comes within radius of the position.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in LiveColliders())
            {
                if ((c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius) found.Add(c);
            }
            return found.ToArray();
        }

        static bool RayEntersBox(Vector3 origin, Vector3 dir, Vector3 min, Vector3 max, out float distance)
        {
            distance = 0f;
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = origin[axis], d = dir[axis];
                if (Mathf.Abs(d) < 1e-8f)
                {
                    if (o < min[axis] || o > max[axis]) return false;
                    continue;
                }
                float t1 = (min[axis] - o) / d, t2 = (max[axis] - o) / d;
                enter = Mathf.Max(enter, Mathf.Min(t1, t2));
                exit = Mathf.Min(exit, Mathf.Max(t1, t2));
            }
            if (enter > exit || enter < 0f) return false;
            distance = enter;
            return true;
        }

        static List<Collider> LiveColliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (Object o in Engine.AllLiveObjects(typeof(Collider)))
                if (((Collider)o).enabled) list.Add((Collider)o);
            return list;
        }

        // ---------- the fixed step ----------

        static void Step()
        {
            float dt = Time.deltaTime;
            foreach (Object o in Engine.AllLiveObjects(typeof(Rigidbody))) ((Rigidbody)o).Integrate(dt);

            List<Collider> colliders = LiveColliders();
            int n = colliders.Count;
            Rigidbody[] bodies = new Rigidbody[n];
            for (int i = 0; i < n; i++) bodies[i] = colliders[i].Body;
            PushOut(colliders, bodies);

            Vector3[] mins = new Vector3[n], maxs = new Vector3[n];
            bool[] busy = new bool[n];
            for (int i = 0; i < n; i++)
            {
                colliders[i].GetBounds(out mins[i], out maxs[i]);
                busy[i] = colliders[i].isTrigger || bodies[i] != null;
            }

            Dictionary<long, Contact> now = new Dictionary<long, Contact>();
            for (int i = 0; i < n; i++)
            {
                if (!busy[i]) continue;
                for (int j = 0; j < n; j++)
                {
                    if (j == i || busy[j] && j < i) continue;
                    Collider a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || bodies[i] != null && bodies[i] == bodies[j]) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !Moving(bodies[i]) && !Moving(bodies[j])) continue;
                    if (!Touch(mins[i], maxs[i], mins[j], maxs[j], ContactSkin)) continue;
                    now[Key(a, b)] = new Contact { a = a, b = b, trigger = trigger };
                }
            }

            Dictionary<long, Contact> before = _contacts;
            _contacts = now;
            HashSet<Collider> slept = _slept;
            _slept = new HashSet<Collider>();
            foreach (KeyValuePair<long, Contact> pair in before)
            {
                if (now.TryGetValue(pair.Key, out Contact still) && still.trigger == pair.Value.trigger && !Slept(pair.Value, slept)) continue;
                Contact c = pair.Value;
                if (c.trigger) BothSides(c, "OnTriggerExit");
                else BothSides(c, "OnCollisionExit");
            }
            foreach (KeyValuePair<long, Contact> pair in now)
            {
                Contact c = pair.Value;
                bool known = before.TryGetValue(pair.Key, out Contact old) && old.trigger == c.trigger && !Slept(old, slept);
                if (c.trigger) BothSides(c, known ? "OnTriggerStay" : "OnTriggerEnter");
                else if (!known) BothSides(c, "OnCollisionEnter");
            }
        }

        static bool Slept(Contact c, HashSet<Collider> slept) { return slept.Contains(c.a) || slept.Contains(c.b); }

        static bool Moving(Rigidbody body) { return body != null && !body.isKinematic; }

        static long Key(Collider a, Collider b)
        {
            long x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (x << 32) | (uint)y : (y << 32) | (uint)x;
        }

        static bool Touch(Vector3 aMin, Vector3 aMax, Vector3 bMin, Vector3 bMax, float skin)
        {
            return aMin.x <= bMax.x + skin && bMin.x <= aMax.x + skin
                && aMin.y <= bMax.y + skin && bMin.y <= aMax.y + skin
                && aMin.z <= bMax.z + skin && bMin.z <= aMax.z + skin;
        }

        /// <summary>A moving body that sank into a solid collider without a moving body of its own is pushed back out along
        /// the shortest way, and loses its speed into that collider.</summary>
        static void PushOut(List<Collider> colliders, Rigidbody[] bodies)
        {
            for (int i = 0; i < colliders.Count; i++)
            {
                Collider c = colliders[i];
                if (c.isTrigger || !Moving(bodies[i])) continue;
                for (int j = 0; j < colliders.Count; j++)
                {
                    Collider other = colliders[j];
                    if (other.isTrigger || Moving(bodies[j]) || other.gameObject == c.gameObject || bodies[j] == bodies[i]) continue;
                    c.GetBounds(out Vector3 aMin, out Vector3 aMax);
                    other.GetBounds(out Vector3 bMin, out Vector3 bMax);
                    int axis = -1;
                    float depth = float.MaxValue;
                    for (int k = 0; k < 3; k++)
                    {
                        float d = Mathf.Min(aMax[k], bMax[k]) - Mathf.Max(aMin[k], bMin[k]);
                        if (d <= 0f) { axis = -1; break; }
                        if (d < depth) { depth = d; axis = k; }
                    }
                    if (axis < 0) continue;
                    float side = aMin[axis] + aMax[axis] < bMin[axis] + bMax[axis] ? -1f : 1f;
                    Vector3 shift = Vector3.zero;
                    shift[axis] = side * depth;
                    Rigidbody body = bodies[i];
                    body.transform.position += shift;
                    Vector3 v = body.velocity;
                    if (v[axis] * side < 0f) { v[axis] = 0f; body.velocity = v; }
                }
            }
        }

        static void BothSides(Contact c, string message)
        {
            bool collision = message.StartsWith("OnCollision", StringComparison.Ordinal);
            object toA = collision ? (object)new Collision(c.b) : c.b;
            object toB = collision ? (object)new Collision(c.a) : c.a;
            SendTo(c.a, message, toA);
            SendTo(c.b, message, toB);
        }

        /// <summary>To the collider's object and, if another, its body's object; disabled scripts get it too, as in Unity.</summary>
        static void SendTo(Collider c, string message, object argument)
        {
            if (c == null) return;
            GameObject go = c.gameObject;
            Send(go, message, argument);
            Rigidbody body = c.Body;
            if (body != null && body.gameObject != go) Send(body.gameObject, message, argument);
        }

        static void Send(GameObject go, string message, object argument)
        {
            if (go == null || !go.activeInHierarchy) return;
            foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
            {
                if (script == null) continue;
                MethodInfo m = Engine.FindMethod(script.GetType(), message);
                if (m == null) continue;
                ParameterInfo[] parameters = m.GetParameters();
                if (parameters.Length > 1 || parameters.Length == 1 && !parameters[0].ParameterType.IsInstanceOfType(argument)) continue;
                try { m.Invoke(script, parameters.Length == 0 ? null : new[] { argument }); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
        }
    }

    public struct RaycastHit
    {
        readonly Collider _collider;

        internal RaycastHit(Collider collider) { _collider = collider; }

        public Collider collider { get { return _collider; } }
    }

    /// <summary>What a collision message carries: the other collider (the game's handlers only take it as a parameter).</summary>
    public class Collision
    {
        internal readonly Collider other;

        internal Collision(Collider other) { this.other = other; }

        /// <summary>The object of the collider met.</summary>
        public GameObject gameObject { get { return other.gameObject; } }
    }
}
