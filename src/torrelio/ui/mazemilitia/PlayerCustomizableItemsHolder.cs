using System.Collections.Generic;
using UnityEngine;

namespace torrelio.ui.mazemilitia
{
	/// <summary>
	/// The customisation catalogue, read from the Resources asset "PlayerCustomizableItemsHolder".
	/// </summary>
	public class PlayerCustomizableItemsHolder : ScriptableObject
	{
		private static PlayerCustomizableItemsHolder instance;

		public List<PlayerCustomizableItem> playerCustomizableItemList = new List<PlayerCustomizableItem>();

		public static PlayerCustomizableItemsHolder Instance
		{
			get
			{
				if (instance == null)
					instance = Resources.Load<PlayerCustomizableItemsHolder>("PlayerCustomizableItemsHolder");
				return instance;
			}
		}

		/// <summary>The catalogue entry with that id; null when there is none.</summary>
		public PlayerCustomizableItem GetCustomizableItemDataOf(byte itemId)
		{
			return playerCustomizableItemList.Find(item => item.itemId == itemId);
		}
	}
}
