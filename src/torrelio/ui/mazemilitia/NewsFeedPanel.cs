/*
 * Builds the news feed: a carousel of slides plus a list of tappable items, each offered only
 * while a condition on the player's saved data holds. Enabling the panel loads the sprite atlas,
 * shows the first slide and refreshes. A refresh destroys the old items and runs
 * CheckAllConditions for condition indices 0 through 9 in order, so items appear in that order.
 * FindUnlockableItem, FindUpgradeItem and FindRentItem leave their picks in fields that item
 * listeners read later. Many listeners change game data and then refresh the list. Disabling the
 * panel releases the atlas and clears the picks.
 */
namespace torrelio.ui.mazemilitia
{
    using Facebook.Unity;
    using I2.Loc;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;
    using Ixnenor.MazeMilitia.Gameplaycode;

    public class NewsFeedPanel : MonoBehaviour
    {

        public GameObject[] slidePanel;
        public Transform content;
        public NotificationPrefab notificationPrefab;
        /// <summary>
        /// Paired with slidePanel by index: the selector image is parented under panelSlider[i]
        /// when slide i shows.
        /// </summary>
        public Image[] panelSlider;
        public Image selecterSliderImage;
        /// <summary>
        /// These caps are reset to 2 on every refresh because cases 3 and 8 lower them to the
        /// number of guns found.
        /// </summary>
        public int unlockGuns = 2;
        public int rentGuns = 2;
        private int _sliderNo;
        /// <summary>
        /// Condition index that CheckAllConditions switches on; the refresh loop sets it before
        /// each call.
        /// </summary>
        private int _notification;
        private WeaponCategory weaponCategory;
        /// <summary>
        /// Unlock candidates from FindUnlockableItem; item listeners index into it when clicked.
        /// </summary>
        private List<string> unlockGun = new List<string>();
        private GunWeaponUpgrader weaponUpgrader;
        /// <summary>
        /// Upgradable gun found by FindUpgradeItem, empty when there is none; upgrade listeners
        /// read it when clicked.
        /// </summary>
        private string upgradeGun;
        /// <summary>
        /// Rent candidates; FindRentItem appends to this list, and only OnDisable clears it.
        /// </summary>
        private List<string> rentGun = new List<string>();
        /// <summary>
        /// Loaded in OnEnable and released in OnDisable. NotificationInstantiat takes item icons
        /// from it, so items can only be built while the panel is enabled.
        /// </summary>
        private Atlas newsFeedAtlas;

        /// <summary>
        /// The atlas must be loaded before onRefreshConditions runs, because every item built there
        /// assigns its icon from it.
        /// </summary>
        private void OnEnable()
        {
            Analytics.LogScreenView("NewsFeed");
            newsFeedAtlas = AtlasManager.Instance.LoadAtlasAtPath("GUI/NewsFeed");
            _sliderNo = 0;
            this.SlideMovement(_sliderNo);
            onRefreshConditions();
        }

        private void OnDisable()
        {
            AtlasManager.Instance.RemoveAtlas("GUI/NewsFeed");
            unlockGun.Clear();
            rentGun.Clear();
            upgradeGun = string.Empty;
        }

        private void onRefreshConditions()
        {
            // Restores the caps that an earlier refresh may have lowered. Without this, a smaller
            // count would persist between refreshes and openings.
            rentGuns = 2;
            unlockGuns = 2;
            //Destroy all News item and Re instantiate
            for (int i = 0; i < content.childCount; i++)
            {
                // Unity's Destroy takes effect after the current update, so childCount does not
                // shrink inside this loop and every old item is reached; the new items built below
                // sit beside them until then.
                Destroy(content.GetChild(i).gameObject);
            }

            // Ten passes, one per case 0 to 9 of CheckAllConditions, so item order follows case
            // order.
            for (int i = 0; i < 10; i++)
            {
                _notification = i;
                CheckAllConditions();
            }
        }

        /// <summary>
        /// Shows only the slide at _number and moves the selector onto its slider image; an index
        /// outside the array hides every slide.
        /// </summary>
        private void SlideMovement(int _number)
        {
            for (int i = 0; i < this.slidePanel.Length; i++)
            {
                if (_number == i)
                {
                    slidePanel[i].SetActive(true);
                    selecterSliderImage.transform.parent = panelSlider[i].transform;
                }
                else
                {
                    slidePanel[i].SetActive(false);
                }
            }

            // Changing the parent keeps the world transform, so scale and local position are reset
            // to place the selector at the new slider image's origin.
            selecterSliderImage.transform.localScale = Vector3.one;
            selecterSliderImage.transform.localPosition = Vector3.zero;
        }

