using UnityEngine;
using UnityEngine.UI;

namespace torrelio.ui.mazemilitia
{
	/// <summary>
	/// The bar at the top of the main menu with the player's balances, shown again whenever the
	/// save data changes.
	/// </summary>
	public class MainMenuHeading : MonoBehaviour
	{
		public Text cashText;
		public Text goldText;
		public Text diamondText;
		public Text levelText;
		public GameObject settingsPanel;
		public GameObject inviteButton;

		void Awake()
		{
			DataManager.Instance.Gamedata.RegisterDataValueChangedEvent(OnDataValueChanged);
		}

		void OnDestroy()
		{
			DataManager.Instance.Gamedata.DeRegisterDataValueChangedEvent(OnDataValueChanged);
		}

		/// <summary>Shows the balances as they are now.</summary>
		public void OnEnable()
		{
			GameData data = DataManager.Instance.Gamedata;
			cashText.text = data.Cash.ToString();
			goldText.text = data.Gold.ToString();
			diamondText.text = data.Diamond.ToString();
			levelText.text = data.Level.ToString();
		}

		/// <summary>The customisation screen keeps the heading up, so the diamonds that buy its items stay in view.</summary>
		public void OnPlayerCustomizationTimeButtons()
		{
			gameObject.SetActive(true);
		}

		/// <summary>Friends are invited through Facebook, so the invite button shows only when signed in.</summary>
		public void InviteButtonCheck()
		{
			inviteButton.SetActive(Facebook.Unity.FB.IsLoggedIn);
		}

		private void OnDataValueChanged(string key, object value)
		{
			OnEnable();
		}
	}
}
