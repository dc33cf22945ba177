/*
 * Shown when the player lacks gold. Each pack button forwards to the matching purchase method on
 * IAPurchaser, and the free option plays a rewarded video ad. Whether the ad plays or the
 * video-not-available popup is used instead, the same handler opens the gold reward popup. That
 * popup's callback adds the configured watch-video gold and saves.
 */
using Ixnenor.MazeMilitia.Gameplaycode;
using UnityEngine;

namespace torrelio.ui.mazemilitia
{
    public class NotEnoughGoldPopup : MonoBehaviour
    {
        public void Get30000Gold()
        {
            IAPurchaser.Instance.Get30000Gold();
        }

        public void WatchVideoToGetFreeGold()
        {
            HeyzapAdManager.Instance.ViewRewardBasedVideo(GetRewardWatchVideo, () =>
            {
                MainMenuManager.Instance.videoNotAvailablePopup.OpenVideoNotAvailablePopup(GetRewardWatchVideo);
            }, true, "freeGold");
        }

        void GetRewardWatchVideo()
        {
            // The amount added comes from DataManager.watchVideoGold, not from the 50 argument
            // given to the reward popup.
            MainMenuManager.Instance.watchVideoRewardsPopup.OpenGoldRewardPopup(() =>
            {
                DataManager.Instance.Gamedata.Gold += DataManager.Instance.watchVideoGold;
                DataManager.Instance.SaveGameData(false);
            }, 50);
        }
        public void Get69000Gold()
        {
            IAPurchaser.Instance.Get69000Gold();
        }

        public void Get108000Gold()
        {
            IAPurchaser.Instance.Get108000Gold();
        }

        public void Get150000Gold()
        {
            IAPurchaser.Instance.Get150000Gold();
        }

        public void Get195000Gold()
        {
            IAPurchaser.Instance.Get195000Gold();
        }

        public void Get252000Gold()
        {
            IAPurchaser.Instance.Get252000Gold();
        }

        public void Get348000Gold()
        {
            IAPurchaser.Instance.Get348000Gold();
        }

        public void Get465000Gold()
        {
            IAPurchaser.Instance.Get465000Gold();
        }

        public void OpenNotEnoughGoldPopup()
        {
            gameObject.SetActive(true);
        }

        public void OnCloseButtonClicked()
        {
            gameObject.SetActive(false);
        }
    }
}
