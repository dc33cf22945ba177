using System;

namespace torrelio.ui.mazemilitia
{
	/// <summary>
	/// One owned customisation item. Two entries are equal when their item ids are.
	/// </summary>
	[Serializable]
	public class PlayerItemData : IEquatable<PlayerItemData>
	{
		public byte itemId;
		public bool isEquipped;

		public bool Equals(PlayerItemData other)
		{
			return other != null && other.itemId == itemId;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as PlayerItemData);
		}

		public override int GetHashCode()
		{
			return itemId;
		}
	}
}
