using System;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Item wrapper containing item and item prefix.
    /// </summary>
    [Serializable]
    public struct PlayerItem : IEquatable<PlayerItem>
    {
        /// <summary>
        /// The item.
        /// </summary>
        public SkinnedMeshRenderer item;

        /// <summary>
        /// The item prefix.
        /// </summary>
        public string texturePrefix;

        public int itemId;

        /// <summary>
        /// Equality uses only itemId. The renderer and texture prefix are ignored.
        /// </summary>
        public bool Equals(PlayerItem other)
        {
            return other.itemId == itemId;
        }
    }
}
