// Engine stand-in for UnityEngine.Rigidbody and ForceMode: each fixed step Physics moves a non-kinematic body by its
// velocity, after gravity and the forces added since the last step. Mass is Unity's default of 1.
using System;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public sealed class Rigidbody : Component
    {
        const float MaxAngularVelocity = 7f;

        static Rigidbody() { Physics.Hook(); }

        [NonSerialized] Vector3 _velocity, _angularVelocity;
        // Changes of velocity waiting for the next step: per second of the step, and at once.
        [NonSerialized] Vector3 _pushPerSecond, _push, _turnPerSecond;

        public Vector3 velocity { get { return _velocity; } set { _velocity = value; } }

        /// <summary>Radians per second about each world axis.</summary>
        public Vector3 angularVelocity { get { return _angularVelocity; } set { _angularVelocity = value; } }

        public bool isKinematic { get; set; }

        public void AddForce(Vector3 force) { Add(force, ForceMode.Force); }

        public void AddRelativeForce(float x, float y, float z, ForceMode mode = ForceMode.Force)
        {
            Add(transform.TransformDirection(new Vector3(x, y, z)), mode);
        }

        public void AddTorque(Vector3 torque) { _turnPerSecond += torque; }

        public void AddRelativeTorque(float x, float y, float z) { _turnPerSecond += transform.TransformDirection(new Vector3(x, y, z)); }

        void Add(Vector3 force, ForceMode mode)
        {
            // With a mass of 1, a force is an acceleration and an impulse is a change of velocity.
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration) _pushPerSecond += force;
            else _push += force;
        }

        /// <summary>One fixed step: gravity and pending forces change the velocity, which moves and turns the object.</summary>
        internal void Integrate(float dt)
        {
            Vector3 pushPerSecond = _pushPerSecond, push = _push, turn = _turnPerSecond;
            _pushPerSecond = Vector3.zero; _push = Vector3.zero; _turnPerSecond = Vector3.zero;
            if (isKinematic) return;
            _velocity += (Physics.Gravity + pushPerSecond) * dt + push;
            _angularVelocity = Vector3.ClampMagnitude(_angularVelocity + turn * dt, MaxAngularVelocity);
            transform.position += _velocity * dt;
            float angle = _angularVelocity.magnitude * dt * Mathf.Rad2Deg;
            if (angle > 0f) transform.rotation = Quaternion.AngleAxis(angle, _angularVelocity.normalized) * transform.rotation;
        }
    }
}
