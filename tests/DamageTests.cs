/*
 * Tests health, damage, traps, perks and the gate in a hosted LAN match, with a second device
 * joined through the host's LAN commands to fire at the local player. Match builds the match and
 * returns both players; BobFires drives the remote player's shots; both are internal so that other
 * test classes can reuse them. The host field is shared static state, replaced on each Match call,
 * so a test calling Match twice works on the second match from then on.
 */
using System.Linq;
using Host;
using Ixnenor.MazeMilitia.Gameplaycode;
using torrelio.ui.mazemilitia;
using UnityEngine;
using Xunit;
using MatchManager = Ixnenor.MazeMilitia.Gameplaycode.GameManager;

namespace Tests
{
    public class DamageTests
    {
        internal static GameHost host;

        /// <summary>A LAN match in that mode hosted here, the save data made ready first, with Bob from another device unless alone.</summary>
        internal static (PlayerManager player, PlayerManager bob) Match(string mode = "DeathMatch", System.Action<GameData> save = null, bool alone = false)
        {
            host = Run.ToMainMenu();
            // The save callback runs before any LAN tap, so equipped items or a pro pack it sets
            // are already in place when the match builds the local player.
            save?.Invoke(torrelio.ui.mazemilitia.DataManager.Instance.Gamedata);
            // Each tap opens the panel the next tap needs, so the order is fixed; the 1 second
            // wait after each lets the panel become active before the next button is called.
            foreach (string tap in new[] { "MainMenuUi/LANButton", "LANCreateJoinPanel/HostButton", "LANModeSelectPanel/" + mode, "LANModeSelectPanel/NextButton", "LANGameDataSetPanel/CreateButton", "LANPlayerListPanel/ReadyButton" })
            {
                host.Execute("call MainMenuCanvas/" + tap + " Button.onClick");
                host.Execute("wait 1");
            }
            // Gives the lobby time to load the match scene so that LocalPlayer is set before it is
            // read.
            host.Execute("wait 6");
            PlayerManager player = MatchManager.Instance.LocalPlayer;
            if (alone)
                return (player, null);
            host.Execute("lan-join Bob");
            host.Execute("wait 2");
            // Single throws unless exactly one player other than the local one is listed, so a
            // failed join fails here.
            PlayerManager bob = MatchManager.Instance.playerList.Values.Single(p => p != player);
            // Near enough that the gun's spread cannot miss.
            bob.transform.position = player.transform.position + new Vector3(3f, 0f, 3f);
            return (player, bob);
        }

        /// <summary>Bob, turned to the local player, fires that many shots, a tenth of a second apart.</summary>
        internal static void BobFires(PlayerManager bob, PlayerManager at, int shots)
        {
            for (int i = 0; i < shots; i++)
            {
                // Turned before every shot, so each command fires toward the player's current
                // position even if that has moved since the last shot.
                bob.transform.LookAt(at.transform);
                host.Execute("lan-send Bob CmdSendWeaponFire");
                host.Execute("wait 0.1");
            }
        }

        static GameObject Maze(string part)
        {
            // Parts are looked up by path under the maze object of the current match, whichever
            // maze that is.
            return GameHost.Find(MatchManager.Instance.maze.name + "/" + part);
        }

        [Fact]
        public void BobsShotsKillTheLocalPlayerBobIsCreditedAndTheNextLifeStartsFarFromHim()
        {
            (PlayerManager player, PlayerManager bob) = Match();
            // Spectating the second living player, Bob, who is still the one spectated once the list of the living is shorter.
            CameraManager.Instance.GotoNextSpectatorTarget();
            CameraManager.Instance.GotoNextSpectatorTarget();
            // One shot takes 18 from a health of 100 when nothing reduces it, so six shots make
            // 108 and the player dies.
            BobFires(bob, player, 6);
            Assert.False(player.IsAlive());
            Assert.Equal(bob, CameraManager.Instance.GetNextSpectatorTarget());
            Assert.Equal(bob, CameraManager.Instance.GetSpectatorTarget());
            Assert.Equal(1, bob.playerMissionProgress.NoOfKills);
            Assert.Equal(1, player.playerMissionProgress.NoOfDeaths);
            Assert.Equal(1, torrelio.ui.mazemilitia.DataManager.Instance.Gamedata.Deaths);
            Assert.True(GameHost.Find("MainMenuCanvas/InGamePlayUI/RespawningUiPanel").activeSelf);

            // After the 5 second respawn the player is back at full health, the respawn panel is
            // hidden and the new spawn point is at least the spawn distance away from the shooter.
            host.Execute("wait 5");
            Assert.True(player.IsAlive());
            Assert.Equal(100f, player.playerHealth.Health);
            Assert.False(GameHost.Find("MainMenuCanvas/InGamePlayUI/RespawningUiPanel").activeSelf);
            Assert.True(Vector3.Distance(player.transform.position, bob.transform.position) >= UpdateChecker.Instance.SpawnDistance);
        }

