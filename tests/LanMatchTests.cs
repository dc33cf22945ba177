/*
 * Exercises the LAN flow end to end through the game host: hosting and its broadcast, the set-up
 * panel, the match scene, movement, cameras, options, spawn points, and joining a host heard on
 * the network. OpenModeSelect and StartMatch take the menus to the mode panel or into a running
 * death match, and each replaces the shared static host. Hold sets an input axis for a time and
 * then releases it, and InState compares an animator's current state on layer 0. Broadcast builds
 * the announcement text that the lan-host command feeds in as if a remote host had sent it.
 */
using System.Linq;
using com.ixnenor.mazemilitia;
using Host;
using Ixnenor.MazeMilitia.Gameplaycode;
using Prototype.NetworkLobby;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Match = Ixnenor.MazeMilitia.Gameplaycode.GameManager;

namespace Tests
{
    public class LanMatchTests
    {
        const string Canvas = "MainMenuCanvas/";

        static GameHost host;

        static void Tap(string path)
        {
            // The host replies starting with "called" only when the button at that path was found
            // and clicked, so a wrong path fails at the tap.
            Assert.StartsWith("called", host.Execute("call " + Canvas + path + " Button.onClick"));
        }

        /// <summary>The main menu's LAN button, then host: the mode panel shows.</summary>
        static void OpenModeSelect()
        {
            host = Run.ToMainMenu();
            Tap("MainMenuUi/LANButton");
            Tap("LANCreateJoinPanel/HostButton");
            host.Execute("wait 1");
        }

        /// <summary>Hosts a LAN game in the mode given, with the defaults of the set-up panel, and plays it.</summary>
        static PlayerManager StartMatch(string mode = "DeathMatch")
        {
            // The 8 second wait after Ready gives the scene change time to finish so that
            // LocalPlayer is set.
            OpenModeSelect();
            Tap("LANModeSelectPanel/" + mode);
            Tap("LANModeSelectPanel/NextButton");
            host.Execute("wait 1");
            Tap("LANGameDataSetPanel/CreateButton");
            host.Execute("wait 1");
            Tap("LANPlayerListPanel/ReadyButton");
            host.Execute("wait 8");
            return Match.Instance.LocalPlayer;
        }

        static Vector3 Spawn(int number)
        {
            // Spawn points are children named by number under the current maze's SpawnPoints
            // object.
            return GameHost.Find(Match.Instance.maze.name + "/SpawnPoints/" + number).transform.position;
        }

