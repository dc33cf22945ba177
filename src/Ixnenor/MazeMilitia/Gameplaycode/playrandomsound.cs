/*
 * Plays one random clip from Sounds at a slightly varied pitch on start, then swaps that clip into
 * slot zero.
 */
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class playrandomsound : MonoBehaviour
    {

        AudioSource myaudio;
        public AudioClip[] Sounds;
        // Use this for initialization

        void Start()
        {
            myaudio = GetComponent<AudioSource>();
            int playRand;
            // The integer Range excludes its maximum, so the pick runs from 1 to Length-1 and
            // never lands on slot zero.
            playRand = UnityEngine.Random.Range(1, Sounds.Length);
            myaudio.clip = Sounds[playRand];
            myaudio.pitch = 0.9f + 0.1f * UnityEngine.Random.value;
            myaudio.PlayOneShot(myaudio.clip);
            Sounds[playRand] = Sounds[0];
            Sounds[0] = myaudio.clip;

        }
    }
}
