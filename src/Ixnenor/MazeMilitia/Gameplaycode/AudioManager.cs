/*
 * Plays named sound effects and one looping music track. Each effect call goes through SourceOf,
 * which creates a child object with its own AudioSource and clip on a name's first use and reuses
 * it afterwards, so stopping or repitching one name touches only that sound. Music uses a single
 * source on the manager itself, made on first use.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Plays the game's sounds by name. Each sound has its own source, placed where it is played;
    /// clips load from Resources "Audio/&lt;name&gt;". Kept across scene loads.
    /// </summary>
    public class AudioManager : MonoBehaviour
    {
        public static AudioManager Instance;

        private readonly Dictionary<string, AudioSource> _sources = new Dictionary<string, AudioSource>();
        private AudioSource _music;

        void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        public void PlaySFX(string soundName, Transform at = null, float maxDistance = 100f)
        {
            AudioSource source = SourceOf(soundName);
            // With no transform given, the sound plays at the world origin.
            source.transform.position = at != null ? at.position : Vector3.zero;
            source.maxDistance = maxDistance;
            source.Play();
        }

        public void PlaySFXIfNotPlaying(string soundName, Transform at = null, float maxDistance = 100f)
        {
            // Asking about an unknown name already creates its source.
            if (!SourceOf(soundName).isPlaying)
            {
                PlaySFX(soundName, at, maxDistance);
            }
        }

        public void StopAudio(string soundName)
        {
            SourceOf(soundName).Stop();
        }

        public void ChangePitch(string soundName, float pitch)
        {
            SourceOf(soundName).pitch = pitch;
        }

        /// <summary>Starts the music track unless it is already the one playing.</summary>
        public void PlayMusic(string musicName)
        {
            if (_music != null && _music.isPlaying && _music.clip.name == "Audio/" + musicName)
            {
                return;
            }
            PlayMusicThoughPlaying(musicName);
        }

        /// <summary>Starts the music track from its beginning, even if it is playing.</summary>
        public void PlayMusicThoughPlaying(string musicName)
        {
            if (_music == null)
            {
                // Added to the manager's own object, so it survives scene loads with the manager.
                _music = gameObject.AddComponent<AudioSource>();
                _music.loop = true;
            }
            _music.clip = Resources.Load<AudioClip>("Audio/" + musicName);
            _music.Play();
        }

        private AudioSource SourceOf(string soundName)
        {
            AudioSource source;
            // The null check also catches a source whose object was destroyed, rebuilding it
            // instead of returning a dead component.
            if (!_sources.TryGetValue(soundName, out source) || source == null)
            {
                GameObject holder = new GameObject(soundName);
                // Parented to the manager so the source is kept across scene loads along with it.
                holder.transform.SetParent(transform, false);
                source = holder.AddComponent<AudioSource>();
                source.clip = Resources.Load<AudioClip>("Audio/" + soundName);
                _sources[soundName] = source;
            }
            return source;
        }
    }
}
