/*
 * Runs online matches against a simulated network, mostly from the main menu's buttons. Commands
 * such as "online-join", "online-send", "online-move" and "push" play the part of other players'
 * devices and of push messages. Assertions read the active scene, PhotonNetwork's room and master
 * state, the match's players and the files the cloud calls write under the persistent data path.
 * Tap and Shown prefix every path with the canvas, and Tap fails at once when a button cannot be
 * called. Helper setups such as QuickPlayWithBob and QuickJoinInto each start from a new main menu
 * and leave the static host set for the test that called them.
 */
using System.IO;
using System.Linq;
using Host;
using Ixnenor.MazeMilitia.Gameplaycode;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using MatchManager = Ixnenor.MazeMilitia.Gameplaycode.GameManager;

namespace Tests
{
    public class OnlineTests
    {
        /// <summary>
        /// Prefix for every UI path the helpers receive.
        /// </summary>
        const string Canvas = "MainMenuCanvas/";

        /// <summary>
        /// Set by each test or setup helper before Tap is used.
        /// </summary>
        static GameHost host;

        static void Tap(string path)
        {
            // Fails at once if the button is missing, because Execute only returns "called" after
            // a successful invoke.
            Assert.StartsWith("called", host.Execute("call " + Canvas + path + " Button.onClick"));
        }

        static bool Shown(string path)
        {
            // Uses activeInHierarchy, so an object under a hidden parent counts as hidden.
            return GameHost.Find(Canvas + path).activeInHierarchy;
        }

        [Fact]
        public void ARoomOfOnesOwnPlaysTheVotedMazeStartsWhenAnotherPlayerJoinsCarriesShotsToHimAndIsLeftForTheMainMenu()
        {
            host = Run.ToMainMenu();
            Tap("MainMenuUi/OnlineButton");
            Tap("OnlineCreateJoinPanel/CreateButton");
            Tap("OnlineModeSelectPanel/HardcoreMode");
            Tap("OnlineModeSelectPanel/NextButton");
            // Waits for the data set panel to open before voting for a maze.
            host.Execute("wait 1");
            Tap("OnlineGameDataSetPanel/MazeVote/snow");
            Tap("OnlineGameDataSetPanel/CreateButton");
            // Waits for the match scene to load. The room is named after the chosen mode followed
            // by "_", and the waiting banner stays up until another player arrives.
            host.Execute("wait 6");

            Assert.Equal(Constants.OnlineMultiPlayerSceneName, SceneManager.GetActiveScene().name);
            Assert.Equal("SnowMaze", MatchManager.Instance.maze.name);
            Assert.StartsWith("HardcoreMode_", PhotonNetwork.room.Name);
            Assert.False(NetworkManager.Instance.IsQuickJoin);
            Assert.True(Shown("InGamePlayUI/waitingForOthers"));

            // A second player joining starts the match: the waiting banner goes away and the round
            // timer reads 04:mm.
            host.Execute("online-join Bob");
            host.Execute("wait 6");
            PlayerManager player = MatchManager.Instance.LocalPlayer;
            PlayerManager bob = MatchManager.Instance.playerList.Values.Single(p => p != player);
            Assert.Equal("Bob", bob.playerId.PlayerName);
            Assert.False(Shown("InGamePlayUI/waitingForOthers"));
            Assert.Matches("^04:[0-5][0-9]$", GameHost.Find(Canvas + "InGamePlayUI/roundTimeText").GetComponent<Text>().text);

            // Puts the other player three units away on the diagonal and turns toward him. A fire
            // key press then release shoots once, so he records this player as the last shooter.
            bob.transform.position = player.transform.position + new Vector3(3f, 0f, 3f);
            player.transform.LookAt(bob.transform);
            host.Execute("key CnFire 1");
            host.Execute("key CnFire 0");
            Assert.Equal(player.transform, bob.playerHealth.GetLastAmmoShooter().transform);

            // Leaving returns to the main menu scene and leaves the room.
            Tap("InGamePlayUI/LeaveButton");
            host.Execute("wait 2");
            Assert.Equal(Constants.MainMenuSceneName, SceneManager.GetActiveScene().name);
            Assert.False(PhotonNetwork.inRoom);
        }

