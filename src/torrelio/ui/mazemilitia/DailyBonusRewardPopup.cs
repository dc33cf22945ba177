/*
 * Shows a reward popup with a localized reward label, a sprite loaded from a resource path and a
 * localized button label. When the button is pressed it runs a stored callback and then hides
 * itself. On disable the sprite is unloaded and the callback cleared, so a stale callback is not
 * left behind between openings.
 */
using System;
using I2.Loc;
using Ixnenor.MazeMilitia.Gameplaycode;
using UnityEngine;
using UnityEngine.UI;

namespace torrelio.ui.mazemilitia
{
    public class DailyBonusRewardPopup : MonoBehaviour
    {
        public Text rewardText;
        public Text buttonText;
        public Image rewardImage;
        public Action afterCollectMethod;
        public FlashAnimation flashAnimation;

        void OnDisable()
        {
            MainMenuManager.Instance.UnloadResourceImage(rewardImage);
            afterCollectMethod = null;
        }

        public void OpenDailyBonusPopup(string reward, string rewardImagePath, Action getReward, string okName = "Collect")
        {
            flashAnimation.StartAnimation();
            rewardText.text = LocalizationManager.GetTranslation(reward);
            MainMenuManager.Instance.LoadSprite(rewardImage, rewardImagePath);
            afterCollectMethod = getReward;
            gameObject.SetActive(true);
            buttonText.text = LocalizationManager.GetTranslation(okName);
        }

        /// <summary>
        /// A null callback is allowed, and the popup then just closes.
        /// </summary>
        public void OnCollectButtonClicked()
        {
            if (afterCollectMethod != null)
            {
                afterCollectMethod();
            }
            gameObject.SetActive(false);
        }
    }
}