        /// <summary>
        /// Builds one item under content with the given texts, click listener and icon flags; its
        /// sprite comes from newsFeedAtlas by spriteName.
        /// </summary>
        private void NotificationInstantiat(string _heading, string _description, UnityEngine.Events.UnityAction method, string spriteName,bool watchIcon = false
            ,bool goIcon = false, bool loginIcon = false)
        {
            NotificationPrefab notificationClone = Instantiate(notificationPrefab, content, false);
            // Moving the clone to the end keeps the items in the order they are created.
            notificationClone.transform.SetAsLastSibling();
            notificationClone.headingText.text = _heading;
            notificationClone.descriptionText.text = _description;
            notificationClone.clickBtn.onClick.AddListener(method);
            notificationClone.watchIcon.gameObject.SetActive(watchIcon);
            notificationClone.goIcon.gameObject.SetActive(goIcon);
            notificationClone.loginIcon.gameObject.SetActive(loginIcon);
            newsFeedAtlas.AssignSprite(notificationClone.notificationIcon, spriteName);
        }

        /// <summary>
        /// This handler and the next five each open an external page with Application.OpenURL and
        /// log a feed click under their own key.
        /// </summary>
        public void FacebookButtonClicked()
        {
            Application.OpenURL("https://www.facebook.com/example-game/");
            Analytics.LogFeedItemClick("FacebookPage");
        }

        public void InstagramButtonCalled()
        {
            Application.OpenURL("https://www.instagram.com/example-game/");
            Analytics.LogFeedItemClick("InstagramPage");
        }

        public void ForumButtonClicked()
        {
            Application.OpenURL("https://www.gamesite.example/community/");
            Analytics.LogFeedItemClick("ForumPage");
        }

        public void GameWebsiteButtonClicked()
        {
            Application.OpenURL("https://www.gamesite.example");
            Analytics.LogFeedItemClick("GameWebsite");
        }

        public void YoutubeChannelButtonClicked()
        {
            Application.OpenURL("https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID");
            Analytics.LogFeedItemClick("YoutubeChannel");
        }

        public void SupportButtonClicked()
        {
            Application.OpenURL("https://www.gamesite.example/support/");
            Analytics.LogFeedItemClick("SupportPage");
        }

        public void OnEnableUI()
        {
            this.gameObject.SetActive(true);
        }

        public void OnDisableUI()
        {
            // Deactivating the object runs OnDisable, which releases the atlas and clears the
            // cached picks; the items destroyed below are removed only after the current update.
            this.gameObject.SetActive(false);
            //Destroy all News item 
            for (int i = 0; i < content.childCount; i++)
            {
                Destroy(content.GetChild(i).gameObject);
            }
        }
        /// <summary>
        /// Wraps around: with three slides, next from slide 2 goes to slide 0.
        /// </summary>
        public void NextSlide()
        {
            if (_sliderNo < slidePanel.Length - 1)
            {
                _sliderNo++;
                this.SlideMovement(_sliderNo);
            }
            else
            {
                _sliderNo = 0;
                this.SlideMovement(_sliderNo);
            }
        }
        /// <summary>
        /// Wraps the other way: with three slides, previous from slide 0 goes to slide 2.
        /// </summary>
        public void PreviousSlide()
        {
            if (_sliderNo > 0)
            {
                _sliderNo--;
                this.SlideMovement(_sliderNo);
            }
            else
            {
                _sliderNo = slidePanel.Length - 1;
                this.SlideMovement(_sliderNo);
            }
        }
        
        /// <summary>
        /// The panel is hidden and the main menu restored inside the last callback handed to
        /// ScreenFader, not right away.
        /// </summary>
        public void BackButton()
        {
            ScreenFader.Instance.StartFadeInOut(0.1f, 0.5f, null, () => {
                this.OnDisableUI();
                MainMenuManager.Instance.EnableInUi();
                MainMenuManager.Instance.mainMenuHeading.gameObject.SetActive(true);
            });
        }

