// Engine stand-in for UnityEngine.ParticleSystem: no particles are drawn; it holds the emission rate the game sets
// through its emission module, a view onto the system as in Unity (setting the module's value sets the system's).
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        MinMaxCurve _emissionRate;

        public EmissionModule emission { get { return new EmissionModule(this); } }

        public struct EmissionModule
        {
            readonly ParticleSystem _system;

            internal EmissionModule(ParticleSystem system) { _system = system; }

            /// <summary>Particles emitted per second.</summary>
            public MinMaxCurve rate
            {
                get { return _system._emissionRate; }
                set { _system._emissionRate = value; }
            }
        }

        /// <summary>A value given as a curve scaled by a multiplier.</summary>
        public struct MinMaxCurve
        {
            readonly float _multiplier;
            readonly AnimationCurve _curve;

            public MinMaxCurve(float multiplier, AnimationCurve curve)
            {
                _multiplier = multiplier;
                _curve = curve;
            }
        }
    }
}