        [Fact]
        public void QuickPlayJoinsAnOpenRoomOfTheModeOrMakesOneWhoseMasterRunsTheMatchAndANewMasterTakesOverWhenTheOldOneLeaves()
        {
            // Another mode's room and a full one are passed over: a room is made.
            host = Run.ToMainMenu();
            // A room of another mode and a DeathMatch room capped at one player are listed first.
            // Quick play passes over both and makes its own DeathMatch room as master.
            PhotonNetwork.OtherPlayerJoins("Ann", "SurvivalMatch_1");
            PhotonNetwork.OtherPlayerJoins("Cy", "DeathMatch_2", maxPlayers: 1);
            Tap("MainMenuUi/OnlineButton");
            Tap("OnlineCreateJoinPanel/QuickJoinButton");
            host.Execute("wait 4");
            Assert.StartsWith("DeathMatch_", PhotonNetwork.room.Name);
            Assert.NotEqual("DeathMatch_2", PhotonNetwork.room.Name);
            Assert.True(NetworkManager.Instance.IsQuickJoin);
            Assert.True(PhotonNetwork.isMasterClient);

            // An open room of the mode is joined; its master, Dan, runs the match: nothing starts here until he names
            // the players and starts it.
            QuickJoinInto("DeathMatch_3");
            Assert.Equal("DeathMatch_3", PhotonNetwork.room.Name);
            Assert.False(PhotonNetwork.isMasterClient);
            host.Execute("online-spawn Dan");
            host.Execute("wait 4");
            Assert.Null(MatchManager.Instance.LocalPlayer);
            PlayerManager mine = Object.FindObjectsOfType<PlayerManager>().Single(p => p.GetComponent<PhotonView>().isMine);
            // Sets this client's own player name through an RPC to its own view, the same way the
            // master's name reaches the other view.
            PhotonNetwork.ReceiveRpc(mine.GetComponent<PhotonView>().viewID, "SetReceivedPlayerName", "Player");
            host.Execute("online-send Dan SetReceivedPlayerName Dan");
            host.Execute("online-master-sends RpcStartGameReceived");
            host.Execute("wait 3");
            Assert.Equal(mine, MatchManager.Instance.LocalPlayer);
            Assert.NotEqual("", GameHost.Find(Canvas + "InGamePlayUI/roundTimeText").GetComponent<Text>().text);

            // Dan leaves before starting a match: this client, the new master, starts it.
            QuickJoinInto("DeathMatch_4");
            // This time the master leaves without starting. This client becomes master and starts
            // the match itself, so its player exists and is alive.
            host.Execute("online-spawn Dan");
            host.Execute("wait 4");
            host.Execute("online-leave Dan");
            host.Execute("wait 5");
            Assert.True(PhotonNetwork.isMasterClient);
            Assert.NotNull(MatchManager.Instance.LocalPlayer);
            Assert.True(MatchManager.Instance.LocalPlayer.IsAlive());
        }

