using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The first-person molotov's usage: how many times it was used in this life, kept equal to the
    /// third-person one's, and its use raised as molotovFired.
    /// </summary>
    public class molotov : MonoBehaviour
    {
        public int usageCount;
        public System.Action molotovFired;

        /// <summary>A new life starts with no use.</summary>
        public void OnPlayerRespawned()
        {
            usageCount = 0;
        }
    }
}
