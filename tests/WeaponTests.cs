using System.Linq;
using Host;
using Ixnenor.MazeMilitia.Gameplaycode;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using MatchManager = Ixnenor.MazeMilitia.Gameplaycode.GameManager;

namespace Tests
{
    public class WeaponTests
    {
        static GameHost host;

        /// <summary>A LAN death match hosted here with the save data made ready first, and a second device's player, Bob.</summary>
        static (PlayerManager player, PlayerManager bob) Match(System.Action<torrelio.ui.mazemilitia.GameData> save = null)
        {
            (PlayerManager player, PlayerManager bob) match = DamageTests.Match(save: save);
            host = DamageTests.host;
            return match;
        }

        static void Press(string button, float seconds = 0f)
        {
            host.Execute("key " + button + " 1");
            if (seconds > 0f)
                host.Execute("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
            host.Execute("key " + button + " 0");
        }

        [Fact]
        public void AShotFromBobsGunTakesItsDamageFromTheLocalPlayerAndTheLocalPlayersShotReachesBob()
        {
            (PlayerManager player, PlayerManager bob) = Match();
            bob.transform.LookAt(player.transform);
            host.Execute("lan-send Bob CmdSendWeaponFire");
            host.Execute("wait 0.5");
            float damage = WeaponUpgradeDataHolderDamage("P26");
            // Health comes back at a point a second meanwhile.
            Assert.InRange(player.playerHealth.Health, 100f - damage, 100f - damage + 1f);

            // Bob is another device's player: the local shot hands him its damage, which his own device applies.
            player.transform.LookAt(bob.transform);
            Press("CnFire");
            Assert.Equal(player.transform, bob.playerHealth.GetLastAmmoShooter().transform);
            Assert.Equal(100f, bob.playerHealth.Health);
        }

        static float WeaponUpgradeDataHolderDamage(string gun)
        {
            return torrelio.ui.mazemilitia.WeaponUpgradeDataHolder.Instance.GetWeaponUpgradeDataOf(gun).defaultParameters.damage;
        }

        [Fact]
        public void FiringSpendsTheClipReloadFillsItFromTheReserveAndTheSwitchButtonTakesTheSecondary()
        {
            (PlayerManager player, PlayerManager bob) = Match();
            WeaponCommonProperties gun = player.weaponManager.currentWeapon;
            Assert.Equal("P26", gun.weaponName);
            Assert.Equal((30, 90), (gun.CurrentAmmo, gun.TotalAmmo));
            Press("CnFire", 0.3f);
            int left = gun.CurrentAmmo;
            Assert.InRange(left, 1, 29);
            Assert.Equal(left + "/90", GameHost.Find("MainMenuCanvas/InGamePlayUI/GunStatus/ammoText").GetComponent<Text>().text);

            Press("CnReload");
            Assert.False(player.weaponManager.weaponselector.CanSwitch);
            Press("CnCycleWeapons");
            Assert.Equal("P26", player.weaponManager.currentWeapon.weaponName);
            host.Execute("wait 2");
            Assert.Equal((30, 90 - (30 - left)), (gun.CurrentAmmo, gun.TotalAmmo));

            Press("CnCycleWeapons");
            Assert.Equal("Glock19", player.weaponManager.currentWeapon.weaponName);
        }

        [Fact]
        public void AnEmptyGunWithNoReserveClicksAndItsCountsStayAtZero()
        {
            (PlayerManager player, PlayerManager bob) = Match();
            WeaponCommonProperties gun = player.weaponManager.currentWeapon;
            gun.UpdateAmmoCount(2, 0);
            gun.OnAmmoCountUpdated(2, 0);
            Press("CnFire", 1f);
            host.Execute("wait 2");
            Assert.Equal((0, 0), (gun.CurrentAmmo, gun.TotalAmmo));
            Assert.NotNull(AudioManager.Instance.transform.Find("dryfire"));
        }

        [Fact]
        public void AThrownGrenadeUsesOneOfTheSavedGrenadesAndExplodesAfterItsFuse()
        {
            (PlayerManager player, PlayerManager bob) = Match(save => save.ammoCount["FragGrenade"] = 2);
            Assert.Equal(2, player.weaponManager.weaponselector.grenade);
            Press("CnThrowGrenade");
            host.Execute("wait 1.2");
            Assert.Equal(1, player.weaponManager.weaponselector.grenade);
            Assert.Equal(1, torrelio.ui.mazemilitia.DataManager.Instance.LoadData<System.Collections.Generic.Dictionary<string, int>>("amc")["FragGrenade"]);
            grenade thrown = Object.FindObjectsOfType<grenade>().Single();
            host.Execute("wait 3.5");
            Assert.False(thrown.gameObject.activeSelf);
            Assert.Single(Object.FindObjectsOfType<explosionForce>());
        }

        [Fact]
        public void ARocketFliesUntilItHitsAndExplodesThere()
        {
            (PlayerManager player, PlayerManager bob) = Match(save => save.equipedPrimaryGunName = "RPG7");
            Assert.Equal("RPG7", player.weaponManager.currentWeapon.weaponName);
            Press("CnFire");
            host.Execute("wait 0.2");
            rocket flying = Object.FindObjectsOfType<rocket>().Single();
            Assert.True(flying.transform.position.z > player.transform.position.z + 2f);
            host.Execute("wait 1");
            Assert.False(flying.gameObject.activeSelf);
            Assert.Single(Object.FindObjectsOfType<explosionForce>());
        }

        [Fact]
        public void AClipPickedUpAddsItsRoundsToItsGunAndTheFKeyFires()
        {
            (PlayerManager player, PlayerManager bob) = Match();
            WeaponCommonProperties gun = player.weaponManager.weapons["P26"];
            player.transform.position = GameHost.Find(MatchManager.Instance.maze.name + "/AmmoClip").transform.position;
            host.Execute("wait 0.2");
            Assert.Equal(120, gun.TotalAmmo);

            Press("F");
            host.Execute("wait 0.2");
            Assert.Equal(29, gun.CurrentAmmo);
        }

        [Fact]
        public void AGunHitsAsHardAsItsUpgradeLevelAndALevelTheTableLacksTakesTheDefault()
        {
            (PlayerManager player, PlayerManager bob) = Match(save => save.upgradeLevel["P26"] = 1);
            torrelio.ui.mazemilitia.WeaponUpgradeData p26 = torrelio.ui.mazemilitia.WeaponUpgradeDataHolder.Instance.GetWeaponUpgradeDataOf("P26");
            Assert.Equal(p26.weaponUpgradeParameters[1].damage, player.weaponManager.currentWeapon.Damage);

            // Bob's device says which level his gun is at; 255 is "not upgraded".
            byte id = player.weaponManager.currentWeapon.weaponId;
            bob.weaponManager.OnWeaponChangedListener(id, 2);
            Assert.Equal(p26.weaponUpgradeParameters[2].damage, bob.weaponManager.currentWeapon.Damage);
            bob.weaponManager.OnWeaponChangedListener(id, 255);
            Assert.Equal(p26.defaultParameters.damage, bob.weaponManager.currentWeapon.Damage);
        }

        [Fact]
        public void AShotgunsPelletsStopAtItsRange()
        {
            (PlayerManager player, PlayerManager bob) = Match();
            bob.weaponManager.OnWeaponChangedListener(bob.weaponManager.weapons["Remington"].weaponId, 255);
            bob.transform.position = player.transform.position + new Vector3(0f, 0f, 40f);
            bob.transform.LookAt(player.transform);
            host.Execute("lan-send Bob CmdSendWeaponFire");
            host.Execute("wait 0.5");
            Assert.Equal(100f, player.playerHealth.Health);

            // In range and near enough that the pellet's spread cannot miss.
            bob.transform.position = player.transform.position + new Vector3(0f, 0f, 4f);
            bob.transform.LookAt(player.transform);
            host.Execute("lan-send Bob CmdSendWeaponFire");
            host.Execute("wait 0.5");
            Assert.True(player.playerHealth.Health < 100f);
        }
    }
}