        private void CheckAllConditions()
        {
            switch (_notification)
            {
                case 0:
                    // Offered only while the player is not logged in to Facebook; the click calls
                    // OnMultiplayerButtonPressed and closes the feed.
                    if (!FB.IsLoggedIn)
                    {
                        NotificationInstantiat(LocalizationManager.GetTranslation("Not1"), LocalizationManager.GetTranslation("Not2"), delegate
                        {
                            Analytics.LogFeedItemClick("FBConnect");
                            MainMenuManager.Instance.OnMultiplayerButtonPressed();
                            this.OnDisableUI();
                            MainMenuManager.Instance.EnableInUi();
                            MainMenuManager.Instance.mainMenuHeading.gameObject.SetActive(true);
                        }, "Facebook", false, false, true);
                    }
                    break;
                case 1:
                    // Shown only when the pro pack is neither active nor purchased; after
                    // activation, the refresh rebuilds the list so the item can drop out.
                    if (!DataManager.Instance.Gamedata.playerProfile.hasProPackActivated && !DataManager.Instance.Gamedata.playerProfile.hasPropackPurchased)
                    {
                        NotificationInstantiat(LocalizationManager.GetTranslation("Not3"), LocalizationManager.GetTranslation("Not4"), delegate
                        {
                            Analytics.LogFeedItemClick("ActivatePropack");
                            MainMenuManager.Instance.propackTimer.OnProPackActivated();
                            this.onRefreshConditions();
                        }, "ProPack", true);
                    }
                    break;
                case 2:
                    // XP booster item, shown while the boost is neither active nor purchased; its
                    // listener refreshes once directly and once more through InvokeAction.
                    if (!DataManager.Instance.Gamedata.playerProfile.hasXp150BoostActivated && !DataManager.Instance.Gamedata.XpBoosterPurchased)
                    {
                        NotificationInstantiat(LocalizationManager.GetTranslation("Not5"), LocalizationManager.GetTranslation("Not6"), delegate
                        {
                            Analytics.LogFeedItemClick("ActivateXPBooster");
                            MainMenuManager.Instance.xpandBonusTimer.onActivatedButtonClicked();
                            this.onRefreshConditions();
                            this.InvokeAction(this.onRefreshConditions, .75f);
                        }, "XP", true);
                    }
                    break;
                case 3:
                    FindUnlockableItem();
                    if (unlockGun.Count > 0)
                    {
                       
                        // Caps the number of items at the number of guns found. Example: unlockGun
                        // [A, B, C] with a cap of 2 gives items for C then B, read from the end.
                        if (unlockGun.Count < this.unlockGuns)
                        {
                            unlockGuns = unlockGun.Count;
                        }
                        for (int i = 0; i < unlockGuns; i++)
                        {
                            // A per-iteration copy, so each listener keeps its own position
                            // instead of the loop's final i.
                            int index = i;
                            NotificationInstantiat(LocalizationManager.GetTranslation("Unlock") + " " + unlockGun[unlockGun.Count - (i + 1)], LocalizationManager.GetTranslation("Not7"), delegate
                            {
                                Analytics.LogFeedItemClick("UnlockGun");
                                goToDirectGunSelect(unlockGun[unlockGun.Count - (index + 1)]);
                            },  "GunUnlock", false, true);

                        }
                    }
                    break;
                case 4:
                    // Tries the equipped primary, then the equipped secondary, then unlocked guns
                    // from the last one back. Only the first upgradable gun gets an item. An earlier
                    // refresh's gun is forgotten first, so it is checked again.
                    upgradeGun = string.Empty;
                    FindUpgradeItem(DataManager.Instance.Gamedata.equipedPrimaryGunName);
                    if (!string.IsNullOrEmpty(upgradeGun))
                    {
                        NotificationInstantiat(LocalizationManager.GetTranslation("Upgrade") + " " + upgradeGun, LocalizationManager.GetTranslation("Not8"), delegate
                        {
                            Analytics.LogFeedItemClick("UpgradeGun");
                            goToDirectGunSelect(upgradeGun);
                        }, "GunUpgrade", false, true);
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(upgradeGun))
                        {
                            FindUpgradeItem(DataManager.Instance.Gamedata.equipedSecondaryGunName);
                            if (!string.IsNullOrEmpty(upgradeGun))
                            {
                                NotificationInstantiat(LocalizationManager.GetTranslation("Upgrade") + " " + upgradeGun, LocalizationManager.GetTranslation("Not8"), delegate
                                {
                                    Analytics.LogFeedItemClick("UpgradeGun");
                                    goToDirectGunSelect(upgradeGun);
                                }, "GunUpgrade", false, true);
                            }
                        }
                        // Reached only when neither equipped gun is upgradable. The loop walks
                        // Unlockgun from the end: with 3 guns it checks positions 2, 1 and 0, and
                        // stops at the first hit.
                        if (string.IsNullOrEmpty(upgradeGun))
                        {
                            for (int i = 0; i < DataManager.Instance.Gamedata.Unlockgun.Count; i++)
                            {
                                FindUpgradeItem(DataManager.Instance.Gamedata.Unlockgun[DataManager.Instance.Gamedata.Unlockgun.Count - (i + 1)]);
                                if (!string.IsNullOrEmpty(upgradeGun))
                                {
                                    NotificationInstantiat(LocalizationManager.GetTranslation("Upgrade") + " " + upgradeGun, LocalizationManager.GetTranslation("Not8"), delegate
                                    {
                                        Analytics.LogFeedItemClick("UpgradeGun");
                                        goToDirectGunSelect(upgradeGun);
                                    }, "GunUpgrade", false, true);
                                    break;
                                }
                            }


                        }
                    }
                    break;
                case 5:
                    // Free crate offer; the listener claims crate slot 1 through the crate panel
                    // and its CrateTimer, then refreshes.
                    if (DataManager.Instance.Gamedata.playerProfile.haveFreeCrate)
                    {
                        NotificationInstantiat(LocalizationManager.GetTranslation("Not9"), LocalizationManager.GetTranslation("Not10"), delegate
                        {
                            Analytics.LogFeedItemClick("FreeCrateClaim");
                            MainMenuManager.Instance.cratePanelScript.OnPressedClaimButton(1);
                            MainMenuManager.Instance.cratePanelScript.CrateButtons[1].GetComponent<CrateTimer>().ClaimCreate();
                            this.onRefreshConditions();
                        }, "FreeCrate", false, true);
                    }
                    break;
                case 6:
                    // Shown when fewer than 5 grenades remain and at least 50 cash is held, which
                    // covers the five charges of 10 below.
                    if (MainMenuManager.Instance.weaponUpgraderDictionary["FragGrenade"].ammo < 5 && DataManager.Instance.Gamedata.Cash >= 50)
                    {
                        NotificationInstantiat(LocalizationManager.GetTranslation("Not11"), LocalizationManager.GetTranslation("Not12"), delegate
                        {
                            Analytics.LogFeedItemClick("GrenadeBuy");
                            // Each round takes 10 cash, saves, and passes 1 to
                            // OnWeaponAmmoPurchased, so five rounds take 50 cash in total: 120
                            // cash becomes 70.
                            for (int i = 0; i < 5; i++)
                            {
                                DataManager.Instance.Gamedata.Cash -= 10;
                                DataManager.Instance.SaveGameData(false);
                                MainMenuManager.Instance.OnWeaponAmmoPurchased("FragGrenade", 1);
                            }
                            this.onRefreshConditions();
                        }, "Granade", false, true);
                    }
                    break;
                case 7:

                    // Shown when fewer than 5 medkits remain and at least 50 cash is held. The
                    // click takes 10 cash and adds 5 medkits, so 60 cash and 2 medkits become 50
                    // and 7.
                    if (DataManager.Instance.Gamedata.MedKit < 5 && DataManager.Instance.Gamedata.Cash >= 50)
                    {
                        NotificationInstantiat(LocalizationManager.GetTranslation("Not13"), LocalizationManager.GetTranslation("Not14"), delegate {
                            Analytics.LogFeedItemClick("MedkitBuy");
                            DataManager.Instance.Gamedata.Cash -= 10;
                            DataManager.Instance.Gamedata.MedKit += 5;
                            DataManager.Instance.SaveGameData(false);
                            this.onRefreshConditions();
                        }, "Medkit", false, true);
                    }
                    break;
                
                case 8:
                    FindRentItem();
                    if (rentGun.Count > 0)
                    {
                        // Same cap as case 3, but rent items follow list order: rentGun [A, B, C]
                        // with a cap of 2 gives A then B.
                        if (rentGun.Count < rentGuns)
                        {
                            rentGuns = rentGun.Count;
                        }
                        for (int i = 0; i < rentGuns; i++)
                        {
                            int index = i;
                            NotificationInstantiat(LocalizationManager.GetTranslation("Rent")+" " + rentGun[i], LocalizationManager.GetTranslation("Not15"), delegate
                            {
                                Analytics.LogFeedItemClick("RentGun");
                                goToDirectGunSelect(rentGun[index]);
                            }, "GunRent", false, true);
                        }
                    }
                    break;
                case 9:
                    // Added on every refresh with no condition; the listener claims crate slot 2
                    // and refreshes.
                    NotificationInstantiat(LocalizationManager.GetTranslation("Not16"), LocalizationManager.GetTranslation("Not17"), delegate
                    {
                        Analytics.LogFeedItemClick("AdCrateClaim");
                        MainMenuManager.Instance.cratePanelScript.OnPressedClaimButton(2);
                        this.onRefreshConditions();
                    } , "AdsCrate", true);
                    break;
            }

        }