        [Fact]
        public void TheLastQuickPlayRoundIsShownAndPaidPlayAgainWritesTheKillsToTheLeaderboardAndTheNextQuickPlayPassesOverTheRoomLeft()
        {
            // Bob stays in the room left, which is still open and listed before Cy's.
            QuickPlayWithBob();
            PhotonNetwork.OtherPlayerJoins("Cy", "DeathMatch_cy");
            torrelio.ui.mazemilitia.GameData data = torrelio.ui.mazemilitia.DataManager.Instance.Gamedata;
            (int cash, data.Kills) = (data.Cash, 7);
            // The first round ends now, the next two take a minute each: the third is the room's last.
            DataManager.Instance.gameStartData.roundTime = 1;
            // Restarts with the one-second round time. The 165-second wait then covers all three
            // rounds and the room is left.
            MatchManager.Instance.RpcRestartGame();
            host.Execute("wait 165");
            Assert.False(PhotonNetwork.inRoom);
            Assert.True(Shown("ScoreboardPanel"));
            // The rows of the rounds before are gone: each player is listed once.
            Assert.Equal(new[] { "Bob", "Player" }, BoardNames());
            // Each of the three rounds pays 500, so cash rises by 1500.
            Assert.Equal(cash + 3 * 500, data.Cash);
            // The play again button is still hidden here and is tapped only after the ten-second
            // wait below.
            Assert.False(Shown("ScoreboardPanel/PlayAgainButton"));

            host.Execute("wait 10");
            // The leaderboard write is stored in DynamoDB's JSON form, with strings under "S" and
            // numbers under "N". The first row holds the device id and the 7 kills.
            System.Text.Json.JsonElement row = System.Text.Json.JsonDocument.Parse(File.ReadAllText(Path.Combine(Application.persistentDataPath, "aws", "dynamodb", "leaderboard.json"))).RootElement[0];
            Assert.Equal((SystemInfo.deviceUniqueIdentifier, "7"), (row.GetProperty("uid").GetProperty("S").GetString(), row.GetProperty("kills").GetProperty("N").GetString()));
            Tap("ScoreboardPanel/PlayAgainButton");
            // Leaving from the bonus popup returns to the main menu.
            Tap("ScoreboardPanel/DidNotClaimBonusPopup/OpportunityPopup/LeaveButton");
            host.Execute("wait 2");
            Assert.Equal(Constants.MainMenuSceneName, SceneManager.GetActiveScene().name);

            Tap("MainMenuUi/OnlineButton");
            Tap("OnlineCreateJoinPanel/QuickJoinButton");
            host.Execute("wait 4");
            // The next quick play joins the other open room, not the room just left.
            Assert.Equal("DeathMatch_cy", PhotonNetwork.room.Name);
        }

        [Fact]
        public void APlayerWhoLeavesIsGoneFromTheMatchAndTheScoreboardAndTheLastToLeaveBringsBackTheWait()
        {
            host = Run.ToMainMenu();
            // The one-second round time is set before the room is created.
            DataManager.Instance.gameStartData.roundTime = 1;
            Tap("MainMenuUi/OnlineButton");
            Tap("OnlineCreateJoinPanel/CreateButton");
            Tap("OnlineModeSelectPanel/NextButton");
            host.Execute("wait 1");
            Tap("OnlineGameDataSetPanel/CreateButton");
            host.Execute("wait 6");
            host.Execute("online-join Bob");
            host.Execute("online-join Carl");
            host.Execute("wait 6");
            // After one of the two joined players leaves, only the other joined player and the
            // local player remain as player objects, and the match goes on.
            host.Execute("online-leave Carl");
            host.Execute("wait 1");
            Assert.Equal(new[] { "Bob", "Player" }, Object.FindObjectsOfType<PlayerManager>().Select(p => p.playerId.PlayerName).OrderBy(n => n));
            Assert.False(Shown("InGamePlayUI/waitingForOthers"));

            // The scoreboard rows also list only the remaining two. When the last other player
            // leaves, the waiting banner comes back.
            host.Execute("wait 60");
            Assert.Equal(new[] { "Bob", "Player" }, BoardNames());
            host.Execute("online-leave Bob");
            Assert.True(GameHost.Find(Canvas + "InGamePlayUI/waitingForOthers").activeSelf);
        }

        /// <summary>The names on the scoreboard's rows, in alphabetical order.</summary>
        static System.Collections.Generic.IEnumerable<string> BoardNames()
        {
            // Names are sorted so that checks do not depend on row order.
            return GameHost.Find(Canvas + "ScoreboardPanel/Players").GetComponentsInChildren<ScoreboardPlayer>().Select(r => r.playerNameText.text).OrderBy(n => n);
        }

