using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The object holding the scene's audio listener; it follows target (the local player), so
    /// sounds are heard from where the player is.
    /// </summary>
    public class AudioListenerInstance : MonoBehaviour
    {
        public static AudioListenerInstance Instance;

        public Transform target;

        private void Awake()
        {
            Instance = this;
        }

        private void LateUpdate()
        {
            if (target != null)
            {
                transform.position = target.position;
                transform.rotation = target.rotation;
            }
        }
    }
}
