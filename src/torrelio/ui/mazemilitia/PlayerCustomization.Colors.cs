using UnityEngine;

namespace torrelio.ui.mazemilitia
{
	public partial class PlayerCustomization
	{
		public Color selectedItemColor = Color.green;      // Colour of the selected category's button.
	}
}
