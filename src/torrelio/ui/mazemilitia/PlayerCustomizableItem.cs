using System;
using System.Collections.Generic;

namespace torrelio.ui.mazemilitia
{
	/// <summary>An item of the customisation catalogue: its id, the part it is worn on, its price in diamonds and its bonuses.</summary>
	[Serializable]
	public class PlayerCustomizableItem
	{
		public byte itemId;
		public ItemCategory category;
		public int price;
		public List<ItemFunctionData> functions = new List<ItemFunctionData>();
	}
}
