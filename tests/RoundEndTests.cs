/*
 * Plays a two-player LAN death match set up by DamageTests until its round clock runs out. It then
 * checks the scoreboard that opens under the main menu canvas: its rows, rank rewards, level-up,
 * two-times bonus and the start of the next round. Text reads a label by object path and Row reads
 * one player's row, both through GameHost.Find. All frame waits go through the host that
 * DamageTests.Match started.
 */
using System.Linq;
using Host;
using Ixnenor.MazeMilitia.Gameplaycode;
using torrelio.ui.mazemilitia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using DataManager = torrelio.ui.mazemilitia.DataManager;

namespace Tests
{
    public class RoundEndTests
    {
        const string Board = "MainMenuCanvas/ScoreboardPanel/";

        static string Text(string path)
        {
            return GameHost.Find(path).GetComponent<Text>().text;
        }

        static string[] Row(int index)
        {
            // GetChild(index + 1) skips the first child of Players, so index 0 is the top-ranked
            // row.
            Transform row = GameHost.Find(Board + "Players").transform.GetChild(index + 1);
            return new[] { "rankText", "playerNameText", "killsText", "deathText", "doubleKill" }.Select(t => row.Find(t).GetComponent<Text>().text).ToArray();
        }

        /// <summary>Plays on until the round's clock runs out and the scoreboard shows.</summary>
        static void ToRoundEnd()
        {
            // Runs at most 310 one-second waits and stops at the first frame the scoreboard is
            // active; the assertion after the loop fails if the scoreboard never opened.
            for (int second = 0; second < 310 && !GameHost.Find(Board).activeSelf; second++)
                DamageTests.host.Execute("wait 1");
            Assert.True(GameHost.Find(Board).activeSelf);
        }

        [Fact]
        public void WhenTheClockRunsOutTheScoreboardRanksByKillsCreditsTheRankRewardAndTheNextRoundStarts()
        {
            (PlayerManager player, PlayerManager bob) = DamageTests.Match();
            GameData data = DataManager.Instance.Gamedata;
            int cash = data.Cash;
            DamageTests.BobFires(bob, player, 6);
            DamageTests.host.Execute("wait 5");
            // The five-second wait and the move to three units off the shooter's position let the
            // second volley reach the player again after the first kill.
            player.transform.position = bob.transform.position + new Vector3(3f, 0f, 3f);
            DamageTests.BobFires(bob, player, 6);
            Assert.Equal(2, bob.playerMissionProgress.NoOfKills);

            ToRoundEnd();
            Assert.Equal(new[] { "1", "Bob", "2", "0", "1" }, Row(0));
            Assert.Equal(new[] { "2", "Player", "0", "2", "0" }, Row(1));
            // Second place, no kills: the runner-up's reward.
            Assert.Equal(("200", "20", "1000"), (Text(Board + "rewardXpText"), Text(Board + "rewardGoldText"), Text(Board + "rewardCashText")));
            // Experience was zero on this fresh save, so it equals the 200 reward, and cash grows
            // by exactly the 1000 shown; the cash label catches up a second later.
            Assert.Equal((200, cash + 1000), (data.Experience, data.Cash));
            DamageTests.host.Execute("wait 1");
            Assert.Equal((cash + 1000).ToString(), Text(Board + "cashText"));

            DamageTests.host.Execute("wait 15");
            Assert.False(GameHost.Find(Board).activeSelf);
            DamageTests.host.Execute("wait 2");
            // Fifteen seconds later the scoreboard is gone, and two seconds after that the round
            // clock reads four or five minutes, so a new round has begun.
            Assert.Matches("0[45]:", Text("MainMenuCanvas/InGamePlayUI/roundTimeText"));
        }

        [Fact]
        public void ALevelUpSpendsItsXpAndTheTwoTimesBonusCreditsTheRewardOnceMore()
        {
            DamageTests.Match(save: data => data.Experience = 1950, alone: true);
            GameData save = DataManager.Instance.Gamedata;
            ToRoundEnd();
            // Alone without a kill is no victory: first place takes the round's 100 XP, past the 2000 that level 1 needs.
            Assert.Equal("100", Text(Board + "rewardXpText"));
            // Worked through: 1950 plus 100 is 2050; level 1 takes its 2000, leaving level 2 with
            // 50.
            Assert.Equal((2, 50), (save.Level, save.Experience));
            Assert.True(GameHost.Find(Board + "levelUpPopup").activeSelf);
            int cash = save.Cash;

            Assert.StartsWith("called", DamageTests.host.Execute("call " + Board + "TwoXClaimButton Button.onClick"));
            DamageTests.host.Execute("wait 0.1");
            // The bonus adds 500 cash and the round's 100 XP once more (50 + 100 = 150), and the
            // shown XP reward doubles to 200. The button then hides and the unclaimed-bonus flag
            // clears.
            Assert.Equal((cash + 500, 150), (save.Cash, save.Experience));
            Assert.Equal("200", Text(Board + "rewardXpText"));
            Assert.False(GameHost.Find(Board + "TwoXClaimButton").activeSelf);
            Assert.False(MainMenuManager.Instance.scoreboardPanel.didNotClaimBonus);
        }

        [Fact]
        public void TheLocalPlayersKillsShowFirstBloodHeadShotAndStreakBannersOneAfterAnother()
        {
            (PlayerManager player, PlayerManager bob) = DamageTests.Match();
            const string Banner = "MainMenuCanvas/InGamePlayUI/InGameEvents/Banner";
            player.YouKilledEnemy(bob.transform, true);
            player.YouKilledEnemy(bob.transform, false);
            // Two kills in a row: the first shows the first-blood banner at once, while the head
            // shot and the double kill wait in the event list.
            DamageTests.host.Execute("wait 0.1");
            Assert.Equal("FIRST BLOOD", Text(Banner + "/Image/Name"));
            Assert.Equal(new[] { "Head Shot", "Double Kill" }, InGameEvents.Instance.eventList);
            Assert.Equal(1, player.gamePlayEventSync.NoOfDoubleKill);
            DamageTests.host.Execute("wait 3");
            // After three seconds the first banner has given way to the next queued one.
            Assert.Equal("HEAD SHOT", Text(Banner + "/Image/Name"));

            // A death ends the streak.
            player.MakePlayerDead(false);
            player.YouKilledEnemy(bob.transform, false);
            // After the death the next kill counts as the first of a new streak, so neither the
            // double nor the triple count rises.
            Assert.Equal((1, 0), (player.gamePlayEventSync.NoOfDoubleKill, player.gamePlayEventSync.NoOfTripleKill));
        }
    }
}