        static void QuickJoinInto(string room)
        {
            host = Run.ToMainMenu();
            // The other player sits in the named room before quick play, so that room is the open
            // one found.
            host.Execute("online-join Dan " + room);
            Tap("MainMenuUi/OnlineButton");
            Tap("OnlineCreateJoinPanel/QuickJoinButton");
            host.Execute("wait 4");
        }
    
        /// <summary>Quick play in a new room, which Bob joins: the match starts.</summary>
        static PlayerManager QuickPlayWithBob()
        {
            host = Run.ToMainMenu();
            Tap("MainMenuUi/OnlineButton");
            Tap("OnlineCreateJoinPanel/QuickJoinButton");
            host.Execute("wait 6");
            // Auto fire off: the local player shoots at Bob only when a test fires.
            MatchManager.Instance.AutoFireOn = false;
            host.Execute("online-join Bob");
            host.Execute("wait 6");
            // The one player in the list who is not the local player is the one who joined.
            return MatchManager.Instance.playerList.Values.Single(p => p != MatchManager.Instance.LocalPlayer);
        }

        [Fact]
        public void AnotherPlayersCopyGoesWhereHisDeviceSendsItWearsWhatItSendsAndADeadOneComesBackOnlyFourSecondsAfterDying()
        {
            PlayerManager bob = QuickPlayWithBob();
            // The equipped item list "7,17,27:2" makes the parts named Item7, Item17 and Item27
            // appear. With ordinal sorting they compare as "Item17" < "Item27" < "Item7".
            host.Execute("online-send Bob ReceiveEquippedItems 7,17,27:2");
            host.Execute("wait 1");
            Assert.Equal(new[] { "Item17", "Item27", "Item7" }, bob.thirdPersonAnimationController.GetComponentsInChildren<SkinnedMeshRenderer>()
                .Select(part => part.name).Where(name => name.StartsWith("Item")).OrderBy(name => name, System.StringComparer.Ordinal));

            // The arguments are x, y, z and heading. The copy must end within 0.1 units of (10, 0,
            // 10) and within half a degree of 90.
            host.Execute("online-move Bob 10 0 10 90");
            host.Execute("wait 2");
            Assert.True(Vector3.Distance(new Vector3(10f, 0f, 10f), bob.transform.position) < 0.1f);
            Assert.Equal(90f, bob.transform.eulerAngles.y, 0.5f);

            // Once killed here, the copy ignores movement and stays dead. After four seconds the
            // next movement brings it back alive.
            bob.MakePlayerDead(false);
            host.Execute("online-move Bob 12 0 10 90");
            Assert.False(bob.IsAlive());
            host.Execute("wait 4");
            host.Execute("online-move Bob 14 0 10 90");
            Assert.True(bob.IsAlive());
        }

        [Fact]
        public void AnotherPlayersDeathThatHisDeviceReportsCreditsTheLastShotSeenHereAndOneAtHisHeadIsAHeadshotKill()
        {
            PlayerManager bob = QuickPlayWithBob();
            PlayerManager player = MatchManager.Instance.LocalPlayer;
            // Dead of nothing seen here: nobody is credited.
            host.Execute("online-send Bob SetHealth 0");
            Assert.False(bob.IsAlive());
            Assert.Equal(0, player.playerMissionProgress.NoOfKills);
            host.Execute("wait 4");
            host.Execute("online-send Bob SetHealth 100");
            host.Execute("online-move Bob 10 0 10 0");
            Assert.True(bob.IsAlive());

            // Shot at the head from a step above him, close enough that the rifle's spread keeps to the head, then dead by
            // his device's word: a headshot kill, with its banners.
            player.transform.position = bob.transform.position + new Vector3(1f, 0.5f, 1f);
            player.transform.LookAt(new Vector3(bob.transform.position.x, player.transform.position.y, bob.transform.position.z));
            host.Execute("key CnFire 1");
            host.Execute("key CnFire 0");
            host.Execute("online-send Bob SetHealth 0");
            // One shot and the reported death give one kill and one headshot. The events list
            // holds only "Head Shot", while the banner shows "FIRST BLOOD".
            Assert.Equal((1, 1), (player.playerMissionProgress.NoOfKills, player.playerMissionProgress.NoOfHeadShots));
            Assert.Equal(new[] { "Head Shot" }, torrelio.ui.mazemilitia.InGameEvents.Instance.eventList);
            Assert.Equal("FIRST BLOOD", GameHost.Find(Canvas + "InGamePlayUI/InGameEvents/Banner/Image/Name").GetComponent<Text>().text);
        }

