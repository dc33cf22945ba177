using UnityEngine;
using UnityEngine.UI;

namespace torrelio.ui.mazemilitia
{
	/// <summary>
	/// The bar at the top of the main menu with the player's balances.
	/// </summary>
	public class MainMenuHeading : MonoBehaviour
	{
		public Text cashText;
		public Text goldText;
		public Text diamondText;
		public Text levelText;

		/// <summary>Shows the balances as they are now; called again after each change.</summary>
		public void OnEnable()
		{
			GameData data = DataManager.Instance.Gamedata;
			cashText.text = data.Cash.ToString();
			goldText.text = data.Gold.ToString();
			diamondText.text = data.Diamond.ToString();
			levelText.text = data.Level.ToString();
		}
	}
}
