/*
 * Drives the shop panel, which has four tabs: offer, cash, gold and diamond. Each tab has a button
 * with a highlight image and a normal image, plus its own scroll list; selecting a tab shows only
 * its own list and highlight. Rewarded-video actions and cash-for-diamond purchases open reward
 * popups. The currency is changed inside the popup callbacks and then saved.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia{
    public class InAppPurchaseUI : MonoBehaviour
    {
        //Reference Button
        public Button restoreBtn;

        //Reference Buttons in UI
        public Button offerButton;
        public Button cashButton;
        public Button goldButton;
        public Button diamondButton;

        //Reference Buttons Image High Light
        public Image offerButtonH;
        public Image cashButtonH;
        public Image goldButtonH;
        public Image diamondButtonH;

        //Reference Buttons Image Normal
        public Image offerButtonN;
        public Image cashButtonN;
        public Image goldButtonN;
        public Image diamondButtonN;

        //ScrollRect reference
        public ScrollRect offerRect;
        public ScrollRect cashRect;
        public ScrollRect goldRect;
        public ScrollRect diamondRect;
        void Start()
        {
            //Disable restoreButton
            restoreBtn.gameObject.SetActive(false);
        }

        public void EnableInUI()
        {
            // The offer tab is selected before the panel becomes active, so it always opens on
            // offers.
            OnOfferButtonClicked();
            gameObject.SetActive(true);
        }

        public void DisableInUI()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Every flag defaults to false, so naming one flag as true switches the other three tabs
        /// off. The selected button is made non-interactable, and only its highlight image is
        /// shown.
        /// </summary>
        public void SetButtonImage(bool offer = false, bool cash = false, bool gold = false, bool diamond = false)
        {
            offerButton.interactable = !offer;
            offerButtonH.gameObject.SetActive(offer);
            offerButtonN.gameObject.SetActive(!offer);

            cashButton.interactable = !cash;
            cashButtonH.gameObject.SetActive(cash);
            cashButtonN.gameObject.SetActive(!cash);

            goldButton.interactable = !gold;
            goldButtonH.gameObject.SetActive(gold);
            goldButtonN.gameObject.SetActive(!gold);

            diamondButton.interactable = !diamond;
            diamondButtonH.gameObject.SetActive(diamond);
            diamondButtonN.gameObject.SetActive(!diamond);
        }

        /// <summary>
        /// Shows only the scroll list whose flag is true.
        /// </summary>
        public void SetScrollRect(bool offer = false, bool cash = false, bool gold = false, bool diamond = false)
        {
            offerRect.gameObject.SetActive(offer);
            cashRect.gameObject.SetActive(cash);
            goldRect.gameObject.SetActive(gold);
            diamondRect.gameObject.SetActive(diamond);
        }

        public void OnOfferButtonClicked()
        {
            SetButtonImage(offer: true);
            SetScrollRect(offer: true);
        }

        public void OnCashButtonClicked()
        {
            SetButtonImage(cash: true);
            SetScrollRect(cash: true);
        }

        public void OnGoldButtonClicked()
        {
            SetButtonImage(gold: true);
            SetScrollRect(gold: true);
        }

        public void OnDiamondButtonClicked()
        {
            SetButtonImage(diamond: true);
            SetScrollRect(diamond: true);
        }
        
        public void WatchVideoToGetFreeGold()
        {
            // The first callback runs when the video grants its reward, and the second runs when
            // no video can be shown. The not-available popup is given the same reward action, so
            // the reward can still be granted from there.
            HeyzapAdManager.Instance.ViewRewardBasedVideo(() =>
            {
                GetRewardWatchVideo();
            }, () =>
            {
                MainMenuManager.Instance.videoNotAvailablePopup.OpenVideoNotAvailablePopup(() =>
                {
                    GetRewardWatchVideo();
                });
            }, placement:"freeGold");
        }

        private void GetRewardWatchVideo()
        {
            MainMenuManager.Instance.watchVideoRewardsPopup.OpenGoldRewardPopup(() =>
            {
                // Gold is credited only inside the popup callback, using
                // DataManager.watchVideoGold.
                DataManager.Instance.Gamedata.Gold += DataManager.Instance.watchVideoGold;
                DataManager.Instance.SaveGameData();
            } , 50);
        }

        public void WatchVideoGetFreeDiamond()
        {
            HeyzapAdManager.Instance.ViewRewardBasedVideo(() =>
            {
                WatchVideoGetDiamond();
            }, () =>
            {
                MainMenuManager.Instance.videoNotAvailablePopup.OpenVideoNotAvailablePopup(() =>
                {
                    WatchVideoGetDiamond();
                });
            }, placement: "freeDiamond");
        }

        private void WatchVideoGetDiamond()
        {
            MainMenuManager.Instance.watchVideoRewardsPopup.OpenDiamondRewardPopup(() =>
            {
                DataManager.Instance.Gamedata.Diamond += DataManager.Instance.watchVideoDiamond;
                // Diamond rewards save through OnSaveGameDataEvent, while gold and cash rewards
                // call SaveGameData.
                DataManager.Instance.OnSaveGameDataEvent();
            }, 1);
        }

        public void WatchVideoToGetFreeCash()
        {
            HeyzapAdManager.Instance.ViewRewardBasedVideo(() =>
            {
                GetCashOnWatchVideo();
            }, ()=> 
            {
                MainMenuManager.Instance.videoNotAvailablePopup.OpenVideoNotAvailablePopup(() =>
                {
                    GetCashOnWatchVideo();
                });
            }, placement: "freeCash");
        }

        private void GetCashOnWatchVideo()
        {
            MainMenuManager.Instance.watchVideoRewardsPopup.OpenCashRewardPopup(() =>
            {
                // Cash is credited from DataManager.watchVideoCash inside the popup callback.
                DataManager.Instance.Gamedata.Cash += DataManager.Instance.watchVideoCash;
                DataManager.Instance.SaveGameData();
            }, 250);
        }

        public void Get1Diamond()
        {
            // The price is checked and taken up front, and the diamond is added only in the popup
            // callback. With 100 cash and a price of 30, cash drops to 70 before the popup opens.
            if(DataManager.Instance.Gamedata.Cash>= DataManager.Instance.oneDiamondPrice)
            {
                DataManager.Instance.Gamedata.Cash -= DataManager.Instance.oneDiamondPrice;
                MainMenuManager.Instance.watchVideoRewardsPopup.OpenDiamondRewardPopup(() =>
                {
                    DataManager.Instance.Gamedata.Diamond += 1;
                    DataManager.Instance.OnSaveGameDataEvent();
                },1, true);
            }
            else
            {
                // With too little cash, nothing is deducted.
                MainMenuManager.Instance.notEnoughCashPopup.OpenNotEnoughCashPopup();
            }
        }

        public void Get2Diamond()
        {
            // Works the same way as Get1Diamond, using twoDiamondPrice and adding 2 diamonds.
            if (DataManager.Instance.Gamedata.Cash >= DataManager.Instance.twoDiamondPrice)
            {
                DataManager.Instance.Gamedata.Cash -= DataManager.Instance.twoDiamondPrice;
                MainMenuManager.Instance.watchVideoRewardsPopup.OpenDiamondRewardPopup(() =>
                {
                    DataManager.Instance.Gamedata.Diamond += 2;
                    DataManager.Instance.OnSaveGameDataEvent();
                },2, true);
            }
            else
            {
                MainMenuManager.Instance.notEnoughCashPopup.OpenNotEnoughCashPopup();
            }
        }
    }
}