        static void Hold(string axis, float value, float seconds)
        {
            // Invariant culture keeps the decimal point a dot, so "0.5" reaches the host command
            // unchanged in any locale; the axis is put back to 0 afterwards so later steps start
            // from rest.
            host.Execute("axis " + axis + " " + value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            host.Execute("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
            host.Execute("axis " + axis + " 0");
        }

        static bool InState(Animator animator, string state)
        {
            // Only layer 0 is checked, and the state is matched by the hash of its full
            // "Layer.State" path.
            return animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Animator.StringToHash(state);
        }

        [Fact]
        public void HostingBroadcastsTheSetUpGoesFromTheLobbyToTheMatchAndLeavingStopsIt()
        {
            OpenModeSelect();
            // Choosing the mode sets GameModeManager at once, before Next is tapped.
            Tap("LANModeSelectPanel/SurvivalMatch");
            Assert.Equal(GameMode.SurvivalMatch, GameModeManager.Instance.gameMode);
            Tap("LANModeSelectPanel/NextButton");
            host.Execute("wait 1");
            // One step on from the default of 5 minutes gives a round time of 6.
            Tap("LANGameDataSetPanel/RoundTimeNextButton");
            Tap("LANGameDataSetPanel/CreateButton");
            host.Execute("wait 1");

            Ixnenor.MazeMilitia.Gameplaycode.DataManager data = Ixnenor.MazeMilitia.Gameplaycode.DataManager.Instance;
            Assert.True(NetworkServer.active);
            Assert.True(LobbyManager.s_Singleton.discovery.isServer);
            Assert.Equal("SurvivalMatch", data.broadcastData.gameMode);
            Assert.Equal(6, data.gameStartData.RoundTime);
            // The hosting player takes one slot, so the broadcast offers one fewer than the match
            // size; after one device joins, the joined count is 2 and available drops by one more.
            Assert.Equal(data.gameStartData.NoOfPlayers - 1, data.broadcastData.AvailablePlayerCount);
            Assert.Equal("WarehouseMaze", data.broadcastData.mazeName);
            Assert.True(GameHost.Find(Canvas + "LANPlayerListPanel/Players/Player 1").activeInHierarchy);
            // The discovery broadcasts that data, its counts following a device that joins.
            host.Execute("lan-join Bob");
            // The discovery's broadcast payload is decoded back with BroadcastData, so the check
            // reads what goes out on the network rather than the local fields.
            BroadcastData sent = BroadcastData.DeserializeBroadcastData(LobbyManager.s_Singleton.discovery.broadcastData);
            Assert.Equal(("SurvivalMatch", "WarehouseMaze", 2, data.gameStartData.NoOfPlayers - 2), (sent.gameMode, sent.mazeName, sent.JoinedPlayerCount, sent.AvailablePlayerCount));

            Tap("LANPlayerListPanel/ReadyButton");
            host.Execute("wait 8");
            Assert.Equal("LANMultiPlayer", SceneManager.GetActiveScene().name);
            PlayerManager player = Match.Instance.LocalPlayer;
            // The local player in a hosted game is also the server, and in survival it is allowed
            // to open the gate.
            Assert.True(player.IsLocalPlayer() && player.IsServer());
            Assert.True(player.playerAbilityParameters.CanPlayerOpenGate());

            // Leaving stops the server and the discovery, returns to the lobby scene on the
            // create/join panel, and leaves no loading screen showing.
            Tap("InGamePlayUI/LeaveButton");
            host.Execute("wait 4");
            Assert.False(NetworkServer.active);
            Assert.False(LobbyManager.s_Singleton.discovery.running);
            Assert.Equal("LobbyScene", SceneManager.GetActiveScene().name);
            Assert.True(GameHost.Find(Canvas + "LANCreateJoinPanel").activeSelf);
            Assert.False(GameHost.Find("StartGameUI/loadingScreen").activeSelf);
        }

        [Fact]
        public void SetUpWrapsRoundTimeAndMapsAround()
        {
            OpenModeSelect();
            Tap("LANModeSelectPanel/NextButton");
            host.Execute("wait 1");
            Text roundTime = GameHost.Find(Canvas + "LANGameDataSetPanel/roundTimeText").GetComponent<Text>();
            // From the default of 5, stepping back wraps to 15, and stepping forward from 15 wraps
            // to 5.
            Tap("LANGameDataSetPanel/RoundTimePreviousButton");
            Assert.Equal("15/15 min", roundTime.text);
            Tap("LANGameDataSetPanel/RoundTimeNextButton");
            Assert.Equal("5/15 min", roundTime.text);

            // The default map is the eighth; four steps on pass the twelfth and come round to the first.
            for (int i = 0; i < 5; i++)
                Tap("LANGameDataSetPanel/MapNextButton");
            Assert.Equal("CanyonMaze", com.ixnenor.mazemilitia.GameManager.Instance.Mazename);
            // One step back from the first map wraps round to the twelfth.
            Tap("LANGameDataSetPanel/MapPreviousButton");
            Assert.Equal("BunkerMaze", com.ixnenor.mazemilitia.GameManager.Instance.Mazename);
        }

        [Fact]
        public void TheMatchStartsWithThePlayerAtASpawnPointAndTheRoundClockRunning()
        {
            PlayerManager player = StartMatch();
            // Only x and z are compared, so the player's height may differ from the spawn point's.
            Assert.Contains(Enumerable.Range(1, 8).Select(Spawn), at => at.x == player.transform.position.x && at.z == player.transform.position.z);
            Assert.False(GameHost.Find(Canvas + "MainMenuUi").activeSelf);
            Assert.True(GameHost.Find(Canvas + "InGamePlayUI").activeSelf);
            Text clock = GameHost.Find(Canvas + "InGamePlayUI/roundTimeText").GetComponent<Text>();
            // The clock shows minutes and seconds; prefixing "00:" lets TimeSpan.Parse read it as
            // hours, minutes and seconds. A 300 second round that has just begun reads between 290
            // and 299.
            System.TimeSpan before = System.TimeSpan.Parse("00:" + clock.text);
            Assert.InRange(before.TotalSeconds, 290, 299);
            host.Execute("wait 10");
            // After 10 seconds the clock must show exactly 10 seconds fewer.
            Assert.Equal(before.TotalSeconds - 10, System.TimeSpan.Parse("00:" + clock.text).TotalSeconds);
        }

        [Fact]
        public void SpawnPointsGoOnceEachAndARespawnIsFarFromEveryPlayer()
        {
            PlayerManager player = StartMatch();
            host.Execute("lan-join Bob");
            host.Execute("wait 2");
            PlayerManager bob = Match.Instance.playerList.Values.Single(p => p != player);
            Assert.False(bob.IsLocalPlayer());
            Assert.NotEqual(player.transform.position, bob.transform.position);

            for (int i = 0; i < 20; i++)
            {
                // Twenty respawn picks in a row must each keep the spawn distance from both
                // players.
                Vector3 at = Match.Instance.GetSpawnPositionAt(Match.Instance.GetNextSpawnPositionOnRespawn());
                Assert.True(Vector3.Distance(at, player.transform.position) >= UpdateChecker.Instance.SpawnDistance);
                Assert.True(Vector3.Distance(at, bob.transform.position) >= UpdateChecker.Instance.SpawnDistance);
            }

            // A round's reset, with Ann and Cid in, counts each of the four points it hands out once: the next four are the four others.
            host.Execute("lan-join Ann");
            host.Execute("lan-join Cid");
            host.Execute("wait 2");
            // The short wait lets the reset positions apply before they are read.
            Match.Instance.ResetAllPlayersPosition();
            host.Execute("wait 0.1");
            Vector3[] others = Match.Instance.playerList.Values.Where(p => p != player).Select(p => p.transform.position).ToArray();
            int[] next = Enumerable.Range(0, 4).Select(i => Match.Instance.GetNextSpawnPositionIndex()).ToArray();
            Assert.Equal(4, next.Distinct().Count());
            // None of the next four indices may lie on a point where another player was just
            // placed, within 0.01.
            Assert.DoesNotContain(next, i => others.Any(at => Vector3.Distance(Match.Instance.GetSpawnPositionAt(i), at) < 0.01f));

            // From a fresh table, the eight points are handed out once each before any comes again.
            Match.Instance.ResetAllData();
            Match.Instance.InitializeMazeData();
            Assert.Equal(Enumerable.Range(0, 8), Enumerable.Range(0, 8).Select(i => Match.Instance.GetNextSpawnPositionIndex()).OrderBy(i => i));
        }

        [Fact]
        public void SticksMoveTurnAndTiltThePlayerAndWallsStopIt()
        {
            PlayerManager player = StartMatch();
            // From the open south-west of the maze, where the walk east meets no wall before the east wall.
            player.transform.position = new Vector3(-20f, 0f, -24f);
            host.Execute("wait 0.1");
            Vector3 start = player.transform.position;
            // One second of full forward stick, then half a second to stop, should move the player
            // 3 to 6 units along z while x stays within two decimals.
            Hold("CnVertical", 1f, 1f);
            host.Execute("wait 0.5");
            Assert.InRange(player.transform.position.z - start.z, 3f, 6f);
            Assert.Equal(start.x, player.transform.position.x, 2);

            // Turning for 0.75 seconds faces the player east, at a yaw between 80 and 100 degrees.
            Hold("CnHorizontal1", 1f, 0.75f);
            Assert.InRange(player.transform.eulerAngles.y, 80f, 100f);
            // A pitch between 270 and 355 is between −90 and −5 degrees, so the view has tilted.
            Hold("CnVertical1", 40f, 0.5f);
            Assert.InRange(player.playerVerticalRotation.transform.localEulerAngles.x, 270f, 355f);

            // Facing the east wall, the player walks until the wall stops it.
            Hold("CnVertical", 1f, 15f);
            Assert.InRange(player.transform.position.x, 28f, 29.6f);
        }

        [Fact]
        public void ButtonsJumpAndCrouchTheModelLandsAndTheWatchTowerTakesThePlayerUp()
        {
            PlayerManager player = StartMatch();
            Animator model = player.thirdPersonAnimationController.animator;
            // Pressing and then releasing the key makes a single tap.
            host.Execute("key Jump 1");
            host.Execute("key Jump 0");
            host.Execute("wait 0.2");
            // 0.2 seconds into the jump the player is above 0.3 and in the Jump state; 1.5 seconds
            // later they are back at height 0 and in Move.
            Assert.True(player.transform.position.y > 0.3f);
            Assert.True(InState(model, "Base Layer.Jump"));
            host.Execute("wait 1.5");
            Assert.Equal(0f, player.transform.position.y, 2);
            Assert.True(InState(model, "Base Layer.Move"));
            // Landing cleared the jump, so the next jump plays again.
            host.Execute("key Jump 1");
            host.Execute("key Jump 0");
            host.Execute("wait 0.2");
            Assert.True(InState(model, "Base Layer.Jump"));
            host.Execute("wait 1.5");

            host.Execute("key Crouch 1");
            host.Execute("key Crouch 0");
            host.Execute("wait 0.1");
            // Crouch sets both the controller flag and the model's Crouch state within 0.1
            // seconds.
            Assert.True(player.fpsController.isCrouching);
            Assert.True(InState(model, "Base Layer.Crouch"));

            // One unit below the climb trigger; after 1.5 seconds the player must stand at the
            // tower top's height, to one decimal place.
            player.transform.position = GameHost.Find(Match.Instance.maze.name + "/WatchTower/ClimbUp").transform.position - Vector3.up;
            host.Execute("wait 1.5");
            Assert.Equal(GameHost.Find(Match.Instance.maze.name + "/WatchTower/Top").transform.position.y, player.transform.position.y, 1);
        }

        [Fact]
        public void TheCameraButtonGoesFirstThirdAndTopViewAndEachViewFollowsThePlayer()
        {
            PlayerManager player = StartMatch();
            // The camera button cycles FPS, third person, top view and back to FPS; only the
            // camera of the current view is active.
            Assert.True(player.fpsCamera.gameObject.activeInHierarchy);
            Tap("InGamePlayUI/CameraButton");
            Assert.Equal(CameraMode.ThirdPerson, CameraManager.Instance.cameraMode);
            Assert.False(player.fpsCamera.gameObject.activeInHierarchy);
            Assert.True(player.thirdPersonCamera.gameObject.activeInHierarchy);
            // The third person camera is parented to the player, which is how it follows.
            Assert.Equal(player.transform, player.thirdPersonCamera.transform.parent);

            Tap("InGamePlayUI/CameraButton");
            Assert.Equal(CameraMode.TopView, CameraManager.Instance.cameraMode);
            Transform top = CameraManager.Instance.playerCamera2D.transform;
            Assert.True(top.gameObject.activeInHierarchy && !player.thirdPersonCamera.gameObject.activeInHierarchy);
            Hold("CnVertical", 1f, 1f);
            host.Execute("wait 2");
            // After walking, the top view camera sits over the player on x and z, to the nearest
            // whole unit.
            Assert.Equal(player.transform.position.z, top.position.z, 0);
            Assert.Equal(player.transform.position.x, top.position.x, 0);

            Tap("InGamePlayUI/CameraButton");
            Assert.Equal(CameraMode.FPS, CameraManager.Instance.cameraMode);
            Assert.True(player.fpsCamera.gameObject.activeInHierarchy && !top.gameObject.activeInHierarchy);
        }

        [Fact]
        public void TheSetUpsAutoFireFiresAtAPlayerInFrontAndTheMatchsOptionsChangeThePlayer()
        {
            OpenModeSelect();
            Tap("LANModeSelectPanel/NextButton");
            host.Execute("wait 1");
            // Auto fire is switched on in the set-up panel before Create, so the match starts with
            // it.
            host.Execute("call " + Canvas + "LANGameDataSetPanel/autoFireToggle Toggle.set_isOn true");
            Tap("LANGameDataSetPanel/CreateButton");
            host.Execute("wait 1");
            Tap("LANPlayerListPanel/ReadyButton");
            host.Execute("wait 8");
            PlayerManager player = Match.Instance.LocalPlayer;
            host.Execute("lan-join Bob");
            host.Execute("wait 1");
            PlayerManager bob = Match.Instance.playerList.Values.Single(p => p != player);
            // Four units straight ahead is in view; within half a second auto fire must have spent
            // ammo from the full 30.
            bob.transform.position = player.transform.position + player.transform.forward * 4f;
            host.Execute("wait 0.5");
            Assert.True(player.weaponManager.currentWeapon.CurrentAmmo < 30);

            Tap("InGamePlayUI/OptionsButton");
            string options = "call " + Canvas + "InGamePlayUI/OptionMenuPanel/";
            host.Execute(options + "AutoFireToggle Toggle.set_isOn false");
            // With auto fire off, the ammo read here must stay the same over the next half second.
            int ammo = player.weaponManager.currentWeapon.CurrentAmmo;
            host.Execute("wait 0.5");
            Assert.Equal(ammo, player.weaponManager.currentWeapon.CurrentAmmo);
            host.Execute(options + "SfxToggle Toggle.set_isOn false");
            // Turning sound effects off mutes every movement sound, and turning auto aim off
            // clears the detector's flag.
            Assert.True(player.fpsController.movementSounds.All(s => s.mute));
            host.Execute(options + "AutoAimToggle Toggle.set_isOn false");
            Assert.False(player.playerDetector.isAutoAimEnabled);
            Tap("InGamePlayUI/OptionMenuPanel/CloseButton");
            Assert.False(GameHost.Find(Canvas + "InGamePlayUI/OptionMenuPanel").activeSelf);
        }

        [Fact]
        public void ThePlayersAnimationFollowsItsMovement()
        {
            PlayerManager player = StartMatch();
            Animator arms = player.fpsController.headAnimator;
            Assert.True(InState(arms, "LegsLayer.Idle"));
            host.Execute("axis CnVertical 1");
            host.Execute("wait 0.5");
            Assert.True(InState(arms, "LegsLayer.Locomotion"));
            host.Execute("axis CnVertical 0");
            host.Execute("wait 0.5");
            Assert.True(InState(arms, "LegsLayer.Idle"));
            // At a fifth of the stick he walks a metre a second, which his model's forward blend reads as such (1.5 m/s is 1).
            host.Execute("axis CnVertical 0.2");
            host.Execute("wait 3");
            // 1 / 1.5 ≈ 0.667, which lies inside the accepted range.
            Assert.InRange(player.thirdPersonAnimationController.animator.GetFloat(Constants.YFloatId), 0.65f, 0.68f);
        }

        static string Broadcast(string name, string mode, int available, int joined, string maze = "WarehouseMaze")
        {
            // The fields match those read by BroadcastData; values are inserted without escaping,
            // so names must not contain quotes.
            return "{\"mazeName\":\"" + maze + "\",\"gameMode\":\"" + mode + "\",\"gameName\":\"" + name + "\",\"maxPlayers\":4,\"AvailablePlayerCount\":" + available + ",\"JoinedPlayerCount\":" + joined + "}";
        }

        [Fact]
        public void HostsHeardOnTheLanAreListedUntilTheyFallSilentAndJoiningOnePlaysItsMatchWhenItsServerStartsItUntilItStops()
        {
            host = Run.ToMainMenu();
            Tap("MainMenuUi/LANButton");
            // Back from the join panel stops listening and returns to the LAN dashboard.
            Tap("LANCreateJoinPanel/JoinButton");
            host.Execute("wait 1");
            Tap("BackButton");
            host.Execute("wait 1");
            Assert.False(LobbyManager.s_Singleton.discovery.running);
            Assert.True(GameHost.Find(Canvas + "LANCreateJoinPanel").activeSelf && !GameHost.Find(Canvas + "LANJoinGamePanel").activeSelf);

            Tap("LANCreateJoinPanel/JoinButton");
            host.Execute("wait 1");
            host.Execute("lan-host 192.168.1.7 " + Broadcast("Bob", "SurvivalMatch", 3, 1, "CanyonMaze"));
            host.Execute("lan-host 192.168.1.9 " + Broadcast("Ann", "HardcoreMode", 3, 1, "SnowMaze"));
            GameObject join = GameHost.Find(Canvas + "LANJoinGamePanel");
            // Cards appear in no fixed order, so the names are sorted before they are compared.
            Assert.Equal(new[] { "Ann", "Bob" }, join.GetComponentsInChildren<HostData>().Select(h => h.hostName.text).OrderBy(n => n));

            host.Execute("wait 2");
            // Only one host is announced again; after 2 more seconds the other host's card is
            // gone, so exactly one card is left, showing the new counts.
            host.Execute("lan-host 192.168.1.7 " + Broadcast("Bob", "SurvivalMatch", 2, 2, "CanyonMaze"));
            host.Execute("wait 2");
            HostData bob = join.GetComponentsInChildren<HostData>().Single();
            Assert.Equal(("Bob", "SurvivalMatch", "Joined : 2", "Available : 2"), (bob.hostName.text, bob.modeName.text, bob.joinedText.text, bob.availableText.text));
            // Ann's slot is free again: five new hosts fill the six slots with Bob.
            for (int i = 1; i <= 5; i++)
                host.Execute("lan-host 192.168.1." + (20 + i) + " " + Broadcast("Host" + i, "DeathMatch", 3, 1));
            // Five new hosts plus the remaining one fill all six cards.
            Assert.Equal(6, join.GetComponentsInChildren<HostData>().Length);

            // Joined, Bob's card plays its own mode and maze, not those of Ann's, heard last.
            Tap("LANJoinGamePanel/HostList/SearchingArea/" + bob.transform.parent.name + "/HostCard(Clone)/JoinButton");
            // Joining makes this device a client only, and it takes the mode and maze from the
            // chosen card.
            Assert.True(NetworkClient.active && !NetworkServer.active);
            Assert.Equal((GameMode.SurvivalMatch, "CanyonMaze"), (GameModeManager.Instance.gameMode, com.ixnenor.mazemilitia.GameManager.Instance.Mazename));
            // The player list shows the host's address for the host and "Player 2" for this
            // device.
            Assert.Equal(new[] { "192.168.1.7", "Player 2" }, GameHost.Find(Canvas + "LANPlayerListPanel/Players").GetComponentsInChildren<Text>().Select(t => t.text));

            // The server on Bob's device places its player and starts the match.
            Tap("LANPlayerListPanel/ReadyButton");
            host.Execute("wait 8");
            // After Ready the match UI stays hidden until the host sends the start event.
            Assert.False(GameHost.Find(Canvas + "InGamePlayUI").activeSelf);
            PlayerManager bobsPlayer = Match.Instance.playerList.Values.Single(p => p != Match.Instance.LocalPlayer);
            // The host's event places the remote player at spawn index 4, then the start event
            // shows the match UI.
            host.Execute("lan-host-sends EventSetPlayersPosition " + bobsPlayer.playerId.Id + " 4");
            host.Execute("lan-host-sends EventStartGame");
            host.Execute("wait 1");
            Assert.True(GameHost.Find(Canvas + "InGamePlayUI").activeSelf);
            Assert.True(Vector3.Distance(Match.Instance.GetSpawnPositionAt(4), bobsPlayer.transform.position) < 0.01f);

            // When the host stops, the client returns to the lobby scene, shows the error popup
            // and reopens the create/join panel.
            host.Execute("lan-host-stops");
            host.Execute("wait 4");
            Assert.Equal("LobbyScene", SceneManager.GetActiveScene().name);
            Assert.Equal("SD", GameHost.Find(Canvas + "ErrorPopup/descriptionText").GetComponent<Text>().text);
            Assert.True(GameHost.Find(Canvas + "LANCreateJoinPanel").activeSelf);

            // Joined again, the match's leave button takes this device out of the game.
            Tap("LANCreateJoinPanel/JoinButton");
            host.Execute("wait 1");
            host.Execute("lan-host 192.168.1.7 " + Broadcast("Bob", "DeathMatch", 3, 1));
            // The only card is found through its HostData, and its slot's name gives the path to
            // its join button.
            Tap("LANJoinGamePanel/HostList/SearchingArea/" + GameHost.Find(Canvas + "LANJoinGamePanel").GetComponentInChildren<HostData>().transform.parent.name + "/HostCard(Clone)/JoinButton");
            Tap("LANPlayerListPanel/ReadyButton");
            host.Execute("wait 8");
            host.Execute("lan-host-sends EventStartGame");
            // Leaving as a client ends the client connection and returns to the lobby scene.
            Tap("InGamePlayUI/LeaveButton");
            host.Execute("wait 4");
            Assert.Equal("LobbyScene", SceneManager.GetActiveScene().name);
            Assert.False(NetworkClient.active);
        }
    }
}
