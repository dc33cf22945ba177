using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace torrelio.ui.mazemilitia
{
	/// <summary>
	/// The sprites of one folder under Resources, loaded by name on first use.
	/// </summary>
	public class Atlas
	{
		private readonly string _path;
		private readonly Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();

		public Atlas(string path)
		{
			_path = path;
		}

		public void AssignSprite(Image image, string spriteName)
		{
			Sprite sprite = null;
			// No name finds no sprite, as a name not in the folder does (the online friends panel asks for the mode panel's
			// choice, and a match scene's mode panel has none).
			if (spriteName != null && !_sprites.TryGetValue(spriteName, out sprite))
			{
				sprite = Resources.Load<Sprite>(_path + "/" + spriteName);
				_sprites[spriteName] = sprite;
			}
			image.sprite = sprite;
		}

		public void Unload()
		{
			foreach (Sprite sprite in _sprites.Values)
				Resources.UnloadAsset(sprite);
			_sprites.Clear();
		}
	}

	/// <summary>
	/// The atlases that panels have loaded, by path, until a panel removes its atlas.
	/// </summary>
	public class AtlasManager
	{
		public static readonly AtlasManager Instance = new AtlasManager();

		private readonly Dictionary<string, Atlas> _atlases = new Dictionary<string, Atlas>();

		public Atlas LoadAtlasAtPath(string path)
		{
			Atlas atlas;
			if (!_atlases.TryGetValue(path, out atlas))
			{
				atlas = new Atlas(path);
				_atlases[path] = atlas;
			}
			return atlas;
		}

		public void RemoveAtlas(string path)
		{
			Atlas atlas;
			if (_atlases.TryGetValue(path, out atlas))
			{
				atlas.Unload();
				_atlases.Remove(path);
			}
		}
	}
}
