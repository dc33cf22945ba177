/*
 * Checks weapons in the two-player LAN death match that DamageTests.Match sets up. It covers the
 * local player's shots, reloads, switching, pickups, grenades, rockets, remote C4 and medkits, and
 * the same weapons fired by the second player's device through lan-send commands. Match must run
 * first in every test because it sets the static host that Press, Tap and the waits use. Shots and
 * throws come from holding named input buttons with the host's key and axis commands. Results are
 * read from health, the last shooter, ammo counts, saved ammo and the objects left in the scene.
 */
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
        /// <summary>
        /// Set by Match from DamageTests.host; it is null until a test's first call to Match.
        /// </summary>
        static GameHost host;

        /// <summary>A LAN death match hosted here with the save data made ready first, and a second device's player, Bob.</summary>
        static (PlayerManager player, PlayerManager bob) Match(System.Action<torrelio.ui.mazemilitia.GameData> save = null)
        {
            (PlayerManager player, PlayerManager bob) match = DamageTests.Match(save: save);
            // DamageTests.Match does the set-up; this wrapper only keeps its host for the helpers
            // below.
            host = DamageTests.host;
            return match;
        }

        static void Press(string button, float seconds = 0f)
        {
            // Holds the button for the given seconds of frames; with zero seconds the release
            // follows in the next command, giving a single press.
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
            // The expected loss is the P26's default damage.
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
            // Reads the non-upgraded damage from the weapon table, the damage a gun with no
            // upgrade level deals.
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
            // Three tenths of a second of fire spends at least one round but not the whole clip.
            Assert.InRange(left, 1, 29);
            Assert.Equal(left + "/90", AmmoText());

            // A reload waits for the shot's animation to end.
            host.Execute("wait 0.2");
            Press("CnReload");
            // Switching is locked during a reload, so the cycle button below leaves the P26 in
            // hand.
            Assert.False(player.weaponManager.weaponselector.CanSwitch);
            Press("CnCycleWeapons");
            Assert.Equal("P26", player.weaponManager.currentWeapon.weaponName);
            host.Execute("wait 2");
            // The reload moves only the spent rounds from the reserve: with 25 left, the clip
            // refills to 30 and the reserve drops by 5 to 85.
            Assert.Equal((30, 90 - (30 - left)), (gun.CurrentAmmo, gun.TotalAmmo));
            // The aim object shows again once the reload has ended.
            Assert.True(player.weaponManager.weaponselector.aim.activeSelf);

            Press("CnCycleWeapons");
            Assert.Equal("Glock19", player.weaponManager.currentWeapon.weaponName);
            // The secondary keeps its own counts, and cycling back shows the primary's refilled
            // clip and reduced reserve.
            Assert.Equal("15/45", AmmoText());
            Press("CnCycleWeapons");
            Assert.Equal("30/" + (90 - (30 - left)), AmmoText());
        }

        static string AmmoText()
        {
            return GameHost.Find("MainMenuCanvas/InGamePlayUI/GunStatus/ammoText").GetComponent<Text>().text;
        }

        [Fact]
        public void AnEmptyGunWithNoReserveClicksAndItsCountsStayAtZero()
        {
            (PlayerManager player, PlayerManager bob) = Match();
            WeaponCommonProperties gun = player.weaponManager.currentWeapon;
            // Sets two rounds in the clip and none in reserve; the second call passes the same
            // counts to the ammo-updated handler.
            gun.UpdateAmmoCount(2, 0);
            gun.OnAmmoCountUpdated(2, 0);
            Press("CnFire", 1f);
            host.Execute("wait 2");
            // A second of fire spends both rounds, and after that the trigger only clicks. The
            // counts stop at zero, and the dry-fire sound sits under the audio manager.
            Assert.Equal((0, 0), (gun.CurrentAmmo, gun.TotalAmmo));
            Assert.NotNull(AudioManager.Instance.transform.Find("dryfire"));
        }

        [Fact]
        public void TheLastGrenadeLeavesThePlayersHandWhereHeStandsAndCountsHisHitOnBobAndBobsThrownHereFromHisPlaceIsCreditedToHim()
        {
            (PlayerManager player, PlayerManager bob) = Match(save => save.ammoCount["FragGrenade"] = 1);
            // The player walks away from where he spawned; his grenade leaves his hand there.
            host.Execute("axis CnVertical 1");
            host.Execute("wait 2");
            host.Execute("axis CnVertical 0");
            Press("CnThrowGrenade");
            host.Execute("wait 1.1");
            // The throw spends the last grenade both in the selector and in the saved ammo map.
            Assert.Equal(0, player.weaponManager.weaponselector.grenade);
            Assert.Equal(0, SavedAmmo("FragGrenade"));
            grenade thrown = Object.FindObjectsOfType<grenade>().Single();
            // The grenade is found within 4 units of where the player stands now.
            Assert.True(Vector3.Distance(player.transform.position, thrown.transform.position) < 4f);
            host.Execute("wait 2.5");
            // After 2.5 more seconds, bob is moved beside the grenade so its blast catches him.
            bob.transform.position = thrown.transform.position + player.transform.right;
            host.Execute("wait 1");
            Assert.False(thrown.gameObject.activeSelf);
            Assert.Single(Object.FindObjectsOfType<explosionForce>());
            // The single explosion credits the hit on bob to the local player.
            Assert.Equal(player.transform, bob.playerHealth.GetLastAmmoShooter().transform);

            // Bob, his launcher in hand, throws a grenade from beside him: it is thrown here from there, his launcher does
            // not fire, and the player's wound from it is his.
            torrelio.ui.mazemilitia.DataManager.Instance.Gamedata.ammoCount["FragGrenade"] = 3;
            host.Execute("lan-send Bob CmdSendWeaponChanged 16 255");
            Vector3 origin = bob.transform.position + bob.transform.forward;
            // The throw message carries origin and direction as comma-joined x,y,z triples from
            // Xyz, separated by a space.
            host.Execute("lan-send Bob CmdThrowGreandeParam " + Xyz(origin) + " " + Xyz(bob.transform.forward));
            host.Execute("wait 1.2");
            // The remote throw leaves the local saved grenade count at 3.
            Assert.Equal(3, torrelio.ui.mazemilitia.DataManager.Instance.Gamedata.ammoCount["FragGrenade"]);
            Assert.Empty(Object.FindObjectsOfType<rocket>());
            thrown = Object.FindObjectsOfType<grenade>().Single();
            Assert.True(Vector3.Distance(origin, thrown.transform.position) < 2f);
            host.Execute("wait 2.3");
            player.transform.position = thrown.transform.position + player.transform.right;
            host.Execute("wait 1");
            Assert.False(thrown.gameObject.activeSelf);
            // The blast takes more than 10 health and is credited to bob.
            Assert.True(player.playerHealth.Health < 90f);
            Assert.Equal(bob.transform, player.playerHealth.GetLastAmmoShooter().transform);
        }

        static string Xyz(Vector3 v)
        {
            // Invariant formatting keeps decimal points, so the commas stay the only separators
            // between components.
            return System.FormattableString.Invariant($"{v.x},{v.y},{v.z}");
        }

        static int SavedAmmo(string item)
        {
            // Reads the saved ammo map under the key amc; an item missing from the map makes the
            // indexer throw KeyNotFoundException.
            return torrelio.ui.mazemilitia.DataManager.Instance.LoadData<System.Collections.Generic.Dictionary<string, int>>("amc")[item];
        }

        [Fact]
        public void ARocketFliesUntilItHitsAndExplodesThereAndTheReloadButtonRefillsTheClip()
        {
            (PlayerManager player, PlayerManager bob) = Match(save => { save.equipedPrimaryGunName = "RPG7"; save.upgradeLevel["RPG7"] = 0; });
            WeaponCommonProperties gun = player.weaponManager.currentWeapon;
            Assert.Equal("RPG7", gun.weaponName);
            Press("CnFire");
            host.Execute("wait 0.2");
            rocket flying = Object.FindObjectsOfType<rocket>().Single();
            // 0.2 s after firing, the rocket is more than 2 units further along z than the player,
            // so it has flown forward from the launcher.
            Assert.True(flying.transform.position.z > player.transform.position.z + 2f);
            host.Execute("wait 1");
            Assert.False(flying.gameObject.activeSelf);
            // Within another second it has hit, gone inactive and left exactly one explosion.
            Assert.Single(Object.FindObjectsOfType<explosionForce>());

            // Upgraded once, its clip holds two rockets.
            Assert.Equal(1, gun.CurrentAmmo);
            // One rocket spent leaves 1; after the reload and a 3-second wait the clip is full
            // again at 2.
            Press("CnReload");
            host.Execute("wait 3");
            Assert.Equal(2, gun.CurrentAmmo);
        }

        [Fact]
        public void AClipIsPickedUpOnceAddingItsRoundsToItsGunAndTheFKeyFires()
        {
            (PlayerManager player, PlayerManager bob) = Match();
            WeaponCommonProperties gun = player.weaponManager.weapons["P26"];
            GameObject clip = GameHost.Find("Bullet/AmmoClip001");
            Vector3 start = player.transform.position;
            // Visits the clip, walks back to the start, then returns to the clip's spot; the
            // second visit must add nothing.
            foreach (Vector3 place in new[] { clip.transform.position, start, clip.transform.position })
            {
                player.transform.position = place;
                host.Execute("wait 0.2");
            }
            // The reserve grows from 90 to 120, so the clip adds 30 rounds, only once, and the
            // clip hides.
            Assert.Equal(120, gun.TotalAmmo);
            Assert.False(clip.activeSelf);

            Press("F");
            host.Execute("wait 0.2");
            // The F key fires one round from the full clip of 30.
            Assert.Equal(29, gun.CurrentAmmo);
        }

        [Fact]
        public void AGunHitsAsHardAsItsUpgradeLevelAndALevelTheTableLacksTakesTheDefault()
        {
            (PlayerManager player, PlayerManager bob) = Match(save => save.upgradeLevel["P26"] = 1);
            torrelio.ui.mazemilitia.WeaponUpgradeData p26 = torrelio.ui.mazemilitia.WeaponUpgradeDataHolder.Instance.GetWeaponUpgradeDataOf("P26");
            // Upgrade level 1 in the save selects entry 1 of the upgrade table.
            Assert.Equal(p26.weaponUpgradeParameters[1].damage, player.weaponManager.currentWeapon.Damage);

            // Bob's device says which level his gun is at; 255 is "not upgraded".
            byte id = player.weaponManager.currentWeapon.weaponId;
            bob.weaponManager.OnWeaponChangedListener(id, 2);
            // OnWeaponChangedListener takes the weapon id and the level; level 2 selects entry 2.
            Assert.Equal(p26.weaponUpgradeParameters[2].damage, bob.weaponManager.currentWeapon.Damage);
            bob.weaponManager.OnWeaponChangedListener(id, 255);
            Assert.Equal(p26.defaultParameters.damage, bob.weaponManager.currentWeapon.Damage);
        }

        [Fact]
        public void AShotgunsPelletsStopAtItsRange()
        {
            (PlayerManager player, PlayerManager bob) = Match();
            // Bob switches to the Remington with no upgrade.
            bob.weaponManager.OnWeaponChangedListener(bob.weaponManager.weapons["Remington"].weaponId, 255);
            bob.transform.position = player.transform.position + new Vector3(0f, 0f, 40f);
            bob.transform.LookAt(player.transform);
            host.Execute("lan-send Bob CmdSendWeaponFire");
            host.Execute("wait 0.5");
            // At 40 units no pellet arrives, so health stays full.
            Assert.Equal(100f, player.playerHealth.Health);

            // In range and near enough that the pellet's spread cannot miss.
            bob.transform.position = player.transform.position + new Vector3(0f, 0f, 4f);
            bob.transform.LookAt(player.transform);
            host.Execute("lan-send Bob CmdSendWeaponFire");
            host.Execute("wait 0.5");
            Assert.True(player.playerHealth.Health < 100f);
        }

        [Theory]
        [InlineData("M61Vulcan")]
        [InlineData("Remington")]
        public void TheMinigunAndAShotgunFireAtTheWeaponTablesRateAndHit(string name)
        {
            (PlayerManager player, PlayerManager bob) = Match(save => save.equipedPrimaryGunName = name);
            WeaponCommonProperties gun = player.weaponManager.currentWeapon;
            player.transform.LookAt(bob.transform);
            int before = gun.CurrentAmmo;
            // The minigun fires only while aim keeps its barrels spinning.
            host.Execute("key CnAim 1");
            Press("CnFire", 1f);
            host.Execute("key CnAim 0");
            // A shot waits for the first frame after its interval: at 30 frames a second the minigun's 1/20 s is 1/15 s.
            float rate = torrelio.ui.mazemilitia.WeaponUpgradeDataHolder.Instance.GetWeaponUpgradeDataOf(name).defaultParameters.fireRate;
            // Firing lasts one second, so the rate bounds the rounds spent: at least three
            // quarters of it, allowing for frame rounding, and at most one more, for the shot on
            // the press. For a fireRate of 20, the bounds are 15 and 21.
            Assert.InRange(before - gun.CurrentAmmo, rate * 3 / 4, rate + 1);
            Assert.Equal(player.gameObject, bob.playerHealth.GetLastAmmoShooter());
            // Aim let go, the minigun's barrels wind down and their servo falls silent.
            host.Execute("wait 3");
            // Comparing with true also passes when no servosound object exists, because the
            // null-conditional then yields null.
            Assert.NotEqual(true, AudioManager.Instance.transform.Find("servosound")?.GetComponent<AudioSource>().isPlaying);
        }

        [Theory]
        [InlineData("P26")]
        [InlineData("TsKIBS00SVU")]
        [InlineData("CompoundBow")]
        public void AimingNarrowsTheSpreadOfTheGunsShots(string name)
        {
            (PlayerManager player, PlayerManager bob) = Match(save => save.equipedPrimaryGunName = name);
            // Each gun's raycastfire sits under the FPS camera as Shot followed by the gun name.
            raycastfire shot = player.fpsCamera.transform.Find("Shot" + name).GetComponent<raycastfire>();
            host.Execute("wait 0.2");
            // The spread is read after 0.2 s without aim, then again 0.2 s after aim is held.
            float spread = shot.Inaccuracy;
            host.Execute("key CnAim 1");
            host.Execute("wait 0.2");
            Assert.True(shot.Inaccuracy < spread);
        }

        [Fact]
        public void ARocketsShotGoesToTheOtherDeviceFromItsLauncherAndBobsRocketFliesHereAndHits()
        {
            (PlayerManager player, PlayerManager bob) = Match(save => save.equipedPrimaryGunName = "RPG7");
            Vector3 origin = Vector3.zero, look = Vector3.zero;
            // The handler captures the origin and look direction that the local launcher sends for
            // its rocket.
            player.GetComponent<WeaponManagerUnet>().EventThrowGrenadeParam += (o, l) => (origin, look) = (o, l);
            Press("CnFire");
            Assert.True(Vector3.Distance(origin, player.transform.position) < 2f);
            // The rocket leaves from within 2 units of the player, along his exact forward
            // direction.
            Assert.Equal(player.transform.forward, look);

            // Bob's device fires his rocket from near him toward the local player: its fire event, then its place and direction.
            host.Execute("wait 2");
            bob.weaponManager.OnWeaponChangedListener(bob.weaponManager.weapons["RPG7"].weaponId, 255);
            host.Execute("lan-send Bob CmdSendWeaponFire");
            // The origin is one unit above bob, and the direction is the unit vector from him to
            // the player.
            host.Execute("lan-send Bob CmdThrowGreandeParam " + Xyz(bob.transform.position + Vector3.up) + " " + Xyz((player.transform.position - bob.transform.position).normalized));
            host.Execute("wait 1");
            Assert.True(player.playerHealth.Health < 100f);
            Assert.Equal(bob.gameObject, player.playerHealth.GetLastAmmoShooter());
        }

        [Fact]
        public void AWeaponLyingInTheMazeIsTakenOnContactAndTheSwitchButtonTakesIt()
        {
            (PlayerManager player, PlayerManager bob) = Match();
            string pickup = MatchManager.Instance.maze.name + "/WeaponPickup";
            // The pickup is found by path under the current maze's name; standing on it takes it.
            player.transform.position = GameHost.Find(pickup).transform.position;
            host.Execute("wait 0.2");
            // Once the pickup is taken its object is gone, so Find throws ArgumentException.
            Assert.Throws<System.ArgumentException>(() => GameHost.Find(pickup));
            Press("CnCycleWeapons");
            Assert.Equal("M61Vulcan", player.weaponManager.currentWeapon.weaponName);
        }

        [Fact]
        public void TheMatchScreensC4ButtonPlacesABombThenSetsItOffForEveryDeviceWithinTheLimitAndBobsGoesOffHere()
        {
            (PlayerManager player, PlayerManager bob) = Match(save => save.ammoCount["RemoteC4"] = 3);
            int relayed = 0;
            // Counts the EventRemoterFire raises made by the local C4 button.
            player.GetComponent<WeaponManagerUnet>().EventRemoterFire += () => relayed++;
            Tap("RemoteC4Button");
            // The first tap places a bomb and spends one saved C4.
            Assert.Equal(2, SavedAmmo("RemoteC4"));
            player.transform.position += new Vector3(-20f, 0f, 0f);
            Tap("RemoteC4Button");
            host.Execute("wait 1");
            // The second tap, 20 units away, sets the bomb off: bob is credited as hit by the
            // player, and the player stays at full health. Both taps raised the event, giving 2.
            Assert.Equal(player.gameObject, bob.playerHealth.GetLastAmmoShooter());
            Assert.Equal(100f, player.playerHealth.Health);
            Assert.Equal(2, relayed);

            // The second bomb is the match's last (the limit is 2).
            Tap("RemoteC4Button");
            Tap("RemoteC4Button");
            Tap("RemoteC4Button");
            // The taps place a bomb, set it off, then try a third placement that is refused, so
            // only one more C4 is spent, taking the count from 2 to 1.
            Assert.Equal(1, SavedAmmo("RemoteC4"));

            // Bob places his and sets it off beside the local player.
            host.Execute("wait 1");
            player.transform.position = bob.transform.position + new Vector3(2f, 0f, 0f);
            host.Execute("lan-send Bob CmdRemoterFire");
            // The first command places bob's bomb and the second sets it off, two units from the
            // player.
            host.Execute("lan-send Bob CmdRemoterFire");
            host.Execute("wait 1");
            Assert.True(player.playerHealth.Health < 100f);
        }

        [Fact]
        public void TheMatchScreensMedkitButtonHealsWithOneOfTheSavedMedkitsWithinTheLimit()
        {
            (PlayerManager player, PlayerManager bob) = Match(save => save.ammoCount["Medkit"] = 3);
            DamageTests.BobFires(bob, player, 4);
            // Four hits from bob come first, so the heal has room to show.
            float hurt = player.playerHealth.Health;
            Tap("MedkitButton");
            // Health comes back at a point a second meanwhile.
            Assert.InRange(player.playerHealth.Health, hurt + UpdateChecker.Instance.MedKitHealth, hurt + UpdateChecker.Instance.MedKitHealth + 1f);
            Assert.Equal(2, SavedAmmo("Medkit"));
            Tap("MedkitButton");
            Tap("MedkitButton");
            // Of the two further taps, only one spends a medkit (2 to 1), since the per-match
            // limit is then reached.
            Assert.Equal(1, SavedAmmo("Medkit"));
        }

        static void Tap(string button)
        {
            // Fails unless the host reports the button's onClick under the match screen as called.
            Assert.StartsWith("called", host.Execute("call MainMenuCanvas/InGamePlayUI/" + button + " Button.onClick"));
        }
    }
}
