/*
 * Shows a translated reward line and image with a flash, and runs a caller-given callback when its
 * button is pressed before hiding.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


namespace torrelio.ui.mazemilitia
{
    public class RewardPopup : MonoBehaviour
    {
        public Text rewardText;
        public Text buttonText;
        public Image rewardImage;

        public Action afterCollectMethod;

        public FlashAnimation flashAnimation;

        void OnDisable()
        {
            // Disabling frees the loaded image and drops the callback, so a popup hidden without
            // pressing the button never runs it.
            MainMenuManager.Instance.UnloadResourceImage(rewardImage);
            afterCollectMethod = null;
        }
        
        public void OpenDailyBonusPopup(string reward,string rewardImagePath ,Action getReward,string okName = "CLOSE")
        {
            flashAnimation.StartAnimation();
            rewardText.text = global::I2.Loc.LocalizationManager.GetTranslation(reward, true,0,true,false, null, null);
            MainMenuManager.Instance.LoadSprite(rewardImage,rewardImagePath);
            this.afterCollectMethod = getReward;
            gameObject.SetActive(true);
            // The button label is also a translation key, CLOSE by default.
            buttonText.text = global::I2.Loc.LocalizationManager.GetTranslation(okName, true, 0, true, false, null, null);

        }

        public void OnCloseButtonClicked()
        {
            if (this.afterCollectMethod != null)
            {
                this.afterCollectMethod();                
            }
            
            gameObject.SetActive(false);
        }
    }
}