        [Fact]
        public void TheSawHurtsAndKillsWhoeverTouchesItAndTheSeaDrownsWithoutCreditingAnyone()
        {
            (PlayerManager player, PlayerManager bob) = Match();
            // The error count is taken before the trap, so the later assertion shows that death by
            // the saw logs no errors.
            int errors = Debug.errorCount;
            // One unit below the saw puts the player inside its reach; after 1 second health is
            // between 75 and 85, and after 5 more the player is dead with no kill credited.
            player.transform.position = Maze("SawTrap").transform.position - Vector3.up;
            host.Execute("wait 1");
            Assert.InRange(player.playerHealth.Health, 75f, 85f);
            host.Execute("wait 5");
            Assert.False(player.IsAlive());
            Assert.Equal((0, 1, errors), (bob.playerMissionProgress.NoOfKills, player.playerMissionProgress.NoOfDeaths, Debug.errorCount));

            // The wait lets the player respawn before being dropped into the sea, where death
            // follows within 0.2 seconds with still no kill credited.
            host.Execute("wait 5");
            player.transform.position = Maze("Sea").transform.position;
            host.Execute("wait 0.2");
            Assert.False(player.IsAlive());
            Assert.Equal(0, bob.playerMissionProgress.NoOfKills);
        }

        [Fact]
        public void TheEquippedItemsBonusesApplyInTheMatch()
        {
            (PlayerManager player, PlayerManager bob) = Match(save: data =>
            {
                // The saved items are replaced by four equipped ones, so item 5 is not built onto
                // the model at all and the test reads bonuses only from these.
                data.UnlockedPlayerItems.Clear();
                data.UnlockedPlayerItems.Add(new PlayerItemData { itemId = 7, isEquipped = true });
                data.UnlockedPlayerItems.Add(new PlayerItemData { itemId = 8, isEquipped = true });
                data.UnlockedPlayerItems.Add(new PlayerItemData { itemId = 15, isEquipped = true });
                data.UnlockedPlayerItems.Add(new PlayerItemData { itemId = 26, isEquipped = true });
            });
            Assert.True(player.thirdPersonAnimationController.transform.Find("Item7").gameObject.activeSelf);
            Assert.Null(player.thirdPersonAnimationController.transform.Find("Item5"));
            Assert.Equal(5.5f, player.fpsController.speed, 3);
            Assert.Equal(120f, player.playerHealth.maxHealth, 3);

            // 10 % less damage, taken from a health of 120 that reads 100.
            BobFires(bob, player, 1);
            // Example: a base damage of 18 becomes 18 × 0.9 = 16.2, then 16.2 / 1.2 = 13.5 on the
            // displayed scale, so health must read between 86.5 and 87.
            float damage = WeaponUpgradeDataHolder.Instance.GetWeaponUpgradeDataOf("P26").defaultParameters.damage * 0.9f / 1.2f;
            Assert.InRange(player.playerHealth.Health, 100f - damage, 100f - damage + 0.5f);
        }

        [Fact]
        public void ArmourTakesTheHitFirstOnlyWhileTheProPackRuns()
        {
            (PlayerManager player, PlayerManager bob) = Match();
            // The 3 second wait lets the match settle, so the armour value read next is the one
            // the player starts with.
            host.Execute("wait 3");
            Assert.Equal(0f, player.playerHealth.KevlarHealth);
            BobFires(bob, player, 1);
            // Without the pro pack, armour stays at 0 and one shot takes the whole 18 from health,
            // leaving 82 to 82.5.
            Assert.InRange(player.playerHealth.Health, 82f, 82.5f);

            (player, bob) = Match(save: data => MainMenuManager.Instance.propackTimer.OnProPackActivated());
            host.Execute("wait 3");
            Assert.Equal(100f, player.playerHealth.KevlarHealth);
            BobFires(bob, player, 1);
            Assert.Equal(82f, player.playerHealth.KevlarHealth);
            // The shot removes 18 from armour, and health loses at most 18 scaled by the kevlar
            // factor.
            Assert.InRange(player.playerHealth.Health, 100f - 18f * player.playerHealth.kevlarFactorOnHealthReduction, 100f);
            // Armour raised by a quarter reads 100 again and takes the next hit in its own measure, as health does.
            new ArmourLifeIncreaseEffect().Initialize(player, 25f);
            BobFires(bob, player, 1);
            // 18 / 1.25 = 14.4, so armour reads 100 − 14.4 = 85.6.
            Assert.Equal(100f - 18f / 1.25f, player.playerHealth.KevlarHealth, 3);
        }