        [Fact]
        public void AChatMessageIsShownWithItsSenderOnTheMatchScreenForThreeSeconds()
        {
            QuickPlayWithBob();
            Tap("InGamePlayUI/ChatButton");
            // The text is set with spaces around it. The log shows it trimmed after "Me : ", and
            // the input field is emptied.
            host.Execute("call " + Canvas + "Chat/Window/MessageInputField InputField.set_text \"  hello Bob \"");
            Tap("Chat/Window/SendButton");
            Text log = GameHost.Find(Canvas + "InGamePlayUI/ChatMessageLog").GetComponent<Text>();
            Assert.Equal("Me : hello Bob", log.text);
            Assert.Equal("", GameHost.Find(Canvas + "Chat/Window/MessageInputField").GetComponent<InputField>().text);

            host.Execute("wait 2");
            // A new message two seconds later replaces the log's text and restarts its timer. The
            // log is still shown two seconds after that and hidden by 3.5 seconds.
            host.Execute("online-chat Bob hi there");
            Assert.Equal("Bob : hi there", log.text);
            host.Execute("wait 2");
            Assert.True(log.gameObject.activeSelf);
            host.Execute("wait 1.5");
            Assert.False(log.gameObject.activeSelf);
        }
    
        [Fact]
        public void PushedInvitationsAreListedInTheJoinPopupDecliningOneDropsItAndAcceptingOneJoinsItsRoom()
        {
            host = Run.ToMainMenu();
            // Puts the inviting player in the room that the invitation names.
            host.Execute("online-join Bob DeathMatch_bob");
            // The sender first: the push handler keeps what an incomplete invitation left until all four parts are there.
            host.Execute("push username=Bob roomregion=DeathMatch_bob,eu");
            Tap("MainMenuUi/InvitationsButton");
            // A second invitation arriving while the popup is open is added below the first. The
            // mode shown is the room name's part before "_".
            host.Execute("push username=Ann roomregion=SurvivalMatch_ann,eu");
            Transform rows = GameHost.Find(Canvas + "OnlineJoinPopupPanel/Content").transform;
            Assert.Equal(new[] { "Bob DeathMatch", "Ann SurvivalMatch" }, rows.GetComponentsInChildren<com.ixnenor.mazemilitia.JoinButton>().Select(r => r.username + " " + r.playmode));

            // Declining the second row removes it after a short delay. Only the first sender's
            // name is left in usernameList.
            Tap("OnlineJoinPopupPanel/Content/InvitedFriend(Clone)[1]/NoButton");
            host.Execute("wait 1.5");
            Assert.Equal(1, rows.childCount);
            Assert.Equal(new[] { "Bob" }, com.ixnenor.mazemilitia.FBAppRequestReader.Instance.usernameList);

            // Accepting joins the named room as a non-master, in the DeathMatch mode the room name
            // gives.
            Tap("OnlineJoinPopupPanel/Content/InvitedFriend(Clone)/YesButton");
            host.Execute("wait 4");
            Assert.Equal(Constants.OnlineMultiPlayerSceneName, SceneManager.GetActiveScene().name);
            Assert.Equal("DeathMatch_bob", PhotonNetwork.room.Name);
            Assert.Equal(GameMode.DeathMatch, GameModeManager.Instance.gameMode);
            Assert.False(PhotonNetwork.isMasterClient);
        }
    

