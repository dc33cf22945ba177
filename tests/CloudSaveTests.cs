/*
 * Checks the game's account features end to end through the test host. It covers Facebook sign-in
 * with its one-time bonus, the save mirrored to the AWS player data and a device's save replaced
 * by a user's cloud save. It also covers the kills leaderboard with the global rank, and the
 * friend invite screen. Each test starts its own host into the static host field that Tap and
 * LogOut use, and Run.SignIn signs in a user given as an id followed by a name. The host's wait
 * command lets time pass so that saves, uploads and timed panels complete before the asserts read
 * AWSManager, FB and files under Application.persistentDataPath.
 */
using System;
using System.IO;
using System.Linq;
using Facebook.Unity;
using Host;
using Ixnenor.MazeMilitia.Gameplaycode;
using torrelio.ui.mazemilitia;
using UnityEngine;
using Xunit;
using DataManager = torrelio.ui.mazemilitia.DataManager;

namespace Tests
{
    public class CloudSaveTests
    {
        /// <summary>
        /// Each test's Run.Start or Run.ToMainMenu replaces this field, and Tap and LogOut talk to
        /// the latest host.
        /// </summary>
        static GameHost host;

        static void Tap(string path)
        {
            // Paths are relative to MainMenuCanvas, and a reply that does not start with "called"
            // fails the test.
            Assert.StartsWith("called", host.Execute("call MainMenuCanvas/" + path + " Button.onClick"));
        }

        static void LogOut()
        {
            // The player opens the profile, logs out and confirms in the two-button popup. The
            // one-second wait lets the log-out finish before the caller checks state.
            Tap("MainMenuUi/ProfileButton");
            Tap("ProfilePanel/LogOutButton");
            Tap("TwoButtonPopup/LogOutPopup/YesButton");
            host.Execute("wait 1");
        }

        static string NewDataFolder()
        {
            // A new GUID per call gives each test its own empty save folder. The test can then
            // start the game on that folder again to check what persists across starts.
            return Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        }

        [Fact]
        public void AFirstSignInGivesTheSignUpBonusMirrorsTheSaveInTheAccountAndLastsUntilLogOut()
        {
            string data = NewDataFolder();
            host = Run.Start(data);
            // A first start on an empty folder needs the language box confirmed, and the menu is
            // given 3 seconds before the connect button is tapped.
            host.Execute("call SelectLanguageBox/OkButton Button.onClick");
            host.Execute("wait 3");
            Tap("MainMenuUi/ConnectFBButton");
            Tap("TwoButtonPopup/ConnectFBPopup/ConnectButton");
            host.Execute("wait 2");
            // Nobody signs in in the dialog: nothing changes.
            Assert.False(FB.IsLoggedIn);
            Assert.Equal(0, DataManager.Instance.Gamedata.Cash);

            // The user's first sign-in pays 5000 cash and 100 gold and mirrors the save to the
            // cloud player data, where the values are stored as strings.
            Run.SignIn(host, "1001 Alice Smith");
            GameData save = DataManager.Instance.Gamedata;
            Assert.Equal((5000, 100), (save.Cash, save.Gold));
            Assert.True(AWSManager.Instance.isUserAuthorized);
            Assert.Equal(("1001", "5000"), (AWSManager.Instance.playerData.Get("uid"), AWSManager.Instance.playerData.Get("cash")));
            // A saved change reaches the cloud copy within half a second: 100 + 5 = 105.
            save.Gold += 5;
            DataManager.Instance.SaveGameData(false);
            host.Execute("wait 0.5");
            Assert.Equal("105", AWSManager.Instance.playerData.Get("gold"));

            // The next start signs the same user in again: no second bonus.
            host = Run.Start(data);
            // A restart on the same folder with the user still signed in.
            host.Execute("wait 3");
            Assert.True(FB.IsLoggedIn);
            Assert.True(AWSManager.Instance.isUserAuthorized);
            Assert.Equal((5000, 105), (DataManager.Instance.Gamedata.Cash, DataManager.Instance.Gamedata.Gold));

            LogOut();
            Assert.False(FB.IsLoggedIn);
            Assert.False(AWSManager.Instance.isUserAuthorized);
            // After log-out, a restart on the same folder stays signed out.
            host = Run.Start(data);
            host.Execute("wait 3");
            Assert.False(FB.IsLoggedIn);
        }

        [Fact]
        public void SigningInAsAUserWhoseSaveIsInTheCloudReplacesTheDevicesSaveWithIt()
        {
            host = Run.ToMainMenu();
            Run.SignIn(host, "1001 Alice");
            // Asks AWSManager to sync Alice's save to the cloud, then waits for the sync.
            host.Execute("call AWSManager AWSManager.SyncOnVideoAd");
            host.Execute("wait 1");
            LogOut();

            Run.SignIn(host, "2002 Bob");
            // Bob changes the device's save to 12345 cash.
            DataManager.Instance.Gamedata.Cash = 12345;
            host.Execute("wait 1");
            LogOut();

            Run.SignIn(host, "1001 Alice");
            // Alice's sign-in brings back her cloud save with 5000 cash, in place of Bob's 12345
            // on the device.
            Assert.Equal(5000, DataManager.Instance.Gamedata.Cash);
            Assert.Equal("1001", AWSManager.Instance.playerData.Get("uid"));
        }

