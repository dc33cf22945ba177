using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The first-person pulse pistol's usage: how many times it was used in this life, kept equal to the
    /// third-person one's, and its use raised as fireEvent.
    /// </summary>
    public class pulser : MonoBehaviour
    {
        public int usageCount;
        public System.Action fireEvent;

        /// <summary>A new life starts with no use.</summary>
        public void OnPlayerRespawned()
        {
            usageCount = 0;
        }
    }
}
