/*
 * Runs a weapon selection screen. The player steps through primary weapons, secondary weapons and
 * equipment, sees a 3D model and stat sliders for the chosen item, and buys, rents, equips or
 * upgrades it using the Cash and Gold held in DataManager's game data. GunSelectButton is the
 * central path: it swaps the model through DestroyGun and InstantiateGun, then fills the stat
 * table, the timers and the action buttons. Every handler reads the shared fields _gunName and
 * weaponTypeKey. InitWeaponData must fill gunWeaponUpgraders before any selection, because almost
 * every method indexes that dictionary by item name. Purchases and upgrades write game data and
 * save it, and a finished upgrade raises upgradeWeapon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Amazon.CognitoSync.SyncManager;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia
{
    public partial class GunSelectScripts : MonoBehaviour
    {
        public GunUpgradePopup         gunUpgradePopup;
        public CheckRentTimer          checkRentTimer;
        public CheckUpgradeTimer       checkUpgradeTimer;
        /// <summary>
        /// Indexed by the position GunClassInforationSet returns for an item's key in
        /// gunWeaponUpgraders, so it needs at least as many entries as that dictionary holds (22 +
        /// 6 + 3 = 31 with the lists as given), or the lookup throws.
        /// </summary>
        public List<string>            gunClassInfo = new List<string>();
        public Button                  primaryWeapon;
        public Button                  secondaryWeapon;
        public Button                  equipment;
        /// <summary>
        /// Each stat has a pair of sliders. The plain one shows the current upgrade level. The one
        /// ending in 2 shows the next level, or repeats the current level once no further upgrade
        /// exists.
        /// </summary>
        public Slider                  power;
        public Slider                  power2;
        public Slider                  clip;
        public Slider                  clip2;
        public Slider                  fireRate;
        public Slider                  fireRate2;
        public Slider                  reload;
        public Slider                  reload2;
        public Text                    gunNameText;
        public Text                    gunClassText;
        public Text                    gunUpgradeLevelNo;
        public Text                    primaryText;
        public Text                    secondaryText;
        public Text                    equipmenText;
        public Button                  nextButton;
        public Button                  previousButton;
        public GameObject              afterGunPurchasePanel;
        public Button                  buyButton;
        public Button                  rentButton;
        public Button                  upgradeButton;
        public Button                  freeUpgradeButton;
        public Button                  skip10Min;
        public Button                  instantDelivery;
        public Button                  equipButton;
        public Button                  freeCashGold;
        public Image                   lockWeaponBuy;
        public Image                   lockWeaponLevelShield;
        public Image                   rentTimerCircle;
        public Image                   equippedImage;
        public Image                   upgradeTimerCircle;
        public Image                   freeGold;
        public Image                   freeCash;
        public Text                    gunBuyPrice;
        public Text                    gunRentPrice;
        public Text                    lockWeaponLevel;
        public Text                    rentTimer;
        public Text                    gunUpgradePrice;
        public Text                    upgradeTimer;
        public Text                    instantDeliveryPrice;
        public Text                    explosiveAmmo;
        public Text                    freeUpgradeValue;
        [HideInInspector]
        public string _gunName;                       //Name of Current Gun.
        [HideInInspector]
        public string weaponTypeKey;
        /// <summary>
        /// Set by checkGoldCashImage: true when the item is owned, which makes the reward video pay
        /// gold; false makes it pay cash.
        /// </summary>
        private bool isFreeCash;


        public delegate void UpgradeWeapon(string gunname);

        /// <summary>
        /// Raised through OnUpgradeWeapon at the end of EndGunUpgradeTimer with the upgraded item's
        /// name.
        /// </summary>
        public event UpgradeWeapon upgradeWeapon;

        /// <summary>
        /// The model instance on show. DestroyGun is the only place that replaces it, and it reads
        /// its rotation before destroying it.
        /// </summary>
        private GameObject _currentGun;                         //CurrentGun.
        private GameObject gunPrefab;                           //Prefab of Gun to Instantiate.

        /*WeaponList*/
        public List          <string> primaryWeaponList    = new List<string>() {"P26", "IWIX95", "MK18", "KrissVector", "Remington", "M4Carbine", "CQ16","Striker","QBZ95",
                       "Saiga", "AKM","CompoundBow", "Crossbow", "MK3A1", "TwinBarrelM79", "TsKIBS00SVU","RPG7","PKPPECHENEG",
                      "M61Vulcan","50Caliber","SpecialTwinBarrel","SpecialTsKIBS00SVU"};    //It Contains list of all Primary Weapons Which Are in game.
        /// <summary>
        /// List order sets the order of next/previous stepping. A name that also appears in
        /// DataManager's specialGunName is stepped over unless it is in Unlockgun.
        /// </summary>
        public List          <string> secondaryWeaponList  = new List<string>() { "Glock19", "HK45","DesertEagle", "357Magnum", "TacticalShield","Special357Magnum"};  //It Contains list of all Secondary Weapons Which Are in game.
        public List          <string> equipmentsItemList   = new List<string>() { "FragGrenade","RemoteC4", "Medkit" };   //It Contains list of all Equipment In Game.

        /*GunParameters*/
        public Dictionary<string, GunWeaponUpgrader> gunWeaponUpgraders = new Dictionary<string, GunWeaponUpgrader>();  //It contains all Gun Parameters.

        private void Awake()
        {
             // The power sliders display killTimeAbsolute minus the item's killTime, so their
             // maximum is killTimeAbsolute. The clip sliders get their maximum per item in
             // GunInformationTableSet instead.
             power.maxValue = DataManager.Instance.killTimeAbsolute;
             power2.maxValue = DataManager.Instance.killTimeAbsolute;
             fireRate.maxValue = DataManager.Instance.fireRateAbsolute;
             fireRate2.maxValue = DataManager.Instance.fireRateAbsolute;
             reload.maxValue = DataManager.Instance.reloadSpeedAbsolute;
             reload2.maxValue = DataManager.Instance.reloadSpeedAbsolute;
        }

        private void Start()
        {
            // Subscribed here and removed in OnDestroy, so the class label is re-translated for
            // the current _gunName whenever the language changes, as long as this object exists.
            LocalizationManager.OnLocalizeEvent += GunClassInformationSet;
        }

        private void OnDestroy()
        {
            LocalizationManager.OnLocalizeEvent -= GunClassInformationSet;
        }

        private void OnEnable()
        {
            // Runs on every activation, so each opening of the panel logs one screen view.
            Analytics.LogScreenView("EquipmentDetail");
        }

        /// <summary>
        /// Destroy Gun According To GunName.
        /// </summary>
        /// <param name="gunName">Name of Gun To destroy</param> 
        public void DestroyGun(string gunName)
        {
            // Despite its name, this replaces the model rather than only removing it. Its rotation
            // is saved into _oldGunRotation so InstantiateGun can give the new model the same
            // orientation. A new model is created even when none was shown before.
            if (_currentGun != null)
            {
                _oldGunRotation      = _currentGun.transform.rotation.eulerAngles;
                // Related assets are unloaded before Destroy, while the component is still
                // reachable on the old instance.
                var assetUnloader    = _currentGun.GetComponent<AssetUnloader>();
                if (assetUnloader != null)
                    assetUnloader.UnloadAllRelatedAssets();
                
                Destroy(_currentGun);
            }

            // Runs on every call, so DestroyGun always ends with a fresh instance of gunName on
            // screen.
            InstantiateGun(gunName);
        }

        private void OnDisable()
        {
            MainMenuManager.Instance.UnloadResourceImage(lockWeaponLevelShield);
            // Cleared before DestroyGun so that reopening the panel does not hit GunSelectButton's
            // same-name check. The equipped primary model is then put back on show after the panel
            // closes.
            _gunName = string.Empty;
            DestroyGun(DataManager.Instance.Gamedata.equipedPrimaryGunName);
        }

        /// <summary>
        /// Enable Panel In UI With Closing PerticularInformation Panel.
        /// </summary>
        public void EnableInUi()
        {
            gameObject.SetActive(true);
            OnPrimaryWeaponButtonClicked();
            // The back action is replaced while this panel is open. It closes the panel and
            // reopens the main menu.
            MainMenuManager.Instance.SetBackButtonPressEvent(() =>
            {
                DisableInUi();
                MainMenuManager.Instance.EnableInUi();
            });
        }

        /// <summary>
        /// Disable Panel In UI.
        /// </summary>
        public void DisableInUi()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// It Loads All Parameters According To GameData Parameters i.e Remain Kill Count.
        /// </summary>
        public void InitWeaponData()
        {
            // Clears and rebuilds the dictionary with one upgrader per name from the three lists,
            // calling each upgrader's Awake. Dictionary.Add throws on a repeated key, so no name
            // may appear twice across the lists.
            gunWeaponUpgraders.Clear();
            for (int i = 0; i < primaryWeaponList.Count; i++)
                {
                    GunWeaponUpgrader gunWeaponUpgrader = new GunWeaponUpgrader(primaryWeaponList[i]);
                    gunWeaponUpgrader.Awake();
                    gunWeaponUpgraders.Add(primaryWeaponList[i], gunWeaponUpgrader);
                }

                for (int i = 0; i < secondaryWeaponList.Count; i++)
                {
                    GunWeaponUpgrader gunWeaponUpgrader = new GunWeaponUpgrader(secondaryWeaponList[i]);
                    gunWeaponUpgrader.Awake();
                    gunWeaponUpgraders.Add(secondaryWeaponList[i], gunWeaponUpgrader);
                }

                for (int i = 0; i < equipmentsItemList.Count; i++)
                {
                    GunWeaponUpgrader gunWeaponUpgrader = new GunWeaponUpgrader(equipmentsItemList[i]);
                    gunWeaponUpgrader.Awake();
                    gunWeaponUpgraders.Add(equipmentsItemList[i], gunWeaponUpgrader);
                }
        }

        /// <summary>
        /// Wraps an index past the end back to 0, then shows that gun. If the gun is in
        /// specialGunName but not unlocked, it recurses to the following index. For example, from
        /// the last index 21 the caller passes 22, which wraps to 0, so "P26" is shown unless it is
        /// a locked special gun.
        /// </summary>
        private void PrimaryNextGun(int pGunNameNo)
        {
            if (pGunNameNo >= primaryWeaponList.Count)
            {
                 pGunNameNo = 0;
            }
            // Only special names need the Unlockgun test; every other name is shown whether owned
            // or not.
            if (DataManager.Instance.specialGunName.Contains(primaryWeaponList[pGunNameNo]))
             {
                 if (DataManager.Instance.Gamedata.Unlockgun.Contains(primaryWeaponList[pGunNameNo]))
                {
                    GunSelectButton(primaryWeaponList[pGunNameNo]);
                }
                else
                {
                PrimaryNextGun(pGunNameNo + 1);
                }
             }
            else
            {
                    GunSelectButton(primaryWeaponList[pGunNameNo]);
            }
        }

        /// <summary>
        /// Works like PrimaryNextGun over secondaryWeaponList. From "Special357Magnum" at index 5,
        /// the value 6 wraps to 0 ("Glock19").
        /// </summary>
        private void SecondaryNextGun(int sGunNameNo)
        {
            if (sGunNameNo >= secondaryWeaponList.Count)
            {
                 sGunNameNo = 0;
            }
            if (DataManager.Instance.specialGunName.Contains(secondaryWeaponList[sGunNameNo]))
             {
                 if (DataManager.Instance.Gamedata.Unlockgun.Contains(secondaryWeaponList[sGunNameNo]))
                {
                    GunSelectButton(secondaryWeaponList[sGunNameNo]);
                }
                 else
                 {
                   SecondaryNextGun(sGunNameNo + 1);
                 }
             }
            else
            {
                    GunSelectButton(secondaryWeaponList[sGunNameNo]);
            }
        }

        /// <summary>
        /// Selected Gun Select Button In Inventary.
        /// </summary>
        public void NextGunButtonSelect()
        {
            // Each helper returns the current item's index plus one, or 0 when _gunName is not in
            // that list. The Primary and Secondary steppers handle wrapping and skipping.
            switch (weaponTypeKey)
            {
                case "PrimaryWeapon":
                    PrimaryNextGun(currentPrimaryGunNoInList());

                    break;

                case "SecondaryWeapon":
                    SecondaryNextGun(currentSecondaryGunNoInList());
                   
                    break;

                case "Equipment":
                    // Equipment has no special-item skip, only wrapping. From "Medkit" at index 2
                    // the helper returns 3, which wraps to 0 ("FragGrenade").
                    int gunNameNo = currentEquipmentItemNoInList();
                    if(gunNameNo >= equipmentsItemList.Count)
                    {
                         gunNameNo = 0;
                    }
                    GunSelectButton(equipmentsItemList[gunNameNo]);

                    break;

               
            }
        }

        /// <summary>
        /// Mirror of PrimaryNextGun. An index below 0 wraps to the last entry, and locked special
        /// guns are skipped by recursing to the index before.
        /// </summary>
        private void PrimaryPreviousGun(int pGunNameNo)
        {
            if (pGunNameNo <0)
            {
                pGunNameNo = primaryWeaponList.Count-1;
            }
            if (DataManager.Instance.specialGunName.Contains(primaryWeaponList[pGunNameNo]))
            {
                if (DataManager.Instance.Gamedata.Unlockgun.Contains(primaryWeaponList[pGunNameNo]))
                {
                    GunSelectButton(primaryWeaponList[pGunNameNo]);
                }
                else
                {
                    PrimaryPreviousGun(pGunNameNo - 1);
                }
            }
            else
            {
                GunSelectButton(primaryWeaponList[pGunNameNo]);
            }
        }

        /// <summary>
        /// Mirror of SecondaryNextGun, stepping backwards and wrapping -1 to the last index.
        /// </summary>
        private void SecondaryPreviousGun(int sGunNameNo)
        {
            if (sGunNameNo < 0)
            {
                 sGunNameNo = secondaryWeaponList.Count-1;
            }
            if (DataManager.Instance.specialGunName.Contains(secondaryWeaponList[sGunNameNo]))
            {
                if (DataManager.Instance.Gamedata.Unlockgun.Contains(secondaryWeaponList[sGunNameNo]))
                {
                    GunSelectButton(secondaryWeaponList[sGunNameNo]);
                }
                else
                {
                    SecondaryPreviousGun(sGunNameNo - 1);
                }
            }
            else
            {
                GunSelectButton(secondaryWeaponList[sGunNameNo]);
            }
        }

        /// <summary>
        /// With isPlusNo false, the helpers return index minus one. When _gunName is not found they
        /// still return 0, so stepping back from an unknown item lands on the first entry, not the
        /// last.
        /// </summary>
        public void PreviousGunButtonSelect()
        {
            switch (weaponTypeKey)
            {
                case "PrimaryWeapon":
                    PrimaryPreviousGun(currentPrimaryGunNoInList(false));

                    break;

                case "SecondaryWeapon":
                    SecondaryPreviousGun(currentSecondaryGunNoInList(false));

                    break;

                case "Equipment":
                    // From "FragGrenade" at index 0 the helper returns -1, which wraps to 2
                    // ("Medkit").
                    int gunNameNo = currentEquipmentItemNoInList(false);
                    if(gunNameNo <0)
                    {
                         gunNameNo = equipmentsItemList.Count-1;
                    }
                    GunSelectButton(equipmentsItemList[gunNameNo]);

                    break;

               
            }
        }

        public void OnPrimaryWeaponButtonClicked()
        {
            // weaponTypeKey is set before GunSelectButton because that method and the stat table
            // branch on it. The selection then opens on the equipped primary gun.
            weaponTypeKey   = "PrimaryWeapon";
            HeaddingButtonManager(selectedChatagoryColor, Color.white, Color.white);
            GunSelectButton(DataManager.Instance.Gamedata.equipedPrimaryGunName);
        }

        public void OnSecondaryWeaponButtonClicked()
        {
            weaponTypeKey   = "SecondaryWeapon";
            HeaddingButtonManager(Color.white, selectedChatagoryColor, Color.white);
            GunSelectButton(DataManager.Instance.Gamedata.equipedSecondaryGunName);
        }

        public void OnEquipmentButtonClicked()
        {
            weaponTypeKey   = "Equipment";
            HeaddingButtonManager(Color.white, Color.white, selectedChatagoryColor);
            // The equipment tab always opens on "FragGrenade", whatever was viewed before.
            GunSelectButton("FragGrenade");

        }

        public void OnEquipButtonPressed()
        {
            // Only the two weapon categories change an equipped slot. For "Equipment" this method
            // still saves, logs and refreshes the buttons. The preEquiped name is updated only for
            // guns not in RentgunsList, so it always names a gun that was equipped without
            // renting.
            if (weaponTypeKey == "PrimaryWeapon")
            {
                DataManager.Instance.Gamedata.equipedPrimaryGunName = _gunName;
                if (DataManager.Instance.Gamedata.RentgunsList.Contains(_gunName) == false)
                    DataManager.Instance.Gamedata.preEquipedPrimaryGunName = _gunName;
            }
            else if (weaponTypeKey == "SecondaryWeapon")
            {
                DataManager.Instance.Gamedata.equipedSecondaryGunName = _gunName;
                if (DataManager.Instance.Gamedata.RentgunsList.Contains(_gunName) == false)
                    DataManager.Instance.Gamedata.preEquipedSecondaryGunName = _gunName;
            }
            DataManager.Instance.SaveGameData();
            Analytics.LogEquippedGun(_gunName, DataManager.Instance.Gamedata.Level);
            // Refreshed after the save so the equipped badge replaces the equip button at once.
            ButtonHideShowManager(_gunName);
            ShowUpgradeTimerText(_gunName);
        }// OnEquipButtonPressed;

        public void OnBuyButtonPressed()
        {
            // For equipment, "buying" adds one unit of ammo. LoadData runs first so the ammo count
            // is current before it is incremented.
            if (weaponTypeKey == "Equipment")
            {
                gunWeaponUpgraders[_gunName].LoadData();
                EquipmentBuyMethod(_gunName, gunWeaponUpgraders[_gunName]);
            }
            else
            {
                GunBuyMethod(_gunName, gunWeaponUpgraders[_gunName]);
            }
        }

        private void EquipmentBuyMethod(string gunName, GunWeaponUpgrader gunWeaponUpgrader)
        {
            // Example: ammoPrice 500, Cash 800, ammo 2 gives Cash 300, ammo 3, and the label "x3".
            // The new count is written into ammoCount, and the key is added the first time.
            if (DataManager.Instance.Gamedata.Cash >= gunWeaponUpgrader.ammoParameters.ammoPrice)
            {
                DataManager.Instance.Gamedata.Cash -= gunWeaponUpgrader.ammoParameters.ammoPrice;
                gunWeaponUpgrader.ammo++;
                if (DataManager.Instance.Gamedata.ammoCount.Contains(gunName))
                {
                    DataManager.Instance.Gamedata.ammoCount[gunName]    = gunWeaponUpgrader.ammo;
                }
                else
                {
                    DataManager.Instance.Gamedata.ammoCount.Add(gunName, gunWeaponUpgrader.ammo);
                }
                explosiveAmmo.text = "x" + gunWeaponUpgrader.ammo;
                DataManager.Instance.SaveGameData();
                Analytics.LogGunPurchase(gunName, DataManager.Instance.Gamedata.Level);
            }
            else
            {
                MainMenuManager.Instance.notEnoughCashPopup.OpenNotEnoughCashPopup();
            }
        }

        private void GunBuyMethod(string gunName, GunWeaponUpgrader gunWeaponUpgrader)
        {
            // The buy button appears for weapons only when they are not in Unlockgun (see
            // ButtonHideShowManager), so the unlock entry is added once. After the save, the
            // buttons switch to the owned state and the data is synced with isCompulsary true.
            if (DataManager.Instance.Gamedata.Cash >= gunWeaponUpgrader.weaponUnlockParameters.price)
            {
                DataManager.Instance.Gamedata.Cash -= gunWeaponUpgrader.weaponUnlockParameters.price;
                DataManager.Instance.Gamedata.Unlockgun.Add(gunName, true);
                DataManager.Instance.SaveGameData();
                ButtonHideShowManager(gunName);
                gunPurchaseAnimation(gunName);
                Analytics.LogGunPurchase(gunName, DataManager.Instance.Gamedata.Level);
                AWSManager.Instance.SynchronizeCognitoData(callback: null, isCompulsary: true);
            }
            else
            {
                MainMenuManager.Instance.notEnoughCashPopup.OpenNotEnoughCashPopup();
            }
        }

        private void gunPurchaseAnimation(string gunName)
        {
            // The panel's children are used by position: 0 shows the gun image, 1 the name text, 2
            // the button image. The name and the button are switched on only in the animation's
            // afterAnimation callback.
            afterGunPurchasePanel.SetActive(true);
            Text   gunNameText      = afterGunPurchasePanel.transform.GetChild(1).GetComponent<Text>();
            Image  btn              = afterGunPurchasePanel.transform.GetChild(2).GetComponent<Image>();
            MainMenuManager.Instance.LoadSprite(afterGunPurchasePanel.transform.GetChild(0).GetComponent<Image>(), "GunImage/" + gunName);
            gunNameText.text        = gunName;
            MainMenuManager.Instance.LoadSprite(btn, "Popup/GreenBtn");

            var flashAnimation = afterGunPurchasePanel.GetComponent<FlashAnimation>();
            flashAnimation.afterAnimation = () =>
            {
                btn.gameObject.SetActive(true);
                gunNameText.gameObject.SetActive(true);
            };
            flashAnimation.StartAnimation();
        }

        public void OnOkButtonClick()
        {
            // Unloads the button sprite that gunPurchaseAnimation loaded, before hiding the panel.
            MainMenuManager.Instance.UnloadResourceImage(afterGunPurchasePanel.transform.GetChild(2).GetComponent<Image>());
            afterGunPurchasePanel.SetActive(false);
        }

        public void OnUpgradeButtonPressed()
        {
            // An upgrade can start only for an owned item with no saved "unlockupgradetime" key,
            // that is, with no upgrade timer already running.
            if (DataManager.Instance.Gamedata.Unlockgun.Contains(_gunName) && ES2.Exists("unlockupgradetime" + _gunName) == false)
                GunUpgradeProcess(_gunName, gunWeaponUpgraders[_gunName]);
        }

        public void GunUpgradeProcess(string gunName, GunWeaponUpgrader gunWeaponUpgrader)
        {
            // Free upgrades are used before gold. A free upgrade completes at once, whatever the
            // level's minutes value. A paid upgrade deducts the next level's price in Gold and
            // then either starts a timer or completes at once.
            if (DataManager.Instance.Gamedata.FreeGunUpgrade <= 0)
        {
                if (DataManager.Instance.Gamedata.Gold >= gunWeaponUpgrader.GetNextUpgradeParameters().price)
            {
                    DataManager.Instance.Gamedata.Gold -= gunWeaponUpgrader.GetNextUpgradeParameters().price;
                    // Example: minutes 30 sets the unlock time to UtcNow plus 30 minutes and
                    // schedules a notification 30 minutes ahead. With minutes 0 the upgrade
                    // completes here and any pending upgrade notification is cancelled.
                    if (gunWeaponUpgrader.GetNextUpgradeParameters().minutes > 0)
                {
                    int timeInMinutes = gunWeaponUpgrader.GetNextUpgradeParameters().minutes;
                    TimerUpgrader.Instance.UnlockItem(gunName, DateTime.UtcNow.AddMinutes(timeInMinutes));
                        LNBase.ScheduleWeaponUpdgradeNotification(new TimeSpan(0, timeInMinutes, 0), gunName);
                    }
                else
                    {
                        EndGunUpgradeTimer(gunName);
                        LNBase.CancelNotification(TypedNotification.WeaponUpgrade);
                    }
                }
            else
            {
                    MainMenuManager.Instance.notEnoughGoldPopup.OpenNotEnoughGoldPopup();
                }
        }
        else
        {
                DataManager.Instance.Gamedata.FreeGunUpgrade--;
                EndGunUpgradeTimer(gunName);
                ButtonHideShowManager(gunName);
                // While free upgrades remain, the label shows how many are left. After the last
                // one is used, the gold price of the following level is shown instead.
                if (DataManager.Instance.Gamedata.FreeGunUpgrade > 0)
            {
                    freeUpgradeValue.text = ": " + DataManager.Instance.Gamedata.FreeGunUpgrade;
            }
            else
            {
                    gunUpgradePrice.text = " " + gunWeaponUpgrader.GetNextUpgradeParameters().price;
                }
                LNBase.CancelNotification(TypedNotification.WeaponUpgrade);
            }
            // Runs on every path, including when there is not enough gold, so the timer display is
            // always brought up to date.
            DataManager.Instance.SaveGameData();
            ShowUpgradeTimerText(gunName);
        }

        public void OnInstantDeliveryButtonPressed()
        {
            // Skipping the wait costs the same Gold as the next upgrade level's price.
            int price = gunWeaponUpgraders[_gunName].GetNextUpgradeParameters().price;
            if (DataManager.Instance.Gamedata.Gold >= price)
            {
                DataManager.Instance.Gamedata.Gold -= price;
                    DataManager.Instance.SaveGameData();
                // The countdown UI is hidden and the table and buttons are rebuilt right after the
                // paid timer is cleared.
                TimerUpgrader.Instance.ClearTimerForPaidUpgrade(_gunName);
                    skip10Min.gameObject.SetActive(false);
                    instantDelivery.gameObject.SetActive(false);
                    upgradeTimerCircle.gameObject.SetActive(false);
                    GunInformationTableSet(_gunName);
                    ButtonHideShowManager(_gunName);
                }
            else
            {
                MainMenuManager.Instance.notEnoughGoldPopup.OpenNotEnoughGoldPopup();
            }
        }

        public void OnSkip10MinuteButtonPressed()
        {
            // Both outcomes (the reward video, or the popup shown when no video is available) end
            // in the same MinusTimeFromUpgradeTimer call for the gun viewed when the button was
            // pressed.
            HeyzapAdManager.Instance.ViewRewardBasedVideo(() => { TimerUpgrader.Instance.MinusTimeFromUpgradeTimer(_gunName); },
                                       ()=>{ MainMenuManager.Instance.videoNotAvailablePopup.OpenVideoNotAvailablePopup(()=>
                                       { TimerUpgrader.Instance.MinusTimeFromUpgradeTimer(_gunName);}); },
                                       true, 
                                       "SKip10Min");
        }

        public void EndGunUpgradeTimer(string gunName)
        {
            // Public and callable while the panel is hidden. The popup is only updated while this
            // object is active in the hierarchy. The popup is given its values before
            // GotoNextUpgrade, so it sees the level as it was before advancing.
            gunWeaponUpgraders[gunName].LoadData();
            if(gameObject.activeInHierarchy)
            {
                gunUpgradePopup.SetUpgradeValueValues(gunName);
                gunUpgradePopup.GunUpgardedSuceesfully(gunName);
            }
                gunWeaponUpgraders[gunName].GotoNextUpgrade();
            // The logged value is the player level plus the new upgradeLevel.
            Analytics.LogGunUpgrade(gunName, DataManager.Instance.Gamedata.Level + gunWeaponUpgraders[gunName].upgradeLevel);
            // The visible table, buttons and timer controls are refreshed only when the finished
            // item is the one on show.
            if (_gunName == gunName)
            {
                GunInformationTableSet(gunName);
                ButtonHideShowManager(gunName);
                upgradeTimerCircle.gameObject.SetActive(false);
                skip10Min.gameObject.SetActive(false);
                instantDelivery.gameObject.SetActive(false);
            }
            DataManager.Instance.SaveGameData();
            AWSManager.Instance.SynchronizeCognitoData(callback: null, isCompulsary: true);
            OnUpgradeWeapon(gunName);
       } 

        protected virtual void OnUpgradeWeapon(string gunname)
        {
            // The handler is copied to a local first so that a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            var handler = upgradeWeapon;
            if (handler != null) handler(gunname);
        }

        public void OnRentButtonPressed()
        {
            // Renting puts the gun in both Unlockgun and RentgunsList and starts a TimerConnection
            // expiry. For example, rentGunTimeInMinutes 60 sets the expiry to UtcNow plus 60
            // minutes, with a notification for the same span. The rented gun is then equipped
            // through OnEquipButtonPressed, which leaves the preEquiped name alone because the gun
            // is rented.
            if (DataManager.Instance.Gamedata.Cash >= gunWeaponUpgraders[_gunName].weaponUnlockParameters.rentPrice)
            {
                DataManager.Instance.Gamedata.Cash -= gunWeaponUpgraders[_gunName].weaponUnlockParameters.rentPrice;

                DataManager.Instance.Gamedata.Unlockgun.Add(_gunName, true);
                DataManager.Instance.Gamedata.RentgunsList.Add(_gunName, true);

                TimerConnection.Instance.UnlockItem(_gunName, DateTime.UtcNow.AddMinutes(DataManager.Instance.rentGunTimeInMinutes));
                LNBase.ScheduleWeaponRentNotification(TimeSpan.FromMinutes(DataManager.Instance.rentGunTimeInMinutes),_gunName) ;

                rentTimerCircle.gameObject.SetActive(true);
                DataManager.Instance.SaveGameData();

                Analytics.LogEventWithParam("RentGun", "gunName", _gunName);
                ButtonHideShowManager(_gunName);
                OnEquipButtonPressed();
            }
            else
            {
                MainMenuManager.Instance.notEnoughCashPopup.OpenNotEnoughCashPopup();
            }
        }
        
        public void OnFreeButtonClicked()
        {
            // Both outcomes (a watched video, or the fallback popup) lead to AfterWatchVideo.
            Analytics.LogEvent("FreeCashGold");
            HeyzapAdManager.Instance.ViewRewardBasedVideo(() => { AfterWatchVideo(); }, 
            () => { MainMenuManager.Instance.videoNotAvailablePopup.OpenVideoNotAvailablePopup(()=>{AfterWatchVideo();}); }, 
            true, 
            "FreeCashGold");
        }

        private void AfterWatchVideo()
        {
            // The isFreeCash value set by checkGoldCashImage picks the reward. false adds
            // DataManager's watchVideoCash to Cash through the popup's callback; true adds
            // watchVideoGold to Gold. The matching currency animation runs when the popup closes.
            if (!isFreeCash)
            {
                MainMenuManager.Instance.watchVideoRewardsPopup.methodAfterClose = () =>
                {
                    MainMenuManager.Instance.cashAnim.StartAnimation();
                };
                MainMenuManager.Instance.watchVideoRewardsPopup.OpenCashRewardPopup(() => { DataManager.Instance.Gamedata.Cash += DataManager.Instance.watchVideoCash; }, 250, false);
            }
            else
            {
                MainMenuManager.Instance.watchVideoRewardsPopup.methodAfterClose = () =>
                {
                    MainMenuManager.Instance.goldAnim.StartAnimation();
                };
                MainMenuManager.Instance.watchVideoRewardsPopup.OpenGoldRewardPopup(() => { DataManager.Instance.Gamedata.Gold += DataManager.Instance.watchVideoGold; }, 50, false);
            }
            DataManager.Instance.SaveGameData();
        }

        /// <summary>
        /// Instantiate Gun According To GunName.
        /// </summary>
        /// <param name="gunName">Name of Gun to Instatiate</param>
        public void InstantiateGun(string gunName)
        {
            // A prefab must exist under Resources/Guns with exactly the item's name. The new
            // instance takes the rotation DestroyGun saved from the previous model.
            gunPrefab           = Resources.Load<GameObject>("Guns/" + gunName);
            _currentGun         = Instantiate(gunPrefab);
            _currentGun.transform.rotation = Quaternion.Euler(_oldGunRotation);

        }// InstantiateGun;


        public void GunClassInformationSet()
        {
            // Handler for the localization event. It translates the class term for whatever
            // _gunName holds at that moment.
            gunClassText.text = string.Empty + LocalizationManager.GetTranslation(gunClassInfo[GunClassInforationSet(_gunName)]); // Localiztion
            
        }

        /// <summary>
        /// Select Button To change Gun.
        /// </summary>
        /// <param name="gunName">Name Of Gun to Select</param>
        public  void GunSelectButton(string gunName)
        {
            // Storing the name first makes later steps and helpers that read _gunName see the new
            // item. The steps then run in order: model, class text, stats, rent timer, ammo label,
            // action buttons, upgrade timer, reward badge.
            if (_gunName != gunName)
            {
                _gunName                        = gunName;
                DestroyGun(gunName);

                gunClassText.text = string.Empty + LocalizationManager.GetTranslation(gunClassInfo[GunClassInforationSet(gunName)]); // Localiztion

                GunInformationTableSet(gunName);
                ShowRentTimerText(gunName);

                // The ammo count label is shown only in the equipment category.
                if (weaponTypeKey == "Equipment")
                {
                    explosiveAmmo.gameObject.SetActive(true);
                    explosiveAmmo.text = "x" + gunWeaponUpgraders[gunName].ammo;
                }
                else
                {
                    explosiveAmmo.gameObject.SetActive(false);
            }

                ButtonHideShowManager(gunName);
                ShowUpgradeTimerText(gunName);
                checkGoldCashImage(gunName);
            }
        }// GunSelectButton;

        /// <summary>
        /// Returns the position of gunName among the dictionary's keys by a linear scan. A name
        /// that is not found returns 0, so it gets the class text at index 0.
        /// </summary>
        public int GunClassInforationSet(string gunName)
        {
            for (int i = 0; i < gunWeaponUpgraders.Count; i++)
            {
                if(gunWeaponUpgraders.ElementAt(i).Key == gunName)
                return i;
            }
            return 0;
        }

        /*ButtonHideShowManager*/
        public void ButtonHideShowManager(string gunName)
        {
            // Picks which action controls to show. Equipment always shows buy. An owned weapon
            // shows equipped or equip, plus upgrade or free upgrade when allowed. A weapon not
            // owned shows buy, rent or the lock, depending on the player's level.
            gunWeaponUpgraders[gunName].LoadData();
            if(weaponTypeKey == "Equipment")
            {
                    GunSelectPanelButtons(buy: true);
            }
            else if (DataManager.Instance.Gamedata.Unlockgun.Contains(gunName))
            {
            
                        // Being in either equipped slot counts, so a gun equipped as primary shows
                        // the equipped badge even while the secondary tab is open.
                        if (gunName == DataManager.Instance.Gamedata.equipedPrimaryGunName ||
                            gunName == DataManager.Instance.Gamedata.equipedSecondaryGunName)
                        {
                    // No upgrade is offered for a rented gun or at the last level. With 5 upgrade
                    // entries and upgradeLevel 4, the test 4 + 1 >= 5 holds.
                    if (DataManager.Instance.Gamedata.RentgunsList.Contains(gunName) ||
                        gunWeaponUpgraders[gunName].upgradeLevel + 1 >= gunWeaponUpgraders[gunName].weaponUpgardes.Count)
                    {
                                 GunSelectPanelButtons(equipped: true);
                    }
                    else if(DataManager.Instance.Gamedata.FreeGunUpgrade > 0)
                    {
                        GunSelectPanelButtons(equipped: true, freeUpgrade: true);
                    }
                    else
                            {
                                GunSelectPanelButtons(equipped: true, upgrade: true);
                            }
                        }
                        else
                        {
                    // Same upgrade rule as for the equipped case, paired with the equip button
                    // instead of the equipped badge.
                    if (DataManager.Instance.Gamedata.RentgunsList.Contains(gunName) ||
                        gunWeaponUpgraders[gunName].upgradeLevel + 1 >= gunWeaponUpgraders[gunName].weaponUpgardes.Count)
                    {
                                GunSelectPanelButtons(equip: true);
                    }
                    else if (DataManager.Instance.Gamedata.FreeGunUpgrade > 0)
                    {
                        GunSelectPanelButtons(equip: true, freeUpgrade: true);
                    }
                    else
                            {
                                GunSelectPanelButtons(upgrade: true, equip: true);
                            }
                        }
                    }
                    else
                    {
                // When Level >= fixedLevel, the Level + 3 test below also holds, so buy and rent
                // both show.
                if (DataManager.Instance.Gamedata.Level >= gunWeaponUpgraders[gunName].weaponUnlockParameters.fixedLevel)
                {
                    if(DataManager.Instance.Gamedata.Level + 3 >= gunWeaponUpgraders[gunName].weaponUnlockParameters.fixedLevel)
                    {
                                GunSelectPanelButtons(buy: true, rent: true);
                    }
                    else
                    {
                        GunSelectPanelButtons(buy: true);
                    }
                        
                            
                        }
                        else
                        {
                    // Below the unlock level, renting is still allowed within 3 levels. With
                    // fixedLevel 10, Level 7 gives 10 >= 10, so rent and the lock show; Level 6
                    // shows only the lock.
                    if (DataManager.Instance.Gamedata.Level + 3 >= gunWeaponUpgraders[gunName].weaponUnlockParameters.fixedLevel)
                    {
                                GunSelectPanelButtons(rent: true, lockGun: true);
                    }
                    else
                    {
                        GunSelectPanelButtons(lockGun: true);
                    }
                            // Runs only in the below-level branch. It shows the level required to
                            // unlock the gun.
                            GunLockedIndicator(gunName);
                        }
                    }
                }

        /// <summary>
        /// Every flag defaults to false and sets exactly one control, so each call hides every
        /// control it does not name.
        /// </summary>
        public void GunSelectPanelButtons(bool buy = false, bool equip = false, bool upgrade = false , bool rent =false,
                                bool lockGun = false , bool equipped = false, bool freeUpgrade = false)
        {

            buyButton.gameObject.SetActive(buy);
            equipButton.gameObject.SetActive(equip);
            upgradeButton.gameObject.SetActive(upgrade);
            rentButton.gameObject.SetActive(rent);
            lockWeaponBuy.gameObject.SetActive(lockGun);
            equippedImage.gameObject.SetActive(equipped);
            freeUpgradeButton.gameObject.SetActive(freeUpgrade);

        }

        public void checkGoldCashImage(string gunName)
        {
            // An owned item gets the gold reward badge. An item not owned gets the cash badge,
            // unless upgradeLevel >= the entry count or the item is rented, in which case the
            // reward button is hidden. isFreeCash changes only when the button is shown, so in the
            // hidden case it keeps its previous value.
            if (DataManager.Instance.Gamedata.Unlockgun.Contains(gunName))
            {
                freeCashGold.gameObject.SetActive(true);
                freeCash.gameObject.SetActive(false);
                freeGold.gameObject.SetActive(true);
                isFreeCash = true;
            }
            else
            {
                gunWeaponUpgraders[gunName].LoadData();
                if (gunWeaponUpgraders[gunName].upgradeLevel >= gunWeaponUpgraders[gunName].weaponUpgardes.Count
                    || DataManager.Instance.Gamedata.RentgunsList.Contains(gunName))
                {
                    freeCashGold.gameObject.SetActive(false);
                }
                else
                {
                    freeCashGold.gameObject.SetActive(true);
                    freeCash.gameObject.SetActive(true);
                    freeGold.gameObject.SetActive(false);
                    isFreeCash = false;
                }
            }
        }

        /// <summary>
        /// Returns the index of _gunName plus or minus one, so the result may be -1 or equal to
        /// Count. The steppers wrap it. Example: "MK18" at index 2 gives 3 for next and 1 for
        /// previous.
        /// </summary>
        private int currentPrimaryGunNoInList(bool isPlusNo = true)
        {
            for (int i = 0; i < primaryWeaponList.Count; i++)
            {
                if (primaryWeaponList[i] == _gunName)
                {
                    if (isPlusNo)
                    {
                      return (i + 1);
                    }
                    else
                    {
                        return (i - 1);
                    }

                }
            }
            return 0;
        }

        /// <summary>
        /// Same index logic as currentPrimaryGunNoInList, over secondaryWeaponList.
        /// </summary>
        private int currentSecondaryGunNoInList(bool isPlusNo = true)
        {
            for (int i = 0; i < secondaryWeaponList.Count; i++)
            {
                if (secondaryWeaponList[i] == _gunName)
                {
                    if (isPlusNo)
                    {
                        return (i + 1);
                    }
                    else
                    {
                        return (i - 1);
                    }

                }
            }
            return 0;
        }

        /// <summary>
        /// Same index logic, over equipmentsItemList. NextGunButtonSelect and
        /// PreviousGunButtonSelect do the wrapping inline.
        /// </summary>
        private int currentEquipmentItemNoInList(bool isPlusNo = true)
        {
            for (int i = 0; i < equipmentsItemList.Count; i++)
            {
                if (equipmentsItemList[i] == _gunName)
                {
                    if (isPlusNo)
                    {
                        return (i + 1);
                    }
                    else
                    {
                        return (i - 1);
                    }

                }
            }
            return 0;
        }

        /// <summary>
        /// Tints each category tab and its label. Callers pass the selected colour for the active
        /// tab and white for the other two.
        /// </summary>
        public void HeaddingButtonManager(Color _primary, Color _secondary, Color _equipment)
        {
            primaryWeapon.image.color = _primary;
            primaryText.color = _primary;
            secondaryWeapon.image.color = _secondary;
            secondaryText.color = _secondary;
            equipment.image.color = _equipment;
            equipmenText.color = _equipment;
        }

        private void GunInformationTableSet(string gunName)
        {
            // LoadData runs first so the level and parameters read below are current.
            gunWeaponUpgraders[gunName].LoadData();
            
            // The four stat rows and the level row are hidden for equipment. The level row is
            // shown again further down only when entries exist.
            power.transform.parent.gameObject.SetActive(weaponTypeKey != "Equipment");
            clip.transform.parent.gameObject.SetActive(weaponTypeKey != "Equipment");
            fireRate.transform.parent.gameObject.SetActive(weaponTypeKey != "Equipment");
            reload.transform.parent.gameObject.SetActive(weaponTypeKey != "Equipment");
            gunUpgradeLevelNo.transform.parent.gameObject.SetActive(weaponTypeKey != "Equipment");
            if (weaponTypeKey != "Equipment")
            {
                // The power bar is inverted so that a lower killTime fills more. Example:
                // killTimeAbsolute 10 and killTime 3 give 7. The clip bar's maximum is the last
                // level's clip size, so it shows progress toward the final level.
                power.value     = DataManager.Instance.killTimeAbsolute - gunWeaponUpgraders[gunName].GetCurrentLevelUpgradeParameters().killTime;
                clip.maxValue   = gunWeaponUpgraders[gunName].GetlastLevelUpgradeParameters().clipsize;
                clip.value      = gunWeaponUpgraders[gunName].GetCurrentLevelUpgradeParameters().clipsize;
                fireRate.value  = gunWeaponUpgraders[gunName].GetCurrentLevelUpgradeParameters().fireRate;
                reload.value    = gunWeaponUpgraders[gunName].GetCurrentLevelUpgradeParameters().reloadSpeed;

                // Next-level values exist only while upgradeLevel + 1 < the entry count. At the
                // last level, the second sliders repeat the current values.
                if (gunWeaponUpgraders[gunName].upgradeLevel + 1 < gunWeaponUpgraders[gunName].weaponUpgardes.Count)
                {
                    power2.value        = DataManager.Instance.killTimeAbsolute - gunWeaponUpgraders[gunName].GetNextUpgradeParameters().killTime;
                    clip2.maxValue = gunWeaponUpgraders[gunName].GetlastLevelUpgradeParameters().clipsize;
                    clip2.value   = gunWeaponUpgraders[gunName].GetNextUpgradeParameters().clipsize;
                    fireRate2.value        = gunWeaponUpgraders[gunName].GetNextUpgradeParameters().fireRate;
                    reload2.value       = gunWeaponUpgraders[gunName].GetNextUpgradeParameters().reloadSpeed;

                    if(DataManager.Instance.Gamedata.FreeGunUpgrade > 0)
                    {
                       freeUpgradeValue.text = ": " + DataManager.Instance.Gamedata.FreeGunUpgrade;
                    }
                    else
                    {
                        gunUpgradePrice.text = " " + gunWeaponUpgraders[gunName].GetNextUpgradeParameters().price;
                    }
                }
                else
                {
                    power2.value    = DataManager.Instance.killTimeAbsolute - gunWeaponUpgraders[gunName].GetCurrentLevelUpgradeParameters().killTime;
                    clip2.maxValue = gunWeaponUpgraders[gunName].GetlastLevelUpgradeParameters().clipsize;
                    clip2.value = gunWeaponUpgraders[gunName].GetCurrentLevelUpgradeParameters().clipsize;
                    fireRate2.value = gunWeaponUpgraders[gunName].GetCurrentLevelUpgradeParameters().fireRate;
                    reload2.value = gunWeaponUpgraders[gunName].GetCurrentLevelUpgradeParameters().reloadSpeed;
                }

                // The level is shown one-based. upgradeLevel 0 with 5 entries shows "1/5".
                gunUpgradeLevelNo.text  = string.Empty + (gunWeaponUpgraders[gunName].upgradeLevel + 1) + "/" +
                                                       gunWeaponUpgraders[gunName].weaponUpgardes.Count;
                gunUpgradeLevelNo.transform.parent.gameObject.SetActive(gunWeaponUpgraders[gunName].weaponUpgardes.Count != 0);
                gunRentPrice.text       = " " + gunWeaponUpgraders[gunName].weaponUnlockParameters.rentPrice;
            }
            // The display name comes from DataManager's spacevalaNam map by item key, not from the
            // key itself.
            gunNameText.text        = string.Empty + DataManager.Instance.spacevalaNam[gunName];
            gunBuyPrice.text        = " " + gunWeaponUpgraders[gunName].weaponUnlockParameters.price;
        }

        private void GunLockedIndicator(string gunName)
        {

            // The medal sprite loaded here into lockWeaponLevelShield is unloaded in OnDisable.
            int level = gunWeaponUpgraders[gunName].weaponUnlockParameters.fixedLevel;
                lockWeaponLevel.text            = string.Empty + level;
                MainMenuManager.Instance.LoadSprite(lockWeaponLevelShield, "LevelMedals/" + level );
            
        }

        private void ShowRentTimerText(string gunName)
        {
            // For a rented gun with a saved "unlocktime" key, the full timer circle is shown and
            // the countdown starts from the stored DateTime. For a rented gun with no key, the
            // visibility is left as it was. A gun that is not rented always hides the rent timer.
            if (DataManager.Instance.Gamedata.RentgunsList.Contains(gunName))
            {
                if (ES2.Exists("unlocktime" + gunName))
                {
                    rentTimer.gameObject.SetActive(true);
                    rentTimerCircle.fillAmount = 1;
                    rentTimerCircle.gameObject.SetActive(true);
                    checkRentTimer.StartRentTime(DataManager.Instance.LoadData<DateTime>("unlocktime" + gunName), gunName);
                }
            }
            else
            {
                rentTimer.gameObject.SetActive(false);
                rentTimerCircle.gameObject.SetActive(false);
            }
        }

        private void ShowUpgradeTimerText(string gunName)
        {
            // The circle is hidden first, so a gun with no running upgrade never keeps the
            // previous gun's timer. When a timer runs, the instant-delivery label shows the same
            // price that OnInstantDeliveryButtonPressed deducts.
            upgradeTimerCircle.gameObject.SetActive(false);
            if (DataManager.Instance.Gamedata.Unlockgun.Contains(gunName) && ES2.Exists("unlockupgradetime" + gunName))
            {
                checkUpgradeTimer.StartRentTime(DataManager.Instance.LoadData<DateTime>("unlockupgradetime" + gunName), gunName);
                instantDeliveryPrice.text = string.Empty + gunWeaponUpgraders[gunName].GetNextUpgradeParameters().price;
            }
        }
    }

}
