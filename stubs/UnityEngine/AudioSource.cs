// Engine stand-in for UnityEngine.AudioSource: no sound is made; a source plays for its clip's length in game time.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        float _playedAt = float.NegativeInfinity;

        public AudioClip clip { get; set; }
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float maxDistance { get; set; } = 500f;

        public bool isPlaying
        {
            get
            {
                if (clip == null || float.IsNegativeInfinity(_playedAt)) return false;
                return loop || Time.time < _playedAt + clip.length / Mathf.Max(0.01f, Mathf.Abs(pitch));
            }
        }

        public void Play() { _playedAt = Time.time; }

        /// <summary>A one-shot plays over the source's clip; here the source counts as playing from now.</summary>
        public void PlayOneShot(AudioClip oneShot) { Play(); }

        public void Stop() { _playedAt = float.NegativeInfinity; }
    }
}
