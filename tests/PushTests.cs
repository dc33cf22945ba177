/*
 * Drives the game's push-message handling through the test host. Each test opens the main menu on
 * a fresh data folder and feeds messages as key=value fields with the host's push command. It lets
 * frames run with wait, then checks the save data, menu objects, clan state, scheduled
 * notifications or files the game wrote under its data folder. The checks read the game's
 * singletons, such as DataManager, ClanManager and FBAppRequestReader, right after the messages
 * that should have changed them.
 */
using System.IO;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using com.clans.server;
using com.clans.support;
using com.clans.UI;
using com.ixnenor.mazemilitia;
using Host;
using torrelio.ui.mazemilitia;
using UnityEngine;
using Xunit;
using DataManager = torrelio.ui.mazemilitia.DataManager;

namespace Tests
{
    public class PushTests
    {
        [Fact]
        public void AServerRewardIsGrantedAndAPlayInvitationToARoomOfAModeIsKeptForTheJoinPopup()
        {
            GameHost host = Run.ToMainMenu();
            GameData save = DataManager.Instance.Gamedata;
            // A quoted field keeps its space inside the value, while the other fields are split at
            // spaces. The reward lands in the save data read just before, and the test expects its
            // totals to equal exactly the pushed 500 cash and 2 diamonds.
            host.Execute("push \"title=A gift\" cash=500 diamond=2");
            host.Execute("wait 1");
            Assert.Equal((500, 2), (save.Cash, save.Diamond));
            Assert.True(GameHost.Find("MainMenuCanvas/RewardFromServerPopup").activeSelf);

            host.Execute("push roomregion=DeathMatch_abc,eu username=Bob");
            host.Execute("push roomregion=abc,eu username=Ann");
            FBAppRequestReader invitations = FBAppRequestReader.Instance;
            // The four lists joined give exactly four words, so only the first invitation is kept.
            // Its roomregion splits at the comma into room name and region, and the part before
            // the underscore becomes the play mode. The second invitation, whose room name has no
            // mode before an underscore, adds nothing.
            Assert.Equal("DeathMatch_abc Bob DeathMatch eu", string.Join(" ", new[] { invitations.roomnameList, invitations.usernameList, invitations.playmodeList, invitations.regionList }.SelectMany(l => l)));
        }

        [Fact]
        public void ClanMessagesKeepTheClanSwitchItsPanelsAddAFetchedMemberAndSetTheWarTimeWithItsReminders()
        {
            GameHost host = Run.ToMainMenu();
            ClanPanel clans = com.ixnenor.mazemilitia.UIManager.Instance.clanPanel;
            host.Execute("push req=1 clanid=C42");
            // Joining through a push switches the clan screen at once, with no wait: the clan
            // panel and button show, the join panel and button hide, and the quick-join label is
            // reset.
            Assert.Equal("C42", ClanManager.Instance.MyClanId);
            Assert.True(clans.myClanPanel.activeSelf && clans.headerButtonPanel.myClanButton.activeSelf);
            Assert.False(clans.joinClanPanel.gameObject.activeSelf || clans.headerButtonPanel.joinClanButton.activeSelf);
            Assert.Equal("Quick Join", clans.joinClanPanel.quickJoinButtonText.text);

            host.Execute("push req=1 uid=U7");
            Assert.Equal(new[] { "U7" }, clans.myClanWarPanel.members);
            host.Execute("push req=1 clantime=2030-01-01T12:00:00Z");
            Assert.Equal(new System.DateTime(2030, 1, 1, 12, 0, 0), ClanTimer.Instance.warStartsAt);
            // A new time replaces the two reminders, 15 and 5 minutes before the war.
            host.Execute("push req=4 clantime=2031-06-01T18:30:00Z");
            System.TimeSpan left = new System.DateTime(2031, 6, 1, 18, 30, 0) - System.DateTime.UtcNow;
            // Each reminder's delay is the time left until the war minus its lead. With the war
            // 600 minutes away, the delays are about 585 and 595 minutes, and left minus delay
            // rounds to 15 and 5. Only ids 9 and 10 are read, ordered by id, so other scheduled
            // notifications do not affect this check.
            Assert.Equal(new[] { 15.0, 5.0 }, NotificationManager.Scheduled.Where(n => n.id == 9 || n.id == 10).OrderBy(n => n.id).Select(n => System.Math.Round((left - n.delay).TotalMinutes)));

            host.Execute("push req=1 kickme=1");
            // Being kicked clears the clan id and brings back the join panel and button, the
            // reverse of the switch above.
            Assert.Null(ClanManager.Instance.MyClanId);
            Assert.True(clans.joinClanPanel.gameObject.activeSelf && clans.headerButtonPanel.joinClanButton.activeSelf);
            Assert.False(clans.myClanPanel.activeSelf);
        }