        [Fact]
        public void OnlyASurvivalPlayerAllowedByTheMatchOpensTheGateAndOnlySurvivalShowsItOnTheMinimap()
        {
            (PlayerManager player, _) = Match("SurvivalMatch", alone: true);
            Transform doors = Maze("Gate/Doors").transform;
            Assert.NotNull(Maze("Gate").GetComponent<bl_MiniMapItem>());
            // Two units down and one unit behind the doors, walking forward for 2 seconds carries
            // the player into the gate; in survival the doors turn to about 270 degrees.
            player.transform.position = doors.position - new Vector3(0f, 2f, 1f);
            host.Execute("axis CnVertical 1");
            host.Execute("wait 2");
            Assert.InRange(doors.localEulerAngles.y, 265f, 275f);

            (player, _) = Match("DeathMatch", alone: true);
            doors = Maze("Gate/Doors").transform;
            // In a death match the gate has no minimap marker and the doors stay at 0 degrees
            // after the same walk.
            Assert.Null(Maze("Gate").GetComponent<bl_MiniMapItem>());
            player.transform.position = doors.position - new Vector3(0f, 2f, 1f);
            host.Execute("axis CnVertical 1");
            host.Execute("wait 2");
            Assert.Equal(0f, doors.localEulerAngles.y);
        }

        [Fact]
        public void EachPerkGivesItsValueAndHealthComesBackNoHigherThanItsMaximum()
        {
            (PlayerManager player, PlayerManager bob) = Match(alone: true);
            PlayerHealth health = player.playerHealth;
            // Each call builds a fresh 20 damage hit; accessory 1 is the default, and
            // DamageHandler.HeadAccessory marks a headshot.
            DamageParameters Hit(int accessory = 1) => new DamageParameters { damage = 20f, detectedAccessoryNo = accessory };

            new HealthIncreaseEffect().Initialize(player, 20f);
            Assert.Equal(120f, health.maxHealth, 3);
            new ArmourLifeIncreaseEffect().Initialize(player, 25f);
            Assert.Equal(125f, health.maxKevlarHealth, 3);
            new SpeedIncreaseEffect().Initialize(player, 10f);
            // A 10 percent speed increase yields 5.5.
            Assert.Equal(5.5f, player.fpsController.speed, 3);
            new ExtraMedkitEffect().Initialize(player, 1f);
            new ExtraGrenadesEffect().Initialize(player, 2f);
            new ExtraRemoterC4Effect().Initialize(player, 1f);
            // The usage limits after the three extra perks are 3 medkits, 4 grenades and 3 remote
            // C4.
            Assert.Equal((3, 4, 3), (torrelio.ui.mazemilitia.DataManager.Instance.medKitUsageLimit, MainMenuManager.Instance.fragGrenadeUsageLimit, MainMenuManager.Instance.remoterUsageLimit));

            new DamageReductionEffect().Initialize(player, 10f);
            Assert.Equal(18f, player.damageHandler.GetDamage(Hit()), 3);
            new HeadshotDamageEffect().Initialize(player, 50f);
            // Both reductions apply to a headshot: 20 × 0.9 = 18, then half of that is 9.
            Assert.Equal(9f, player.damageHandler.GetDamage(Hit(DamageHandler.HeadAccessory)), 3);
            new DamageReductionEffectAfterKill().Initialize(player, 50f, 5f);
            // The after-kill reduction does nothing until a kill is made: 18 before, 9 for 5
            // seconds after the kill, then 18 again once 5.5 seconds have passed.
            Assert.Equal(18f, player.damageHandler.GetDamage(Hit()), 3);
            player.YouKilledEnemy(player.transform, false);
            Assert.Equal(9f, player.damageHandler.GetDamage(Hit()), 3);
            host.Execute("wait 5.5");
            Assert.Equal(18f, player.damageHandler.GetDamage(Hit()), 3);

            health.Damage(Hit());
            float hurt = health.Health;
            // A kill with this perk adds 10 to the health left after the hit, within a whole unit.
            new HealthIncreaseEffectAfterKill().Initialize(player, 10f);
            player.YouKilledEnemy(player.transform, false);
            Assert.Equal(hurt + 10f, health.Health, 0);
            // After 30 seconds health reads 100 and no more, even though the kill bonus and
            // regaining could push it higher.
            host.Execute("wait 30");
            Assert.Equal(100f, health.Health);
        }
    }
}
