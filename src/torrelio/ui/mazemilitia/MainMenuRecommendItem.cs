/*
 * Picks a gun to recommend from per-level weapon data, and opens the gun select screen on a gun
 * when a news feed item is clicked. SetRecommendedItem filters one level's guns against the saved
 * game data and, with repeat, recurses upward level by level. onNewsFeedItemClicked swaps the
 * menus and later calls RecommendItems, which switches the gun select screen to the primary or
 * secondary tab and selects the gun. NewsFeedPanel reaches this component through Instance.
 */
namespace torrelio.ui.mazemilitia
{
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using Ixnenor.MazeMilitia.Gameplaycode;

    public class MainMenuRecommendItem : MonoBehaviour
    {
        public static MainMenuRecommendItem Instance;
        private WeaponCategory weaponCategory;
        /// <summary>
        /// Working candidate list, overwritten on every SetRecommendedItem call, including each
        /// recursive one.
        /// </summary>
        private List<string> currentLevelGun = new List<string>();

        void Awake()
        {
            // The first instance to run Awake sets Instance; later instances leave it unchanged.
            if(Instance == null)
            {
                Instance = this;
            }
        }
        /// <summary>
        /// Recommends the first gun at gunLevel that is not already unlocked, not in specialGunName,
        /// not equipped in either slot and not melee or explosive. Returns an empty string when it
        /// finds none. With repeat set, it moves up one level at a time until
        /// maxLevelNoForBuyAllGun. When the search ends with nothing, disableObject (if given) is
        /// hidden.
        /// </summary>
        public string SetRecommendedItem(int gunLevel, GameObject disableObject = null, bool repeat = false)
        {
            string gunName = string.Empty;
            this.currentLevelGun = WeaponUpgradeDataHolder.Instance.GetWeaponsAtLevel(gunLevel);
            if (this.currentLevelGun.Count > 0)
            {
                // Except also drops duplicate names, so each remaining gun appears once and the
                // Remove below takes out exactly the entry at i.
                this.currentLevelGun = this.currentLevelGun.Except(DataManager.Instance.Gamedata.Unlockgun.customList).ToList();
                this.currentLevelGun = this.currentLevelGun.Except(DataManager.Instance.specialGunName).ToList();
                for (int i = 0; i < this.currentLevelGun.Count; i++)
                {
                    weaponCategory = WeaponUpgradeDataHolder.Instance.GetCategoryOfWeapon(this.currentLevelGun[i]);
                    if (DataManager.Instance.Gamedata.equipedPrimaryGunName == this.currentLevelGun[i] || DataManager.Instance.Gamedata.equipedSecondaryGunName == this.currentLevelGun[i]
                        || weaponCategory == WeaponCategory.Melee || weaponCategory == WeaponCategory.Explosive)
                    {
                        this.currentLevelGun.Remove(this.currentLevelGun[i]);
                        // Stepping back re-checks index i, which now holds the next gun after the
                        // removal; without this, that gun would be skipped.
                        i--;
                    }
                }
            }
            // Only the first surviving gun, in the order the level data returned them, is ever
            // recommended.
            if (this.currentLevelGun.Count > 0)
            {
                weaponCategory = WeaponUpgradeDataHolder.Instance.GetWeaponUpgradeDataOf(this.currentLevelGun[0]).weaponCategory;
                // Melee and explosive weapons are never recommended; the loop above has already
                // dropped them, so another candidate at this level is not passed over.
                if (weaponCategory == WeaponCategory.Melee || weaponCategory == WeaponCategory.Explosive)
                {
                    if (repeat)
                    {
                        gunLevel++;
                        if (gunLevel > DataManager.Instance.maxLevelNoForBuyAllGun)
                        {
                            if (disableObject != null)
                            {
                                disableObject.SetActive(false);
                                return string.Empty;
                            }
                        }
                        else
                        {
                            gunName = this.SetRecommendedItem(gunLevel, disableObject, repeat);
                        }
                    }
                }
                else
                {
                    gunName = this.currentLevelGun[0];
                }
            }
            else
            {
                // Nothing is left at this level. Example with repeat and maxLevelNoForBuyAllGun 5:
                // starting at 3 with no candidates at 3, 4 or 5, the search recurses up to 6,
                // which exceeds 5, so it hides disableObject and returns empty.
                gunLevel++;
                if (repeat)
                {
                    if (gunLevel > DataManager.Instance.maxLevelNoForBuyAllGun)
                    {
                        // With disableObject null, nothing is hidden and the call falls through to
                        // return an empty gunName.
                        if (disableObject != null)
                        {
                            disableObject.SetActive(false);
                            return string.Empty;
                        }
                    }
                    else
                    {
                        // The recursive result becomes this call's result, so a name found at a
                        // higher level, or an empty string, travels back to the first caller.
                        gunName = this.SetRecommendedItem(gunLevel, disableObject, repeat);
                    }
                }
                else
                {
                    // Without repeat the incremented gunLevel is unused; the search stops at the
                    // one level asked for.
                    if (disableObject != null)
                    {
                        disableObject.SetActive(false);
                        return string.Empty;
                    }
                }
            }

            return gunName;
        }


        /// <summary>
        /// Closes the news feed, shows the gun select screen and heading, and makes back return to
        /// the main menu.
        /// </summary>
        public void onNewsFeedItemClicked(string gunName)
        {
            MainMenuManager.Instance.newsFeedUiPanel.OnDisableUI();
            MainMenuManager.Instance.OnWeaponCameraMovement();
            MainMenuManager.Instance.gunSelectScript.gameObject.SetActive(true);
            MainMenuManager.Instance.mainMenuHeading.gameObject.SetActive(true);

            MainMenuManager.Instance.SetBackButtonPressEvent(() => {
                MainMenuManager.Instance.gunSelectScript.DisableInUi();
                MainMenuManager.Instance.EnableInUi();
            });


            // Gun selection is handed to InvokeAction with 2 rather than run at once, after the
            // gun select screen above is active.
            this.InvokeAction(() =>
            {
                this.RecommendItems(gunName);
            },2);
            StartScreenUIManager.Instance.DisableLodingScreen(2);
            return;
        }

        /// <summary>
        /// The first color argument to HeaddingButtonManager marks the primary tab and the second
        /// the secondary tab. Melee, Explosive and None fall through without a selection and leave
        /// the screen unchanged.
        /// </summary>
        private void RecommendItems(string gunName)
        {
            WeaponUpgradeData weaponData = WeaponUpgradeDataHolder.Instance.GetWeaponUpgradeDataOf(gunName);

            switch (weaponData.weaponCategory)
            {
                case WeaponCategory.Primary:
                    MainMenuManager.Instance.gunSelectScript.weaponTypeKey = "PrimaryWeapon";
                    MainMenuManager.Instance.gunSelectScript.HeaddingButtonManager(MainMenuManager.Instance.gunSelectScript.selectedChatagoryColor, Color.white, Color.white);
                    MainMenuManager.Instance.gunSelectScript.GunSelectButton(gunName);
                    break;
                case WeaponCategory.Secondary:
                    MainMenuManager.Instance.gunSelectScript.weaponTypeKey = "SecondaryWeapon";
                    MainMenuManager.Instance.gunSelectScript.HeaddingButtonManager(Color.white, MainMenuManager.Instance.gunSelectScript.selectedChatagoryColor, Color.white);
                    MainMenuManager.Instance.gunSelectScript.GunSelectButton(gunName);
                    break;
                case WeaponCategory.None:
                default:
                    break;
            }
        }
    }
}
