/*
 * Drives the main menu's armory through the test host and checks what the screen shows, what each
 * purchase, rental, equip and upgrade costs and changes, and what gets saved. Each screen test
 * starts a fresh host through OpenArmory, which stores it in the static host field. The test then
 * presses buttons by path with Tap; the host's reply to each press must start with "called". Taps
 * and direct GunSelectButton calls change the gun on show, and the asserts read texts, active
 * flags, GameData fields and the values kept under DataManager and ES2 keys. A timer is ended by
 * saving a past UTC time under its key and letting the host wait. The last three tests check the
 * weapon table, the per-gun upgrader and a gun's ammo without the menu.
 */
using System;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using Host;
using torrelio.ui.mazemilitia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ArmoryTests
    {
        const string Armory = "MainMenuCanvas/GunSelect/";

        /// <summary>
        /// Every test in the class shares this field, and each OpenArmory replaces it. Tap sends
        /// its commands to whichever host was started last.
        /// </summary>
        static GameHost host;
        /// <summary>
        /// The getter reads DataManager.Instance on each use, so it always gives the game data of
        /// the latest host.
        /// </summary>
        static GameData Data { get { return DataManager.Instance.Gamedata; } }

        /// <summary>The main menu, a player at that level with that cash, gold and free upgrades, and the armory opened.</summary>
        static GunSelectScripts OpenArmory(int level = 1, int cash = 0, int gold = 0, int freeUpgrades = 0)
        {
            // Level, cash and gold go to Run.ToMainMenu. The free upgrades are set on the game
            // data only once the menu is up.
            host = Run.ToMainMenu(level, cash, gold);
            Data.FreeGunUpgrade = freeUpgrades;
            // An empty screen prefix makes the path absolute, because the armory button sits under
            // MainMenuUi and not under GunSelect.
            Tap("MainMenuCanvas/MainMenuUi/ArmoryButton", "");
            return MainMenuManager.Instance.gunSelectScript;
        }

        /// <summary>
        /// For example, Tap("NextButton") sends "call MainMenuCanvas/GunSelect/NextButton
        /// Button.onClick". Any reply that does not start with "called" fails the test at once.
        /// </summary>
        static void Tap(string button, string screen = Armory) { Assert.StartsWith("called", host.Execute("call " + screen + button + " Button.onClick")); }
        static string TextOf(string path) { return GameHost.Find(Armory + path).GetComponent<Text>().text; }
        /// <summary>
        /// activeSelf reflects only the object's own flag, so an object counted as shown may still
        /// sit under a hidden parent.
        /// </summary>
        static bool Shown(string path) { return GameHost.Find(Armory + path).activeSelf; }

        /// <summary>
        /// Reads back the list stored under the key, such as "ugun" for bought guns or "rgun" for
        /// rented ones, so the check covers the save and not just GameData.
        /// </summary>
        static bool Saved(string key, string item) { return DataManager.Instance.LoadData<System.Collections.Generic.List<string>>(key).Contains(item); }

        [Fact]
        public void BrowsingShowsEachGunsStatsPriceAndTheButtonsItsStateAllows()
        {
            OpenArmory();
            // Opening the armory hides the main menu's own panel.
            Assert.False(GameHost.Find("MainMenuCanvas/MainMenuUi").activeSelf);
            // A new player starts on P26, already equipped. Its clip stat reads 30, and only the
            // equipped mark and the upgrade button show.
            Assert.Equal("P26", TextOf("gunNameText"));
            Assert.Equal("SMG", TextOf("gunClassText"));
            Assert.Equal(30, GameHost.Find(Armory + "Stats/Clip/Now").GetComponent<Slider>().value);
            Assert.True(Shown("equippedImage") && Shown("UpgradeButton"));
            Assert.False(Shown("BuyButton") || Shown("EquipButton"));

            Tap("NextButton");
            Assert.Equal("IWI X95", TextOf("gunNameText"));
            // The price text carries a leading space. The X95 needs level 2, so at level 1 it
            // shows the lock with that level and the rent button instead of buy.
            Assert.Equal(" 4000", TextOf("gunBuyPrice"));
            Assert.Equal("2", TextOf("lockWeaponLevel"));
            Assert.True(Shown("lockWeaponBuy") && Shown("RentButton"));
            Assert.False(Shown("BuyButton"));

            Tap("SecondaryTab");
            Assert.Equal("Glock 19", TextOf("gunNameText"));
            // Equipment shows its stock as x3, has no Power stat and can be bought at level 1.
            Tap("EquipmentTab");
            Assert.Equal("Frag Grenade", TextOf("gunNameText"));
            Assert.Equal("x3", TextOf("explosiveAmmo"));
            Assert.True(Shown("BuyButton"));
            Assert.False(Shown("Stats/Power"));
        }

        [Fact]
        public void PagingSkipsSpecialGunsUntilTheyAreUnlockedAndWrapsAround()
        {
            GunSelectScripts guns = OpenArmory();
            // Going back from the first gun wraps around to 50Caliber while the special guns are
            // still locked.
            Tap("PreviousButton");
            Assert.Equal("50Caliber", guns._gunName);
            Tap("NextButton");
            Assert.Equal("P26", guns._gunName);

            // Once this special gun is unlocked, going back from P26 lands on it instead.
            Data.Unlockgun.Add("SpecialTsKIBS00SVU", true);
            Tap("PreviousButton");
            Assert.Equal("SpecialTsKIBS00SVU", guns._gunName);
        }

        [Fact]
        public void ALevelLocksAGunUntilTheLevelAndRentOpensThreeLevelsBefore()
        {
            // At level 5, CQ16 is above the player's level but close enough to rent. Remington can
            // be bought or rented. Saiga is too far above for either.
            GunSelectScripts guns = OpenArmory(level: 5);
            // GunSelectButton shows a gun by its id without paging to it.
            guns.GunSelectButton("CQ16");
            Assert.True(Shown("lockWeaponBuy") && Shown("RentButton"));
            guns.GunSelectButton("Remington");
            Assert.True(Shown("BuyButton") && Shown("RentButton"));
            Assert.False(Shown("lockWeaponBuy"));
            guns.GunSelectButton("Saiga");
            Assert.True(Shown("lockWeaponBuy"));
            Assert.False(Shown("RentButton") || Shown("BuyButton"));
        }

        [Fact]
        public void BuyingAGunTakesItsPriceUnlocksAndSavesItAndTooLittleCashOpensThePopup()
        {
            GunSelectScripts guns = OpenArmory(level: 2, cash: 5000);
            Tap("NextButton");
            Tap("BuyButton");
            // 5000 cash minus the X95's 4000 price leaves 1000, and the menu heading shows that
            // value too.
            Assert.Equal(1000, Data.Cash);
            Assert.Equal("1000", GameHost.Find("MainMenuCanvas/MainMenuHeading/cashText").GetComponent<Text>().text);
            // The bought gun is stored by its id, IWIX95, and not by its shown name, both in
            // GameData and under "ugun".
            Assert.True(Data.Unlockgun.Contains("IWIX95"));
            Assert.True(Saved("ugun", "IWIX95"));
            Assert.True(Shown("EquipButton"));
            Assert.True(Shown("AfterGunPurchase"));

            // Raising the level in the data lets HK45 show its buy button. With 1000 cash, the buy
            // opens the popup and changes nothing.
            Data.Level = 4;
            guns.GunSelectButton("HK45");
            Tap("BuyButton");
            Assert.True(GameHost.Find("MainMenuCanvas/NotEnoughCashPopup").activeSelf);
            Assert.Equal(1000, Data.Cash);
            Assert.False(Data.Unlockgun.Contains("HK45"));
        }

        [Fact]
        public void BuyingEquipmentAddsOneToItsAmmoForItsPrice()
        {
            OpenArmory(cash: 1000);
            Tap("EquipmentTab");
            Tap("BuyButton");
            // The grenade costs 500, so 1000 becomes 500, and its stock goes from the starting 3
            // to 4 in the text and in the "amc" save.
            Assert.Equal(500, Data.Cash);
            Assert.Equal(4, Data.ammoCount["FragGrenade"]);
            Assert.Equal("x4", TextOf("explosiveAmmo"));
            Assert.Equal(4, DataManager.Instance.LoadData<System.Collections.Generic.Dictionary<string, int>>("amc")["FragGrenade"]);
        }

        [Fact]
        public void ARentedGunIsEquippedUntilItsTimeEndsThenThePreviousGunComesBack()
        {
            OpenArmory(cash: 1000);
            Tap("NextButton");
            Tap("RentButton");
            // Renting the X95 takes 400 of the 1000 and equips the gun at once. It also puts the
            // gun in both the rented and the unlocked lists and schedules an expiry notification.
            Assert.Equal(600, Data.Cash);
            Assert.Equal("IWIX95", Data.equipedPrimaryGunName);
            Assert.True(Data.RentgunsList.Contains("IWIX95") && Data.Unlockgun.Contains("IWIX95"));
            Assert.Contains(NotificationManager.Scheduled, n => n.id == (int)TypedNotification.RendPeriodExpired);
            Assert.True(Shown("RentTimer"));

            // The rental ends at the UTC time saved under "unlocktime" plus the gun's id. Saving a
            // time one second in the past and letting the host take one short step makes the
            // armory find it expired.
            DataManager.Instance.SaveData(DateTime.UtcNow.AddSeconds(-1), "unlocktimeIWIX95");
            host.Execute("wait 0.1");
            // On expiry the gun leaves both lists and the rgun save, and P26, the gun equipped
            // before, is equipped again.
            Assert.Equal("P26", Data.equipedPrimaryGunName);
            Assert.False(Data.Unlockgun.Contains("IWIX95") || Data.RentgunsList.Contains("IWIX95"));
            Assert.False(Saved("rgun", "IWIX95"));
            Assert.True(Shown("RentButton"));
        }

        [Fact]
        public void EquippingSetsThePrimaryOrSecondaryGunAndSavesIt()
        {
            GunSelectScripts guns = OpenArmory();
            // The guns are unlocked in the data directly, so their equip buttons show without a
            // purchase.
            Data.Unlockgun.Add("MK18", true);
            Data.Unlockgun.Add("HK45", true);
            guns.GunSelectButton("MK18");
            Tap("EquipButton");
            Assert.Equal("MK18", Data.equipedPrimaryGunName);
            // Equipping a primary gun saves its id under "pgun".
            Assert.Equal("MK18", DataManager.Instance.LoadData<string>("pgun"));
            Assert.True(Shown("equippedImage"));

            Tap("SecondaryTab");
            guns.GunSelectButton("HK45");
            // The secondary gun is equipped through the upgrade popup's own handler, called
            // directly. That handler sets both the equipped and the pre-equipped secondary name.
            host.Execute("call " + Armory + "GunUpgradePopup GunUpgradePopup.EquipedButtonClick");
            Assert.Equal("HK45", Data.equipedSecondaryGunName);
            Assert.Equal("HK45", Data.preEquipedSecondaryGunName);
        }

        [Fact]
        public void UpgradingWithATokenOrGoldRaisesTheLevelAtOnceOrAfterItsTimer()
        {
            OpenArmory(gold: 200, freeUpgrades: 1);
            // The token is spent, no gold is taken and the popup opens, but the level is only 0 at
            // once. With no upgrade the level is -1, so 0 is the first upgrade, which the popup
            // shows as 1/3 after the host waits 3 seconds.
            Tap("FreeUpgradeButton");
            Assert.Equal(0, Data.upgradeLevel["P26"]);
            Assert.Equal(0, Data.FreeGunUpgrade);
            Assert.Equal(200, Data.Gold);
            Assert.True(Shown("GunUpgradePopup"));
            host.Execute("wait 3");
            Assert.Equal("1/3", TextOf("GunUpgradePopup/gunUpgradeLevelText"));

            // A gold upgrade takes 60 of the 200 but starts a timer instead of raising the level.
            // The level stays 0, the end time is stored under "unlockupgradetimeP26" and a weapon
            // upgrade notification is scheduled.
            Tap("UpgradeButton");
            Assert.Equal(140, Data.Gold);
            Assert.Equal(0, Data.upgradeLevel["P26"]);
            Assert.True(ES2.Exists("unlockupgradetimeP26"));
            Assert.Contains(NotificationManager.Scheduled, n => n.id == (int)TypedNotification.WeaponUpgrade);
            Assert.True(Shown("UpgradeTimerCircle/Skip10MinButton"));

            // Skipping completes the timed upgrade: the level becomes 1, the timer key is deleted
            // and the notification is cancelled.
            Tap("UpgradeTimerCircle/Skip10MinButton");
            Assert.Equal(1, Data.upgradeLevel["P26"]);
            Assert.False(ES2.Exists("unlockupgradetimeP26"));
            Assert.DoesNotContain(NotificationManager.Scheduled, n => n.id == (int)TypedNotification.WeaponUpgrade);

            // The next upgrade costs 100, taking gold from 140 to 40. With gold then set to 100,
            // instant delivery completes it to level 2 and uses all 100.
            Tap("UpgradeButton");
            Assert.Equal(40, Data.Gold);
            Data.Gold = 100;
            Tap("UpgradeTimerCircle/InstantDeliveryButton");
            Assert.Equal(2, Data.upgradeLevel["P26"]);
            Assert.Equal(0, Data.Gold);
        }

        [Fact]
        public void AGoldUpgradeOnATimerCompletesWhenItsTimeHasPassed()
        {
            OpenArmory(gold: 100);
            // The P26 entry at level 0 is reloaded by InitWeaponData and shown again by the tab
            // tap before the upgrade is pressed.
            Data.upgradeLevel.Add("P26", 0);
            MainMenuManager.Instance.gunSelectScript.InitWeaponData();
            Tap("PrimaryTab");
            Tap("UpgradeButton");
            Assert.True(ES2.Exists("unlockupgradetimeP26"));
            // Back-dating the stored end time completes the upgrade on the host's next step and
            // removes the key.
            DataManager.Instance.SaveData(DateTime.UtcNow.AddSeconds(-1), "unlockupgradetimeP26");
            host.Execute("wait 0.1");
            Assert.Equal(1, Data.upgradeLevel["P26"]);
            Assert.False(ES2.Exists("unlockupgradetimeP26"));
        }

        /// <summary>
        /// Every gun id the armory offers: the primary guns with their special versions, then the
        /// secondary guns, then the equipment.
        /// </summary>
        static readonly string[] Guns =
        {
            "P26", "IWIX95", "MK18", "KrissVector", "Remington", "M4Carbine", "CQ16", "Striker", "QBZ95", "Saiga", "AKM",
            "CompoundBow", "Crossbow", "MK3A1", "TwinBarrelM79", "TsKIBS00SVU", "RPG7", "PKPPECHENEG", "M61Vulcan", "50Caliber",
            "SpecialTwinBarrel", "SpecialTsKIBS00SVU", "Glock19", "HK45", "DesertEagle", "357Magnum", "TacticalShield",
            "Special357Magnum", "FragGrenade", "RemoteC4", "Medkit"
        };

        [Fact]
        public void TheWeaponTableHasEveryArmoryGunByNameAndByItsOwnId()
        {
            // Only a start is needed, because the table is read through its Instance without
            // opening any screen.
            Run.Start();
            WeaponUpgradeDataHolder table = WeaponUpgradeDataHolder.Instance;
            foreach (string gun in Guns)
            {
                // Each entry is found by its name and again by its weaponId, and both lookups must
                // return the very same object.
                WeaponUpgradeData data = table.GetWeaponUpgradeDataOf(gun);
                Assert.Equal(gun, data.name);
                Assert.Same(data, table.GetWeaponUpgradeDataOf(data.weaponId));
            }
            Assert.Null(table.GetWeaponUpgradeDataOf("NoSuchGun"));
            Assert.Equal(WeaponCategory.Secondary, table.GetCategoryOfWeapon("Glock19"));
            Assert.Equal(WeaponCategory.None, table.GetCategoryOfWeapon("NoSuchGun"));
            Assert.Contains("P26", table.GetWeaponsAtLevel(1));
            // AKM is missing from GetWeaponsDownAtLevel(10) but present at 11, which pins the
            // level where it first appears.
            Assert.DoesNotContain("AKM", table.GetWeaponsDownAtLevel(10));
            Assert.Contains("AKM", table.GetWeaponsDownAtLevel(11));

            // A gun added to the table whose id is not set yet is found by its name only.
            WeaponUpgradeDataHolder added = ScriptableObject.CreateInstance<WeaponUpgradeDataHolder>();
            added.weaponUpgradeDataList.Add(new WeaponUpgradeData { name = "NewGun", weaponCategory = WeaponCategory.Melee });
            // Glock19's entry is the same object as in the main table, now held by a second holder
            // as well.
            added.weaponUpgradeDataList.Add(table.GetWeaponUpgradeDataOf("Glock19"));
            Assert.Equal("Glock19", added.GetWeaponUpgradeDataOf("Glock19").name);
            // An unknown name still gives None in a holder that contains an entry without an id.
            Assert.Equal(WeaponCategory.None, added.GetCategoryOfWeapon("NoSuchGun"));
        }

        [Fact]
        public void AGunsAmmoIsSeededOnceAndItsUpgradeLevelStopsAtTheLastOne()
        {
            Run.Start();
            GunWeaponUpgrader grenade = new GunWeaponUpgrader("FragGrenade");
            // The upgrader is built from a gun id and set up by calling Awake by hand.
            grenade.Awake();
            // Awake seeds the grenade's stock at 3. Once the saved count is 1, LoadData reads 1,
            // so the seed does not overwrite a saved count.
            Assert.Equal(3, grenade.ammo);
            DataManager.Instance.Gamedata.ammoCount["FragGrenade"] = 1;
            grenade.LoadData();
            Assert.Equal(1, grenade.ammo);

            GunWeaponUpgrader gun = new GunWeaponUpgrader("AKM");
            gun.Awake();
            // With no saved level the upgrader sits at -1, and its current parameters are the
            // defaults.
            Assert.Equal(-1, gun.upgradeLevel);
            Assert.Same(gun.defaultParameters, gun.GetCurrentLevelUpgradeParameters());
            // Five steps from -1 stop at 2, the last level, and the level is written to the game
            // data. At the last level the next parameters are the last-level ones.
            for (int i = 0; i < 5; i++) gun.GotoNextUpgrade();
            Assert.Equal(2, gun.upgradeLevel);
            Assert.Equal(2, DataManager.Instance.Gamedata.upgradeLevel["AKM"]);
            Assert.Same(gun.GetlastLevelUpgradeParameters(), gun.GetNextUpgradeParameters());
        }

        [Fact]
        public void AGunsAmmoFillsTheClipFirstAndTheRestStaysInReserveAtItsUpgradeLevel()
        {
            Run.Start();
            // A bare component on a new GameObject, given its name and loaded by hand.
            Ixnenor.MazeMilitia.Gameplaycode.WeaponCommonProperties gun = new GameObject("Gun").AddComponent<Ixnenor.MazeMilitia.Gameplaycode.WeaponCommonProperties>();
            gun.weaponName = "P26";
            gun.LoadWeaponData();
            // P26 without upgrades holds 30 in the clip and 90 in reserve. Bought ammo goes only
            // to the reserve: 90 + 10 = 100.
            Assert.Equal((30, 90), (gun.CurrentAmmo, gun.TotalAmmo));
            gun.AddPurchasedAmmunition(10);
            Assert.Equal((30, 100), (gun.CurrentAmmo, gun.TotalAmmo));
            // Picking the weapon up sets both counts outright to the values passed.
            gun.YouPickedUpThisWeapon(5, 0);
            Assert.Equal((5, 0), (gun.CurrentAmmo, gun.TotalAmmo));

            DataManager.Instance.Gamedata.upgradeLevel.Add("P26", 2);
            gun.LoadWeaponData();
            // At upgrade level 2 the reload scales the clip and the reserve by the same factor,
            // 1.3: 30 becomes 39 and 90 becomes 117.
            Assert.Equal((39, 117, 2), (gun.CurrentAmmo, gun.TotalAmmo, gun.UpgradeLevel));
        }
    }
}
