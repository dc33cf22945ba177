// Engine stand-in for UnityEngine.AnimationState: one clip of a legacy Animation, its time and speed.
namespace UnityEngine
{
    public sealed class AnimationState
    {
        readonly float _length;
        internal bool playing;
        internal float time;

        internal AnimationState(float length) { _length = length; }

        /// <summary>The clip's length in seconds.</summary>
        public float length { get { return _length; } }

        public float speed { get; set; } = 1f;

        public float normalizedTime
        {
            get { return time / length; }
            set { time = value * length; }
        }

        internal void Stop()
        {
            playing = false;
            time = 0f;
        }
    }
}
