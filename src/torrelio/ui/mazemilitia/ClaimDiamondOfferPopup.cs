/*
 * Offers a free diamond for watching a rewarded video ad. If the ad plays, or the user goes
 * through the video-not-available popup, the same handler opens the diamond reward popup. That
 * popup's callback adds DataManager.watchVideoDiamond, saves, and closes both panels. Closing the
 * claim panel returns to the opportunity panel, while leaving hides both.
 */
using Ixnenor.MazeMilitia.Gameplaycode;
using UnityEngine;

namespace torrelio.ui.mazemilitia
{
    public class ClaimDiamondOfferPopup : MonoBehaviour
    {
        public GameObject opportunityPopup;
        public GameObject claimDiamondPopup;

        public void OpenClaimPopup()
        {
            claimDiamondPopup.SetActive(true);
        }

        public void WatchVideoGetFreeDiamond()
        {
            HeyzapAdManager.Instance.ViewRewardBasedVideo(WatchVideoClaim, () =>
            {
                MainMenuManager.Instance.videoNotAvailablePopup.OpenVideoNotAvailablePopup(WatchVideoClaim);
            }, true, "freeDiamond");
        }

        void WatchVideoClaim()
        {
            MainMenuManager.Instance.watchVideoRewardsPopup.OpenDiamondRewardPopup(() =>
            {
                DataManager.Instance.Gamedata.Diamond += DataManager.Instance.watchVideoDiamond;
                DataManager.Instance.OnSaveGameDataEvent();
                // Both panels close inside the reward callback, after the diamonds are added and
                // saved.
                OnLeaveButtonClicked();
            }, 1);
        }

        public void OnCloseButtonClicked()
        {
            claimDiamondPopup.SetActive(false);
            opportunityPopup.SetActive(true);
        }

        public void OnLeaveButtonClicked()
        {
            claimDiamondPopup.SetActive(false);
            opportunityPopup.SetActive(false);
        }
    }
}