        [Fact]
        public void FriendsInvitedFromTheWaitingRoomArePushedItsRoomAndComeFirstInTheListNextTimeAndASearchsRowsCloseWithThePanel()
        {
            host = Run.ToMainMenu();
            // Friends marked as playing are listed first with OFFLINE. A friend without that mark
            // shows INVITE.
            Run.FacebookFriends("[{\"id\":\"2001\",\"name\":\"Bob\",\"plays\":\"true\"},{\"id\":\"2002\",\"name\":\"Carol\"},{\"id\":\"2003\",\"name\":\"Dan\",\"plays\":\"true\"}]");
            Run.SignIn(host, "1001 Alice");
            Tap("MainMenuUi/OnlineButton");
            Tap("OnlineCreateJoinPanel/QuickJoinButton");
            host.Execute("wait 6");
            Tap("InGamePlayUI/waitingForOthers/PlayersButton");
            Tap("OnlinePlayerListPanel/InviteButton");
            Assert.Equal("DeathMatch", GameHost.Find(Canvas + "OnlineInviteFriendPanel/selectedModeName").GetComponent<Text>().text);
            Transform rows = GameHost.Find(Canvas + "OnlineInviteFriendPanel/Content").transform;
            Assert.Equal(new[] { "Bob OFFLINE", "Dan OFFLINE", "Carol INVITE" }, rows.GetComponentsInChildren<com.ixnenor.mazemilitia.InvitableFriendToggle>().Select(r => r.nameText.text + " " + r.statusText.text));

            // The second row is the last friend in the JSON, the one with id 2003.
            com.ixnenor.mazemilitia.InvitableFriendToggle dan = rows.GetChild(1).GetComponent<com.ixnenor.mazemilitia.InvitableFriendToggle>();
            dan.toggle.isOn = true;
            Tap("OnlineInviteFriendPanel/SendButton");
            host.Execute("wait 1");
            // The push goes through a recorded cloud function call. Its payload holds the
            // invitee's id and the room name followed by ",eu", the same form that invitations are
            // read in.
            string calls = File.ReadAllText(Path.Combine(Application.persistentDataPath, "aws", "lambda", "calls.json"));
            var push = System.Text.Json.JsonSerializer.Deserialize<System.Collections.Generic.Dictionary<string, string>>(System.Text.Json.JsonDocument.Parse(calls).RootElement[0].GetProperty("payload").GetString());
            Assert.Equal("2003", push["uid"]);
            Assert.Equal(PhotonNetwork.room.Name + ",eu", push["data"]);
            Assert.True(Shown("OnlinePlayerListPanel"));
            Assert.False(Shown("OnlineInviteFriendPanel"));

            Tap("OnlinePlayerListPanel/InviteButton");
            // Syncing brings the invited friend to the top of the list.
            Tap("OnlineInviteFriendPanel/SyncButton");
            host.Execute("wait 1");
            Assert.Equal(new[] { "Dan", "Bob", "Carol" }, rows.GetComponentsInChildren<com.ixnenor.mazemilitia.InvitableFriendToggle>().Select(r => r.nameText.text));

            // A search's rows go with the panel: opened again, it lists each friend once.
            host.Execute("call " + Canvas + "OnlineInviteFriendPanel/SerachBar InputField.set_text Ca");
            Tap("OnlineInviteFriendPanel/SearchButton");
            Assert.Equal(new[] { "Carol" }, rows.GetComponentsInChildren<com.ixnenor.mazemilitia.InvitableFriendToggle>().Select(r => r.nameText.text));
            Tap("OnlineInviteFriendPanel/CancelButton");
            host.Execute("wait 1");
            Tap("OnlinePlayerListPanel/InviteButton");
            Assert.Equal(new[] { "Dan", "Bob", "Carol" }, rows.GetComponentsInChildren<com.ixnenor.mazemilitia.InvitableFriendToggle>().Select(r => r.nameText.text));
        }
    }
}
