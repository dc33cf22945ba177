/*
 * Offers a doubled end-of-match reward that the player skipped. On enable it copies the match
 * totals of XP, gold and cash from the scoreboard panel, sets the XP slider to the current level
 * progress and shows the opportunity panel. Claiming plays an ad chosen by network state. On
 * success the doubled totals are displayed, XP boosters are applied to the stored XP total, and
 * the amounts are credited to the saved game data: doubled, then halved in hardcore mode. The
 * after-claim panel is then shown. Disabling clears the totals and hides both panels.
 */
using I2.Loc;
using Ixnenor.MazeMilitia.Gameplaycode;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace torrelio.ui.mazemilitia
{
    public partial class DidNotClaimBonusPopup : MonoBehaviour
    {
        public GameObject opportunityPopup;
        public GameObject afterClaimBonusPopup;

        public Slider xpSlider;
        public Text rewardXpText;
        public Text rewardGoldText;
        public Text rewardCashText;
        public Text expTextStatus;
        public Text expRatioText;
        /// <summary>
        /// Match totals are copied in OnEnable, and totalXP is later scaled by boosters before it
        /// is credited.
        /// </summary>
        float totalXP;
        int totalGold;
        int totalCash;


        void OnEnable()
        {
            totalGold = MainMenuManager.Instance.scoreboardPanel.totalGold;
            totalCash = MainMenuManager.Instance.scoreboardPanel.totalCash;
            totalXP = MainMenuManager.Instance.scoreboardPanel.totalXP;
            // Gamedata.Level must be a valid index into requiredXpForLevelUp, and the slider's max
            // is the XP needed at that level.
            xpSlider.maxValue = DataManager.Instance.requiredXpForLevelUp[DataManager.Instance.Gamedata.Level];
            xpSlider.value = DataManager.Instance.Gamedata.Experience;
            afterClaimBonusPopup.SetActive(false);
            opportunityPopup.SetActive(true);
        }

        void OnDisable()
        {
            // Totals are cleared here and reloaded from the scoreboard panel on the next enable.
            totalGold = 0;
            totalCash = 0;
            totalXP = 0;
            afterClaimBonusPopup.SetActive(false);
            opportunityPopup.SetActive(false);
        }

        public void OnClaim2xButtonClicked()
        {
            OnX2ClaimButtonClicked();
        }

        public void OnLeaveButtonClick()
        {
            opportunityPopup.SetActive(false);
            gameObject.SetActive(false);
            // The in-game UI is notified only after this popup and its opportunity panel are
            // hidden.
            MainMenuManager.Instance.inGamePlayui.OnDisconnectFromDidNotClaim();
        }

        public void OnCloseButtonClick()
        {
            afterClaimBonusPopup.SetActive(false);
            gameObject.SetActive(false);
        }

        void OnX2ClaimButtonClicked()
        {
            // In a Photon room a rewarded video is used with no failure callback, and under an
            // active UNet server an interstitial ad is used instead. Otherwise a rewarded video is
            // tried, and if it is unavailable the video-not-available popup can still grant the
            // bonus.
            if (PhotonNetwork.connected && PhotonNetwork.inRoom)
            {
                HeyzapAdManager.Instance.ViewRewardBasedVideo(() =>
                {
                    On2xBonusProcess();
                }, null, false, "2xBonus_Score");
            }
            else  if (NetworkServer.active)
            {
                HeyzapAdManager.Instance.ViewInterstitialAd(() =>
                {
                    On2xBonusProcess();
                }, null, false, "2xBonus_Score");
            }
            else
            {
                HeyzapAdManager.Instance.ViewRewardBasedVideo(() =>
                {
                    On2xBonusProcess();
                }, () =>
                {
                    MainMenuManager.Instance.videoNotAvailablePopup.OpenVideoNotAvailablePopup(() =>
                    {
                        On2xBonusProcess();
                    });
                }, false, "2xBonus_Score");
            }
        }

        void On2xBonusProcess()
        {
            // Clearing this flag and hiding the scoreboard's 2x button mark the bonus as claimed.
            MainMenuManager.Instance.scoreboardPanel.didNotClaimBonus = false;
            // After2xBonus must run before AfterClaimButtonClicked, because it applies the
            // boosters to totalXP, which the credit step then doubles.
            After2xBonus();
            AfterClaimButtonClicked();
            MainMenuManager.Instance.scoreboardPanel.twoXClaimButton.gameObject.SetActive(false);
            afterClaimBonusPopup.SetActive(true);
        }

        void After2xBonus()
        {
            // The displayed values are twice the totals before any booster, e.g. totalXP 100 shows
            // 200.
            rewardXpText.text = (totalXP * 2).ToString();
            rewardGoldText.text = (totalGold * 2).ToString();
            rewardCashText.text = (totalCash * 2).ToString();
            expRatioText.text = xpSlider.value + "/" + xpSlider.maxValue;

            expTextStatus.text = "XP Booster " + LocalizationManager.GetTranslation("Disabled");
            expTextStatus.color = disableXpStatus;
            // Boosters stack and truncate through the int cast. With both flags active, 33 XP
            // becomes 49 (49.5 cut down), then 98. The status text ends up showing the last
            // booster that matched.
            if (DataManager.Instance.Gamedata.playerProfile.hasXp150BoostActivated || DataManager.Instance.Gamedata.XpBoosterPurchased)
            {
                totalXP = (int)(totalXP * 1.5f);
                expTextStatus.text = "+150% Booster";
                expTextStatus.color = enableXpStatus;
            }

            if (DataManager.Instance.Gamedata.playerProfile.hasXp200BoostActivated)
            {
                totalXP = (int)(totalXP * 2);
                expTextStatus.text = "+200% Booster";
                expTextStatus.color = enableXpStatus;
            }
        }

        void AfterClaimButtonClicked()
        {
            // Each amount is doubled, and hardcore mode multiplies by 0.5, so hardcore credits the
            // undoubled total. For example, 150 boosted XP gives 300 normally and 150 in hardcore.
            DataManager.Instance.Gamedata.Experience += (int) (totalXP * 2 * (GameModeManager.Instance.gameMode == GameMode.HardcoreMode ? 0.5f : 1f)); 
            DataManager.Instance.Gamedata.Cash += (int) (totalCash * 2 * (GameModeManager.Instance.gameMode == GameMode.HardcoreMode ? 0.5f : 1f)); 
            DataManager.Instance.Gamedata.Gold += (int) (totalGold * 2 * (GameModeManager.Instance.gameMode == GameMode.HardcoreMode ? 0.5f : 1f)); 
            // The level check runs after the XP is added, so it sees the new value.
            MainMenuManager.Instance.scoreboardPanel.CheckLevelUpgrader();
            DataManager.Instance.SaveGameData(true);
        }
    }
}