        [Fact]
        public void AClanWarPushJoinsTheWarRoom()
        {
            GameHost host = Run.ToMainMenu();
            host.Execute("online-join Zed ClanWar_77");
            // A friend's answer to an online-status probe, with its uid, came before.
            host.Execute("push uid=U9 handshakenumber=5 isopen=true");
            host.Execute("push req=3 roomname=ClanWar_77");
            // The four-second wait covers the room join and the scene load that follows it.
            host.Execute("wait 4");
            Assert.Equal("ClanWar_77", PhotonNetwork.room.Name);
            Assert.Equal(Ixnenor.MazeMilitia.Gameplaycode.Constants.OnlineMultiPlayerSceneName, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void ThePushTokenIsRegisteredOnceForTheSignedInPlayerAndForgottenOnLogOut()
        {
            GameHost host = Run.ToMainMenu();
            string table = Path.Combine(Application.persistentDataPath, "aws", "dynamodb", "fcm.json");
            host.Execute("facebook-user 1001 Alice");
            host.Execute("call MainMenuCanvas/ProfilePanel ProfilePanel.FBConnectButtonPressed");
            host.Execute("wait 2");
            // Signing in as Facebook user 1001 writes the device token both into the table file
            // under the data folder and into PlayerPrefs.
            Assert.Contains("local-device-token", File.ReadAllText(table));
            Assert.Equal("local-device-token", PlayerPrefs.GetString("fcmToken"));
            File.Delete(table);
            SendToDB.Instance.SendUserDataToServer();
            host.Execute("wait 1");
            // With the file deleted, sending the user data again does not recreate it, so the
            // token is registered only once per sign-in.
            Assert.False(File.Exists(table));

            // An empty JSON array gives logout an existing table to remove the token from.
            File.WriteAllText(table, "[]");
            host.Execute("call MainMenuCanvas/ProfilePanel ProfilePanel.FBConnectButtonPressed");
            host.Execute("wait 1");
            MyFB.Instance.InitiateLogout();
            host.Execute("wait 1");
            Assert.DoesNotContain("local-device-token", File.ReadAllText(table));
            Assert.False(PlayerPrefs.HasKey("fcmToken"));
        }

        [Fact]
        public void TheOnlineStatusProbeIsAnsweredToTheGamesWebServerAndAFailedTokenDeleteIsSentAgainOnlyAfterAWait()
        {
            GameHost host = Run.ToMainMenu();
            string calls = Path.Combine(Application.persistentDataPath, "webserver", "calls.json");
            host.Execute("push usertoken=tok1 handshake=7");
            // The game's requests end once the web server has answered them (it keeps the call first), or once they failed.
            System.Collections.IList inFlight = (System.Collections.IList)typeof(WWW).GetField("_inFlight", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            while (inFlight.Count > 0)
                host.Execute("wait 0.1");
            Assert.Contains("\"token\":\"tok1\",\"handshake\":\"7\",\"isopen\":\"false\"", File.ReadAllText(calls));

            // The signed-in player's push token is deleted from a server that cannot be reached: it is sent again only after a wait.
            host.Execute("facebook-user 1001 Alice");
            host.Execute("call MainMenuCanvas/ProfilePanel ProfilePanel.FBConnectButtonPressed");
            host.Execute("wait 2");
            Server.Instance.serverURL = "http://localhost:1/";
            SendToDB.Instance.DeleteRequest();
            WWW delete = (WWW)inFlight[inFlight.Count - 1];
            while (delete.keepWaiting)
                host.Execute("wait 0.1");
            host.Execute("wait 1");
            // The failed delete's request has ended and one more second has passed, yet no new
            // request is in flight, so the delete is not resent at once.
            Assert.Empty(inFlight);
        }
    }
}
