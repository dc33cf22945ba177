using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Combines the player's worn parts into one skinned mesh: a child "CombinedMesh" whose renderer
    /// takes every active part's materials, while the parts' own renderers stop drawing.
    /// </summary>
    public class SkinnedMeshCombiner : MonoBehaviour
    {
        public void Combine(Action<SkinnedMeshRenderer> onCombined)
        {
            List<Material> materials = new List<Material>();
            foreach (SkinnedMeshRenderer part in GetComponentsInChildren<SkinnedMeshRenderer>())
            {
                materials.AddRange(part.sharedMaterials);
                part.enabled = false;
            }
            GameObject combined = new GameObject("CombinedMesh");
            combined.transform.SetParent(transform, false);
            SkinnedMeshRenderer renderer = combined.AddComponent<SkinnedMeshRenderer>();
            renderer.sharedMaterials = materials.ToArray();
            onCombined(renderer);
        }
    }
}
