/*
 * Shows the result of a gun upgrade: a circle fills first, then four stat sliders move from the
 * gun's current-level values to its next-level values, and finally an equip button appears if the
 * gun is not already equipped. SetUpgradeValueValues must run first, because it loads the upgrader
 * and both sets of values. GunUpgardedSuceesfully then activates the object, which runs OnEnable
 * and starts the circle tween. When the circle tween completes, AfterCompleteAnimation reads the
 * stored values to drive the slider tweens. OnDisable zeroes all of them and unloads the gun
 * sprite, so each showing needs a fresh SetUpgradeValueValues call.
 */
using UnityEngine;
using UnityEngine.UI;

namespace torrelio.ui.mazemilitia
{
	public class GunUpgradePopup : MonoBehaviour 
    {
        public Image gunImage;
        public Image circleImage;
        public Text gunNameText;
        public Text gunUpgradeLevelText;
        public Text gunClassText;
        public Slider powerSlider;
        public Slider clipSlider;
        public Slider firerateSlider;
        public Slider reloadSlider;
        public Button equipedButton;

        /// <summary>
        /// The crt fields hold current-level stats and the update fields hold next-level stats.
        /// Power is stored inverted, as killTimeAbsolute minus killTime.
        /// </summary>
        private float crtPower;
        private float crtFireRate;
        private float crtClip;
        private float crtReload;

        private float updatePower;
        private float updatefireRate;
        private float updateClip;
        private float updateReload;

        private string upgradedGunName;

		/// <summary>
		/// completeAnimationTime sets how long the circle fill takes. completeSliderTime is shared
		/// by all four slider tweens, so they finish together.
		/// </summary>
		public float completeAnimationTime = 1.0f;
		public float completeSliderTime = 1.0f;

        /// <summary>
        /// Set in SetUpgradeValueValues and read again in AfterCompleteAnimation, after the circle
        /// tween ends.
        /// </summary>
        GunWeaponUpgrader weaponUpgrader;

        private void Start()
        {
            // The clip slider's maximum is not set here; SetUpgradeValueValues sets it for each
            // gun.
            powerSlider.maxValue = DataManager.Instance.killTimeAbsolute;
            firerateSlider.maxValue = DataManager.Instance.fireRateAbsolute;
            reloadSlider.maxValue = DataManager.Instance.reloadSpeedAbsolute;
        }

        private void OnEnable()
        {
            circleImage.gameObject.SetActive(true);
            equipedButton.gameObject.SetActive(false);
            circleImage.fillAmount = 0;
            CircleImageFill();
        } 

		private void OnDisable()
		{
            circleImage.fillAmount = 0;
            crtPower = 0;
            crtFireRate = 0;
            crtClip = 0;
            crtReload = 0;
            updatePower = 0;
            updatefireRate = 0;
            updateClip = 0;
            updateReload = 0;
            // Releases the sprite that GunUpgardedSuceesfully loaded into gunImage.
            MainMenuManager.Instance.UnloadResourceImage(gunImage);
        }

        public void SetUpgradeValueValues(string gunName)
        {
            gunNameText.text = DataManager.Instance.spacevalaNam[gunName];
            weaponUpgrader = MainMenuManager.Instance.weaponUpgraderDictionary[gunName];
            weaponUpgrader.LoadData();

            // Power is inverted so that a shorter kill time gives a longer bar. With
            // killTimeAbsolute 10 and killTime 4, the slider shows 6.
            crtPower = DataManager.Instance.killTimeAbsolute - weaponUpgrader.GetCurrentLevelUpgradeParameters().killTime;
            crtFireRate = weaponUpgrader.GetCurrentLevelUpgradeParameters().fireRate;
            crtClip = weaponUpgrader.GetCurrentLevelUpgradeParameters().clipsize;
            crtReload = weaponUpgrader.GetCurrentLevelUpgradeParameters().reloadSpeed;

            // At the last level the next parameters are the last entry, which is also the current
            // one, so the sliders do not move.
            updatePower = DataManager.Instance.killTimeAbsolute - weaponUpgrader.GetNextUpgradeParameters().killTime; ;
            updatefireRate = weaponUpgrader.GetNextUpgradeParameters().fireRate;
            updateClip = weaponUpgrader.GetNextUpgradeParameters().clipsize;
            updateReload = weaponUpgrader.GetNextUpgradeParameters().reloadSpeed;

            // The clip maximum comes from the gun's last upgrade level, looked up through
            // gunSelectScript's upgrader dictionary.
            clipSlider.maxValue = MainMenuManager.Instance.gunSelectScript.gunWeaponUpgraders[gunName].GetlastLevelUpgradeParameters().clipsize;

            powerSlider.value = crtPower;
            firerateSlider.value = crtFireRate;
            clipSlider.value = crtClip;
            reloadSlider.value = crtReload;


            gunClassText.text = string.Empty + MainMenuManager.Instance.gunSelectScript.gunClassInfo[MainMenuManager.Instance.gunSelectScript.GunClassInforationSet(gunName)];
            // Shows the level as one-based: upgradeLevel 0 with 3 upgrades reads "1/3", and -1
            // reads "0/3".
            gunUpgradeLevelText.text = string.Empty + (weaponUpgrader.upgradeLevel + 1) + "/" + weaponUpgrader.weaponUpgardes.Count;
        }

