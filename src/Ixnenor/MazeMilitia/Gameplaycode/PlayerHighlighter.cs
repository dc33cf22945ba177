using System.Collections.Generic;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The player's meshes that are highlighted (outlined) together.
    /// </summary>
    public class PlayerHighlighter : MonoBehaviour
    {
        public List<SkinnedMeshRenderer> skinnedMeshes = new List<SkinnedMeshRenderer>();
        public bool visible;    // Seen by the local player's camera.
    }
}
