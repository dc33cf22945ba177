/*
 * Grants and shows a reward of any mix of cash, gold and diamonds. Each amount other than -1 is
 * added to the game data, and its icon is loaded and shown. The popup then opens, the data is
 * saved and the main menu heading is refreshed. Icons are unloaded when the popup is disabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace torrelio.ui.mazemilitia
{
    public class RewardFromServerPopup : MonoBehaviour
    {
        public Text titleText;
        public Text subTitleText;
        public Image[] images;
        public Action rewardMethod;

        void OnDisable()
        {
            MainMenuManager.Instance.UnloadResourceImages(images);
        }

        /// <summary>
        /// -1 means the currency is absent, and images must hold at least three entries, used in
        /// the order cash, gold, diamond.
        /// </summary>
        public void OpenRewardFromServerPopup(string title,string subTitle, int cash = -1, int gold = -1, int diamond = -1)
        {
            // All icons are hidden first, so ones from an earlier reward do not stay visible.
            for (int i = 0; i < images.Length; i++)
            {
                 images[i].gameObject.SetActive(false);
            }
            titleText.text = title;
            subTitleText.text = subTitle;
            if (cash != -1)
            {
                DataManager.Instance.Gamedata.Cash += cash;
                MainMenuManager.Instance.LoadSprite(images[0], "Popup/MaxCash");
                images[0].gameObject.SetActive(true);
            }
            if (gold != -1)
            {
                DataManager.Instance.Gamedata.Gold += gold;
                MainMenuManager.Instance.LoadSprite(images[1], "Popup/Gold");
                images[1].gameObject.SetActive(true);
            }
            if (diamond != -1)
            {
                DataManager.Instance.Gamedata.Diamond += diamond;
                MainMenuManager.Instance.LoadSprite(images[2], "Popup/Diamond");
                images[2].gameObject.SetActive(true);
            }
            gameObject.SetActive(true);
            DataManager.Instance.SaveGameData(false);
            MainMenuManager.Instance.mainMenuHeading.OnEnable();
        }

        public void OnCollectButtonClicked()
        {
            gameObject.SetActive(false);
        }
    }
}
