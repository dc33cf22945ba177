/*
 * Shown when the player lacks cash. Each pack button forwards to the matching purchase method on
 * IAPurchaser, and the free option plays a rewarded video ad. Whether the ad plays or the
 * video-not-available popup is used instead, the same handler opens the cash reward popup. That
 * popup's callback adds the configured watch-video cash and saves.
 */
using Ixnenor.MazeMilitia.Gameplaycode;
using UnityEngine;

namespace torrelio.ui.mazemilitia
{
    public class NotEnoughCashPopup : MonoBehaviour
    {
        public void Get100000Cash()
        {
            IAPurchaser.Instance.Get100000Cash();
        }

        public void WatchVideoToGetFreeCash()
        {
            HeyzapAdManager.Instance.ViewRewardBasedVideo(GetCashOnWatchVideo, () =>
            {
                MainMenuManager.Instance.videoNotAvailablePopup.OpenVideoNotAvailablePopup(GetCashOnWatchVideo);
            }, true, "freeCash");
        }

        void GetCashOnWatchVideo()
        {
            // The amount added comes from DataManager.watchVideoCash, not from the 250 argument
            // given to the reward popup.
            MainMenuManager.Instance.watchVideoRewardsPopup.OpenCashRewardPopup(() =>
            {
                DataManager.Instance.Gamedata.Cash += DataManager.Instance.watchVideoCash;
                DataManager.Instance.SaveGameData(false);
            }, 250);
        }
        public void Get250000Cash()
        {
            IAPurchaser.Instance.Get250000Cash();
        }

        public void Get455000Cash()
        {
            IAPurchaser.Instance.Get455000Cash();
        }

        public void Get652500Cash()
        {
            IAPurchaser.Instance.Get652500Cash();
        }

        public void Get900000Cash()
        {
            IAPurchaser.Instance.Get900000Cash();
        }

        public void Get1085000Cash()
        {
            IAPurchaser.Instance.Get1085000Cash();
        }

        public void Get1485000Cash()
        {
            IAPurchaser.Instance.Get1485000Cash();
        }

        public void Get2070000Cash()
        {
            IAPurchaser.Instance.Get2070000Cash();
        }

        public void OpenNotEnoughCashPopup()
        {
            gameObject.SetActive(true);
        }

        public void OnCloseButtonClicked()
        {
            gameObject.SetActive(false);
        }
    }
}
