/*
 * Shown when the player lacks diamonds: one or two diamonds can be bought with cash, or one earned
 * by watching a rewarded video. Cash purchases check and deduct the configured price at once, then
 * open the diamond reward popup, whose callback adds the diamonds and saves. If cash is short, the
 * not-enough-cash popup opens instead. The video path, including the video-not-available fallback,
 * credits DataManager.watchVideoDiamond.
 */
using Ixnenor.MazeMilitia.Gameplaycode;
using UnityEngine;

namespace torrelio.ui.mazemilitia
{
    public class NotEnoughDiamondPopup : MonoBehaviour
    {
        public void Get1Diamond()
        {
            // A balance exactly equal to the price is enough, e.g. cash 500 against a price of 500
            // leaves 0.
            if (DataManager.Instance.Gamedata.Cash >= DataManager.Instance.oneDiamondPrice)
            {
                // Cash is deducted here, before the reward popup opens, while the diamonds are
                // added only when that popup runs its callback.
                DataManager.Instance.Gamedata.Cash -= DataManager.Instance.oneDiamondPrice;
                MainMenuManager.Instance.watchVideoRewardsPopup.OpenDiamondRewardPopup(() =>
                {
                    DataManager.Instance.Gamedata.Diamond += 1;
                    DataManager.Instance.OnSaveGameDataEvent();
                }, 1, true);
            }
            else
            {
                MainMenuManager.Instance.notEnoughCashPopup.OpenNotEnoughCashPopup();
            }
        }

        public void WatchVideoGetFreeDiamond()
        {
            HeyzapAdManager.Instance.ViewRewardBasedVideo(WatchVideoGetDiamond, () =>
            {
                MainMenuManager.Instance.videoNotAvailablePopup.OpenVideoNotAvailablePopup(WatchVideoGetDiamond);
            }, true, "freeDiamond");
        }

        void WatchVideoGetDiamond()
        {
            MainMenuManager.Instance.watchVideoRewardsPopup.OpenDiamondRewardPopup(() =>
            {
                DataManager.Instance.Gamedata.Diamond += DataManager.Instance.watchVideoDiamond;
                DataManager.Instance.OnSaveGameDataEvent();
            }, 1);
        }
        public void Get2Diamond()
        {
            // Same flow as Get1Diamond, with twoDiamondPrice and 2 diamonds.
            if (DataManager.Instance.Gamedata.Cash >= DataManager.Instance.twoDiamondPrice)
            {
                DataManager.Instance.Gamedata.Cash -= DataManager.Instance.twoDiamondPrice;
                MainMenuManager.Instance.watchVideoRewardsPopup.OpenDiamondRewardPopup(() =>
                {
                    DataManager.Instance.Gamedata.Diamond += 2;
                    DataManager.Instance.OnSaveGameDataEvent();
                }, 2, true);
            }
            else
            {
                MainMenuManager.Instance.notEnoughCashPopup.OpenNotEnoughCashPopup();
            }
        }

        public void OpenNotEnoughDiamondPopup()
        {
            gameObject.SetActive(true);
        }

        public void OnCloseButtonClicked()
        {
            gameObject.SetActive(false);
        }
    }
}
