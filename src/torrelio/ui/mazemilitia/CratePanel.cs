using UnityEngine;
using UnityEngine.UI;

namespace torrelio.ui.mazemilitia
{
	/// <summary>
	/// The crates. Crate 1 is the free crate of the player's profile, crate 2 is opened by a
	/// rewarded video; a crate holds one of the video rewards (cash, gold or diamonds) at random.
	/// </summary>
	public class CratePanel : MonoBehaviour
	{
		/// <summary>The crate buttons; the one at 1 carries the CrateTimer lock.</summary>
		public Button[] CrateButtons;

		public void OnPressedClaimButton(int crate)
		{
			if (crate == 2)
			{
				HeyzapAdManager.Instance.ViewRewardBasedVideo(OpenCrate,
					() => MainMenuManager.Instance.videoNotAvailablePopup.OpenVideoNotAvailablePopup(OpenCrate), true, "AdCrate");
				return;
			}
			DataManager.Instance.Gamedata.playerProfile.haveFreeCrate = false;
			OpenCrate();
		}

		private void OpenCrate()
		{
			DataManager data = DataManager.Instance;
			WatchVideoRewardsPopup popup = MainMenuManager.Instance.watchVideoRewardsPopup;
			switch (Random.Range(0, 3))
			{
				case 0:
					popup.OpenCashRewardPopup(() => data.Gamedata.Cash += data.watchVideoCash, data.watchVideoCash, true);
					break;
				case 1:
					popup.OpenGoldRewardPopup(() => data.Gamedata.Gold += data.watchVideoGold, data.watchVideoGold, true);
					break;
				default:
					popup.OpenDiamondRewardPopup(() => data.Gamedata.Diamond += data.watchVideoDiamond, data.watchVideoDiamond, true);
					break;
			}
			data.SaveGameData();
		}
	}
}
