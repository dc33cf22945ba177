using System.Collections.Generic;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The colliders on the character's bones that shots hit. The local player's own are taken out
    /// of the rays, so its shots never hit itself.
    /// </summary>
    public class PlayerBoneColliderManager : MonoBehaviour
    {
        public List<Collider> boneColliders = new List<Collider>();

        public void Initialization()
        {
            int ignoreRaycast = LayerMask.NameToLayer("Ignore Raycast");
            for (int i = 0; i < boneColliders.Count; i++)
            {
                boneColliders[i].gameObject.layer = ignoreRaycast;
            }
        }
    }
}