        [Fact]
        public void ThePlayersKillsGoOnTheLeaderboardAndTheGlobalRankCountsThePlayersWithMoreKills()
        {
            host = Run.ToMainMenu();
            // The host keeps the leaderboard table as a JSON file of DynamoDB items, with each
            // attribute tagged S for a string or N for a number.
            string table = Path.Combine(Application.persistentDataPath, "aws", "dynamodb", "leaderboard.json");
            Directory.CreateDirectory(Path.GetDirectoryName(table));
            // Rows other players' rounds wrote.
            File.WriteAllText(table, "[" + string.Join(",", new[] { ("a", 10), ("b", 5), ("c", 4), ("d", 2) }
                .Select(r => "{\"uid\":{\"S\":\"" + r.Item1 + "\"},\"gametitle\":{\"S\":\"m\"},\"kills\":{\"N\":\"" + r.Item2 + "\"}}")) + "]");
            // With 4 kills the player ties with c. Only a (10) and b (5) have more, so the rank is
            // 2 + 1 = 3, and the tie does not count.
            DataManager.Instance.Gamedata.Kills = 4;
            host.Execute("call AWSManager AWSManager.updateLeaderboard 4");
            host.Execute("call AWSManager AWSManager.GetGlobalRank");
            host.Execute("wait 0.5");
            // The player's row is written with the device's unique identifier as its uid.
            Assert.Contains("\"" + SystemInfo.deviceUniqueIdentifier + "\"", File.ReadAllText(table));
            Assert.Equal(3, DataManager.Instance.currentGlobalRank);

            // Showing the rank panel fills its text and records the rank as LastGlobalRank. 3
            // seconds later the panel is hidden again.
            host.Execute("call MainMenuCanvas/GlobalRank GlobalRank.EnableInUi");
            host.Execute("wait 1.2");
            Assert.Equal("3", GameHost.Find("MainMenuCanvas/GlobalRank/rankText").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal(3, DataManager.Instance.LastGlobalRank);
            host.Execute("wait 3");
            Assert.False(GameHost.Find("MainMenuCanvas/GlobalRank").activeSelf);
        }

        [Fact]
        public void TheInviteScreenListsTheFacebookFriendsItsSearchOnlyTheMatchesAndTheirInvitationPaysCashOnce()
        {
            host = Run.ToMainMenu();
            // Two friends are supplied as the Facebook friends JSON before signing in.
            Run.FacebookFriends("[{\"id\":\"2001\",\"name\":\"Bob Brown\",\"picture\":\"\"},{\"id\":\"2002\",\"name\":\"Carol\",\"picture\":\"\"}]");
            Run.SignIn(host, "1001 Alice");
            // Cash is read after sign-in, so the sign-up bonus is kept out of the invite reward.
            int cash = DataManager.Instance.Gamedata.Cash;
            Tap("MainMenuHeading/InviteButton");
            Transform rows = GameHost.Find("MainMenuCanvas/InviteFriendPanel/Content").transform;
            // Reads the friend name of each row under Content, in order, afresh on every call.
            string[] Rows() { return Enumerable.Range(0, rows.childCount).Select(i => rows.GetChild(i).GetComponent<FreeFriendInvite>().friendName.text).ToArray(); }
            Assert.Equal(new[] { "Bob Brown", "Carol" }, Rows());

            // Each search lists only its own matches; a closed search and an empty one leave the full list once.
            string[] Search(string text) { GameHost.Find("MainMenuCanvas/InviteFriendPanel/SerachBar").GetComponent<UnityEngine.UI.InputField>().text = text; Tap("InviteFriendPanel/SearchButton"); return Rows(); }
            // Search sets the SerachBar text and presses the search button. "b" leaves only Bob
            // Brown, and "C" leaves only Carol.
            Assert.Equal(new[] { "Bob Brown" }, Search("b"));
            Assert.Equal(new[] { "Carol" }, Search("C"));
            Tap("InviteFriendPanel/CloseButton");
            Tap("MainMenuHeading/InviteButton");
            Assert.Equal(new[] { "Bob Brown", "Carol" }, Rows());
            Assert.Equal(new[] { "Bob Brown", "Carol" }, Search(""));

            // Inviting all and sending pays 5 cash per friend (2 * 5 here) and writes one request
            // to both ids into the host's sent-requests file. It also closes the panel.
            Tap("InviteFriendPanel/InviteAllButton");
            Tap("InviteFriendPanel/SendButton");
            host.Execute("wait 0.5");
            Assert.Equal(cash + 2 * 5, DataManager.Instance.Gamedata.Cash);
            Assert.Contains("\"to\":[\"2001\",\"2002\"]", File.ReadAllText(Path.Combine(Application.persistentDataPath, "facebook", "requests-sent.json")));
            Assert.False(GameHost.Find("MainMenuCanvas/InviteFriendPanel").activeSelf);

            Tap("MainMenuHeading/InviteButton");
            // Sending again to the same friends pays nothing more.
            Tap("InviteFriendPanel/SendButton");
            host.Execute("wait 0.5");
            Assert.Equal(cash + 2 * 5, DataManager.Instance.Gamedata.Cash);
        }
    }
}