        public void GunUpgardedSuceesfully(string gunName)
        {
            // Activating the object runs OnEnable, which starts the animation.
            gameObject.SetActive(true);
            MainMenuManager.Instance.LoadSprite(gunImage, "GunImage/" + gunName);
            upgradedGunName = gunName;
			MainMenuManager.Instance.PanelScaleOne(transform.GetChild(0).gameObject);
        }

        void CircleImageFill()
        {
            LeanTween.value(circleImage.gameObject, 0f, 1f, completeAnimationTime).setOnUpdate(FillCircleImage).setOnComplete(() =>
            {
                AfterCompleteAnimation();
            });
        }

        void FillCircleImage(float val)
        {
            circleImage.fillAmount = val;
        }

        private void AfterCompleteAnimation()
        {
            // Only the power tween has a completion callback. Because all four tweens share the
            // same duration and linear ease, ChangePopup runs when the whole set ends.
            LeanTween.value(powerSlider.gameObject, crtPower, updatePower, completeSliderTime).setOnUpdate(UpdatePowerSlider).setEase(LeanTweenType.linear).setOnComplete(ChangePopup);
            LeanTween.value(firerateSlider.gameObject, crtFireRate, updatefireRate, completeSliderTime).setOnUpdate(UpdateFireRateSlider).setEase(LeanTweenType.linear);
            LeanTween.value(clipSlider.gameObject, crtClip, updateClip, completeSliderTime).setOnUpdate(UpdateClipSlider).setEase(LeanTweenType.linear);
            LeanTween.value(reloadSlider.gameObject, crtReload, updateReload, completeSliderTime).setOnUpdate(UpdateReloadSlider).setEase(LeanTweenType.linear);
            // Refreshes the level text from the upgrader's current level.
            gunUpgradeLevelText.text = string.Empty + (weaponUpgrader.upgradeLevel + 1) + "/" + weaponUpgrader.weaponUpgardes.Count;
        }

        void UpdatePowerSlider(float val)
        {
            powerSlider.value = val;
        }

        void UpdateFireRateSlider(float val)
        {
            firerateSlider.value = val;
        }

        void UpdateClipSlider(float val)
        {
            clipSlider.value = val;
        }

        void UpdateReloadSlider(float val)
        {
            reloadSlider.value = val;
        }

        void ChangePopup()
        {
            // The equip button is shown only when the upgraded gun is in neither the primary nor
            // the secondary slot.
            if(DataManager.Instance.Gamedata.equipedPrimaryGunName == upgradedGunName || DataManager.Instance.Gamedata.equipedSecondaryGunName == upgradedGunName)
            {
                equipedButton.gameObject.SetActive(false);
            }
            else
            {
                equipedButton.gameObject.SetActive(true);
            }
        }

        public void EquipedButtonClick()
        {
            // Hands the equip action to gunSelectScript, then hides the button and the popup.
            MainMenuManager.Instance.gunSelectScript.OnEquipButtonPressed();
            equipedButton.gameObject.SetActive(false);
            gameObject.SetActive(false);
        }

        public void OnCloseButtonClick()
        {
            // Passes gunSelectScript's own _gunName back to its ButtonHideShowManager before
            // closing.
            MainMenuManager.Instance.gunSelectScript.ButtonHideShowManager(MainMenuManager.Instance.gunSelectScript._gunName);
            gameObject.SetActive(false);
        }
	}
}
