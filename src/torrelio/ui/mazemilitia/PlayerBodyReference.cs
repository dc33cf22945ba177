using System.Collections.Generic;
using Ixnenor.MazeMilitia.Gameplaycode;
using UnityEngine;

namespace torrelio.ui.mazemilitia
{
	/// <summary>
	/// The main menu's character: one part for each catalogue item, at the index of the item's id. It wears
	/// the items and the texture the save data holds as equipped.
	/// </summary>
	public class PlayerBodyReference : MonoBehaviour
	{
		public List<PlayerItem> playerBodyParts = new List<PlayerItem>();

		void Start()
		{
			GiveEquippedItems();
		}

		/// <summary>Shows the equipped items in the equipped texture, the body's inner part in "asset_" with it, and hides the rest.</summary>
		public void GiveEquippedItems()
		{
			GameData data = DataManager.Instance.Gamedata;
			foreach (PlayerCustomizableItem catalogueItem in PlayerCustomizableItemsHolder.Instance.playerCustomizableItemList)
			{
				PlayerItem part = playerBodyParts[catalogueItem.itemId];
				int index = data.UnlockedPlayerItems.IndexOf(new PlayerItemData { itemId = catalogueItem.itemId });
				bool worn = index != -1 && data.UnlockedPlayerItems[index].isEquipped;
				part.item.gameObject.SetActive(worn);
				if (!worn)
					continue;
				part.item.sharedMaterial = PlayerTextureManager.Instance.LoadMaterialAtPath(part.texturePrefix + data.EquippedTexture);
				if (catalogueItem.category == ItemCategory.body)
					part.item.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().sharedMaterial =
						PlayerTextureManager.Instance.LoadMaterialAtPath("asset_" + data.EquippedTexture);
			}
		}
	}
}
