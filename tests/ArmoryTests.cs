using System.Linq;
using Host;
using torrelio.ui.mazemilitia;
using Xunit;

namespace Tests
{
    public class ArmoryTests
    {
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
            Run.Start();
            WeaponUpgradeDataHolder table = WeaponUpgradeDataHolder.Instance;
            foreach (string gun in Guns)
            {
                WeaponUpgradeData data = table.GetWeaponUpgradeDataOf(gun);
                Assert.Equal(gun, data.name);
                Assert.Same(data, table.GetWeaponUpgradeDataOf(data.weaponId));
            }
            Assert.Null(table.GetWeaponUpgradeDataOf("NoSuchGun"));
            Assert.Equal(WeaponCategory.Secondary, table.GetCategoryOfWeapon("Glock19"));
            Assert.Equal(WeaponCategory.None, table.GetCategoryOfWeapon("NoSuchGun"));
            Assert.Contains("P26", table.GetWeaponsAtLevel(1));
            Assert.DoesNotContain("AKM", table.GetWeaponsDownAtLevel(10));
            Assert.Contains("AKM", table.GetWeaponsDownAtLevel(11));
        }

        [Fact]
        public void AGunsAmmoIsSeededOnceAndItsUpgradeLevelStopsAtTheLastOne()
        {
            Run.Start();
            GunWeaponUpgrader grenade = new GunWeaponUpgrader("FragGrenade");
            grenade.Awake();
            Assert.Equal(3, grenade.ammo);
            DataManager.Instance.Gamedata.ammoCount["FragGrenade"] = 1;
            grenade.LoadData();
            Assert.Equal(1, grenade.ammo);

            GunWeaponUpgrader gun = new GunWeaponUpgrader("AKM");
            gun.Awake();
            Assert.Equal(-1, gun.upgradeLevel);
            Assert.Same(gun.defaultParameters, gun.GetCurrentLevelUpgradeParameters());
            for (int i = 0; i < 5; i++) gun.GotoNextUpgrade();
            Assert.Equal(2, gun.upgradeLevel);
            Assert.Equal(2, DataManager.Instance.Gamedata.upgradeLevel["AKM"]);
            Assert.Same(gun.GetlastLevelUpgradeParameters(), gun.GetNextUpgradeParameters());
        }
    }
}
