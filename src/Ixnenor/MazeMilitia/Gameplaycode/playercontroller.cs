using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The first-person character controller on the player root.
    /// </summary>
    public class playercontroller : MonoBehaviour
    {
        public AudioSource[] movementSounds;          // Footsteps, jump and landing.

        /// <summary>Sound effects on or off for the player's own movement sounds.</summary>
        public void OnSfxSettingsChanged(bool on)
        {
            for (int i = 0; i < movementSounds.Length; i++)
            {
                movementSounds[i].mute = !on;
            }
        }
    }
}
