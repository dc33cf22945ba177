using System.Collections.Generic;
using UnityEngine;

namespace torrelio.ui.mazemilitia
{
	/// <summary>
	/// The character's materials, loaded from Resources by name ("asset_3": prefix and texture id) and
	/// unloaded again when no part wears them.
	/// </summary>
	public class PlayerTextureManager
	{
		public static readonly PlayerTextureManager Instance = new PlayerTextureManager();

		private readonly Dictionary<string, Material> _materials = new Dictionary<string, Material>();

		public Material LoadMaterialAtPath(string materialName)
		{
			Material material;
			if (!_materials.TryGetValue(materialName, out material))
			{
				material = Resources.Load<Material>(materialName);
				_materials[materialName] = material;
			}
			return material;
		}

		/// <summary>Unloads the material of that name; a renderer's own copy is named with " (Instance)" after it.</summary>
		public void RemoveMaterial(string materialName)
		{
			materialName = materialName.Replace(" (Instance)", string.Empty);
			Material material;
			if (_materials.TryGetValue(materialName, out material))
			{
				_materials.Remove(materialName);
				Resources.UnloadAsset(material);
			}
		}
	}
}