        /// <summary>
        /// Shows the loading screen and, in its last callback, hands the gun to
        /// MainMenuRecommendItem.Instance, whose click handler later turns the loading screen off.
        /// </summary>
        void goToDirectGunSelect(string gunName)
        {
            StartScreenUIManager.Instance.EnableLoadingScreen(true, null, 0.5f, 0.5f, delegate
            { MainMenuRecommendItem.Instance.onNewsFeedItemClicked(gunName); });
        }

        /// <summary>
        /// Collects guns the player can unlock now. It keeps only guns that are not owned, rented
        /// or special, not melee or explosive, and priced within current cash.
        /// </summary>
        private void FindUnlockableItem()
        {
            int playerLevel = DataManager.Instance.Gamedata.Level;
            unlockGun = WeaponUpgradeDataHolder.Instance.GetWeaponsDownAtLevel(playerLevel);
            if (unlockGun.Count > 0)
            {
                unlockGun = unlockGun.Except(DataManager.Instance.Gamedata.Unlockgun.customList).ToList();
                unlockGun = unlockGun.Except(DataManager.Instance.Gamedata.RentgunsList.customList).ToList();
                unlockGun = unlockGun.Except(DataManager.Instance.specialGunName).ToList();
            }
            if (unlockGun.Count > 0)
            {
                // Iterates over a copy, because removing from unlockGun during the loop would
                // shift later entries past the index. Example: with 300 cash, guns priced 200 and
                // 500 leave only the first.
                List<string> candidates = unlockGun.ToList();

                for (int i = 0; i < candidates.Count; i++)
                {
                    WeaponUpgradeData weaponData = WeaponUpgradeDataHolder.Instance.GetWeaponUpgradeDataOf(candidates[i]);
                    weaponCategory = weaponData.weaponCategory;
                    if (weaponCategory == WeaponCategory.Melee || weaponCategory == WeaponCategory.Explosive || DataManager.Instance.Gamedata.Cash < weaponData.weaponUnlockParameters.price)
                    {
                        unlockGun.Remove(candidates[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Sets upgradeGun to gunName when the gun is not rented, has a further upgrade level, and
        /// its price is covered by Gold. Otherwise upgradeGun keeps its value, so callers clear it
        /// first.
        /// </summary>
        private void FindUpgradeItem(string gunName)
        {
            if (!DataManager.Instance.Gamedata.RentgunsList.Contains(gunName))
            {
                // gunName must be a key of weaponUpgraderDictionary; the indexer throws
                // KeyNotFoundException otherwise.
                weaponUpgrader = MainMenuManager.Instance.weaponUpgraderDictionary[gunName];
                weaponUpgrader.LoadData();
                // Example: with 4 entries in weaponUpgardes, level 2 passes (3 < 4) and level 3,
                // the last, fails (4 < 4).
                if (weaponUpgrader.upgradeLevel + 1 < weaponUpgrader.weaponUpgardes.Count && DataManager.Instance.Gamedata.Gold >= weaponUpgrader.GetNextUpgradeParameters().price)
                {
                    upgradeGun = gunName;
                }
            }
        }

        /// <summary>
        /// Gathers rentable guns from levels 0 through the player's level plus 2 (level 4 reads
        /// levels 0 to 6), then filters them like FindUnlockableItem but against rentPrice.
        /// </summary>
        private void FindRentItem()
        {
            int playerLevel = DataManager.Instance.Gamedata.Level;
            for (int i = 0; i < playerLevel + 3; i++)
            {
                // Appends without clearing first, so picks from an earlier refresh are still
                // present; the Except calls below reduce the list to distinct names.
                rentGun.AddRange(WeaponUpgradeDataHolder.Instance.GetWeaponsAtLevel(i));
            }
            if (rentGun.Count > 0)
            {
                rentGun = rentGun.Except(DataManager.Instance.Gamedata.Unlockgun.customList).ToList();
                rentGun = rentGun.Except(DataManager.Instance.specialGunName).ToList();
                rentGun = rentGun.Except(DataManager.Instance.Gamedata.RentgunsList.customList).ToList();
            }
            if (rentGun.Count > 0)
            {
                // A copy again, so removals from rentGun do not skip entries.
                List<string> candidates = rentGun.ToList();

                for (int i = 0; i < candidates.Count; i++)
                {
                    WeaponUpgradeData weaponData = WeaponUpgradeDataHolder.Instance.GetWeaponUpgradeDataOf(candidates[i]);
                    weaponCategory = weaponData.weaponCategory;
                    if (weaponCategory == WeaponCategory.Melee || weaponCategory == WeaponCategory.Explosive || DataManager.Instance.Gamedata.Cash < weaponData.weaponUnlockParameters.rentPrice)
                    {
                        rentGun.Remove(candidates[i]);
                    }
                }
            }
        }
    }
}
