using UnityEngine;
using UnityEngine.UI;

namespace torrelio.ui.mazemilitia
{
	/// <summary>
	/// A row of the customisation lists, for an item or a texture by its id: marked when it is selected, locked
	/// until the player owns it, and marked again while the player wears it.
	/// </summary>
	public class ItemManager : MonoBehaviour
	{
		public int itemID;
		public Image selectedItem;
		public GameObject lockedMark;
		public GameObject equippedMark;

		public void CheckItemConditions()
		{
			GameData data = DataManager.Instance.Gamedata;
			int index = data.UnlockedPlayerItems.IndexOf(new PlayerItemData { itemId = (byte)itemID });
			SetMarks(index != -1, index != -1 && data.UnlockedPlayerItems[index].isEquipped);
		}

		public void CheckTextureConditions()
		{
			GameData data = DataManager.Instance.Gamedata;
			SetMarks(data.UnlockedTextures.Contains((byte)itemID), data.EquippedTexture == itemID);
		}

		private void SetMarks(bool owned, bool equipped)
		{
			lockedMark.SetActive(!owned);
			equippedMark.SetActive(equipped);
		}
	}
}
