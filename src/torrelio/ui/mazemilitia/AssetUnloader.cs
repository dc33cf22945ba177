using UnityEngine;

namespace torrelio.ui.mazemilitia
{
	/// <summary>
	/// On a gun model shown in the armory: before the model is destroyed, releases the materials
	/// and textures its renderers use, which came from Resources with the model.
	/// </summary>
	public class AssetUnloader : MonoBehaviour
	{
		public void UnloadAllRelatedAssets()
		{
			foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true))
			{
				foreach (Material material in renderer.sharedMaterials)
				{
					if (material.mainTexture != null)
						Resources.UnloadAsset(material.mainTexture);
					Resources.UnloadAsset(material);
				}
			}
		}
	}
}
