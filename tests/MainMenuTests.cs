/*
 * Drives the main menu through a scripted game host and checks it on screen and in saved data.
 * Each test starts from a fresh main menu via Run.ToMainMenu and acts through Execute commands:
 * "call" invokes a method or button click on an object found by its hierarchy path, and "wait"
 * advances game time. Results are then read back from objects found by path, from DataManager's
 * saved values and from NotificationManager's scheduled list. Static flags such as
 * HZIncentivizedAd.SimulateNotAvailable are shared by every test, so any test that sets one
 * restores it in a finally block.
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
    public class MainMenuTests
    {
        /// <summary>
        /// Reads the UI Text component of the object at a hierarchy path, so assertions can compare
        /// what the player would see.
        /// </summary>
        static string TextOf(string path) { return GameHost.Find(path).GetComponent<Text>().text; }

        [Fact]
        public void ErrorPopupShowsItsTextAndOkClosesIt()
        {
            GameHost host = Run.ToMainMenu();
            // The popup's text is passed as the call's argument, so the description field should
            // show exactly that string.
            host.Execute("call MainMenuCanvas/ErrorPopup ErrorPopup.OpenErrorPopup SD");
            Assert.True(GameHost.Find("MainMenuCanvas/ErrorPopup").activeSelf);
            Assert.Equal("SD", TextOf("MainMenuCanvas/ErrorPopup/descriptionText"));
            host.Execute("call MainMenuCanvas/ErrorPopup/OkButton Button.onClick");
            Assert.False(GameHost.Find("MainMenuCanvas/ErrorPopup").activeSelf);
        }

        [Fact]
        public void PopupSequencerOpensTheLowestQueuedPopupAfterHalfASecondAndSkipsUnknownNames()
        {
            GameHost host = Run.ToMainMenu();
            PopupSequencer sequencer = GameHost.Find("MainMenuCanvas/PopupSequencer").GetComponent<PopupSequencer>();
            // Queues three names, and one of them has no popup. The asserts below show that only
            // the last queued name, DailyBonus, is opened and removed. The other two stay queued
            // in their order.
            sequencer.popups.AddRange(new[] { "Reward", "Unknown", "DailyBonus" });
            host.Execute("call MainMenuCanvas/PopupSequencer PopupSequencer.OpenPopupInSequence");
            // The popup is still hidden right after the call and appears only after the
            // half-second wait, so opening is delayed rather than immediate.
            Assert.False(GameHost.Find("MainMenuCanvas/DailyBonusRewardPopup").activeSelf);
            host.Execute("wait 0.5");
            Assert.True(GameHost.Find("MainMenuCanvas/DailyBonusRewardPopup").activeSelf);
            Assert.False(GameHost.Find("MainMenuCanvas/RewardPopup").activeSelf);
            Assert.Equal(new[] { "Reward", "Unknown" }, sequencer.popups);
        }

        [Fact]
        public void RewardFromTheServerAddsTheCurrenciesGivenSavesAndRefreshesTheHeading()
        {
            GameHost host = Run.ToMainMenu();
            // The arguments give 100 cash, -1 gold and 5 diamonds. The asserts show that -1 leaves
            // the gold row hidden, while the other amounts are added, saved under "cash" and
            // "dia", and shown in the heading.
            host.Execute("call MainMenuCanvas/RewardFromServerPopup RewardFromServerPopup.OpenRewardFromServerPopup Gift Team 100 -1 5");
            Assert.Equal("100", TextOf("MainMenuCanvas/MainMenuHeading/cashText"));
            Assert.Equal("5", TextOf("MainMenuCanvas/MainMenuHeading/diamondText"));
            Assert.False(GameHost.Find("MainMenuCanvas/RewardFromServerPopup/Gold").activeSelf);
            Assert.Equal(100, DataManager.Instance.LoadData<int>("cash"));
            Assert.Equal(5, DataManager.Instance.LoadData<int>("dia"));
        }

        [Fact]
        public void LoginRewardGivesTheSignUpBonusOnceAndTheDailyBonusOnCollectOncePerDayWithAStreak()
        {
            GameHost host = Run.ToMainMenu();
            GameData data = DataManager.Instance.Gamedata;
            // The first login of a fresh profile opens the reward popup with a 500 CASH daily
            // bonus. Cash already stands at 5000 before anything is collected.
            host.Execute("call DataManager DataManager.LoginReward");
            Assert.True(GameHost.Find("MainMenuCanvas/RewardPopup").activeSelf);
            Assert.Equal("500 CASH", TextOf("MainMenuCanvas/DailyBonusRewardPopup/rewardText"));
            Assert.Equal(5000, data.Cash);
            // Collecting adds the shown 500, so 5000 becomes 5500. It also schedules the local
            // notification with id 8.
            host.Execute("call MainMenuCanvas/DailyBonusRewardPopup/CollectButton Button.onClick");
            Assert.Equal(5500, data.Cash);
            Assert.Contains(NotificationManager.Scheduled, n => n.id == 8);

            host.Execute("call MainMenuCanvas/RewardPopup/CloseButton Button.onClick");
            // A second login on the same day shows neither popup, so the daily bonus is paid only
            // once per day.
            host.Execute("call DataManager DataManager.LoginReward");
            Assert.False(GameHost.Find("MainMenuCanvas/DailyBonusRewardPopup").activeSelf);
            Assert.False(GameHost.Find("MainMenuCanvas/RewardPopup").activeSelf);

            // A last gift dated yesterday continues the streak: DayCount goes to 2 and the bonus
            // shown doubles from 500 to 1000.
            data.LastGiftDateTime = DateTime.UtcNow.Date.AddDays(-1);
            host.Execute("call DataManager DataManager.LoginReward");
            Assert.Equal(2, data.DayCount);
            Assert.Equal("1000 CASH", TextOf("MainMenuCanvas/DailyBonusRewardPopup/rewardText"));

            // A gap of three days breaks the streak, so DayCount falls back to 1. DbMaxDayCount
            // keeps the best streak reached, which is 2.
            data.LastGiftDateTime = DateTime.UtcNow.Date.AddDays(-3);
            host.Execute("call DataManager DataManager.LoginReward");
            Assert.Equal(1, data.DayCount);
            Assert.Equal(2, data.DbMaxDayCount);
        }

        [Fact]
        public void RentCrateCooldownRunsTenMinutesThenTheButtonComesBackAndTheReminderIsCancelled()
        {
            GameHost host = Run.ToMainMenu();
            RentCrateTimer timer = GameHost.Find("MainMenuCanvas/CratePanel/RentCrateTimer").GetComponent<RentCrateTimer>();
            // Renting stores the cooldown's end time under "LastRentCrateTime". The button stays
            // disabled while the timer shows the time left.
            host.Execute("call MainMenuCanvas/CratePanel/RentCrateTimer Button.onClick");
            DateTime end = DataManager.Instance.LoadData<DateTime>("LastRentCrateTime");
            // The end lies about ten minutes ahead. The window from 9.9 to 10 minutes allows for
            // the few seconds the click takes.
            Assert.InRange((end - DateTime.Now).TotalMinutes, 9.9, 10);
            Assert.False(timer.rentCrateButton.interactable);
            Assert.True(timer.TimerObject.activeSelf);
            // The text is formatted as hours : minutes : seconds, so a fresh ten-minute cooldown
            // reads 00 : 09 : 5x.
            Assert.StartsWith("00 : 09 : 5", timer.rentCrateTimerText.text);

            // Schedules the crate reminder so that its removal can be checked once the cooldown
            // ends.
            LNBase.ScheduleCrateUnlockNotification(TimeSpan.FromMinutes(10));
            // Moving the saved end time one second into the past makes the cooldown already
            // finished.
            DataManager.Instance.SaveData(DateTime.Now.AddSeconds(-1), "LastRentCrateTime");
            // Turning the object off and on again raises Unity's disable and enable events. After
            // that the timer is expected to read the past end time and finish.
            timer.gameObject.SetActive(false);
            timer.gameObject.SetActive(true);
            host.Execute("wait 0.1");
            Assert.True(timer.rentCrateButton.interactable);
            Assert.False(timer.TimerObject.activeSelf);
            // When the cooldown finishes, the saved end time is reset to DateTime.MinValue and the
            // reminder with id 7 is taken off the schedule.
            Assert.Equal(DateTime.MinValue, DataManager.Instance.LoadData<DateTime>("LastRentCrateTime"));
            Assert.DoesNotContain(NotificationManager.Scheduled, n => n.id == 7);
        }
    
        [Fact]
        public void ClaimDiamondOfferGivesADiamondAfterTheVideoOrOffersARetryCountingDownWhenNoneIsAvailable()
        {
            GameHost host = Run.ToMainMenu();
            host.Execute("call MainMenuCanvas/ClaimDiamondOffer ClaimDiamondOfferPopup.OpenClaimPopup");
            host.Execute("call MainMenuCanvas/ClaimDiamondOffer/ClaimDiamondPopup/WatchVideoButton Button.onClick");
            // While a video is available, watching it grants one diamond, saved under "dia", shows
            // the diamond reward and closes the claim popup.
            Assert.Equal(1, DataManager.Instance.LoadData<int>("dia"));
            Assert.True(GameHost.Find("MainMenuCanvas/WatchVideoRewardsPopup/Diamond").activeSelf);
            Assert.False(GameHost.Find("MainMenuCanvas/ClaimDiamondOffer/ClaimDiamondPopup").activeSelf);

            // With no video available, watching opens the not-available popup instead. The flag is
            // static, so the finally block resets it even if an assert fails.
            Heyzap.HZIncentivizedAd.SimulateNotAvailable = true;
            try
            {
                host.Execute("call MainMenuCanvas/ClaimDiamondOffer ClaimDiamondOfferPopup.OpenClaimPopup");
                host.Execute("call MainMenuCanvas/ClaimDiamondOffer/ClaimDiamondPopup/WatchVideoButton Button.onClick");
                Assert.True(GameHost.Find("MainMenuCanvas/VideoNotAvailablePopup").activeSelf);
                // A retry that finds no video either counts five seconds down before offering another.
                host.Execute("call MainMenuCanvas/VideoNotAvailablePopup/RetryButton Button.onClick");
                // Four seconds into the countdown the timer shows "00" and the retry label is
                // still hidden. The label returns one second later.
                host.Execute("wait 4");
                Assert.Equal("00", TextOf("MainMenuCanvas/VideoNotAvailablePopup/timerText"));
                Assert.False(GameHost.Find("MainMenuCanvas/VideoNotAvailablePopup/retryButtontext").activeSelf);
                host.Execute("wait 1");
                Assert.True(GameHost.Find("MainMenuCanvas/VideoNotAvailablePopup/retryButtontext").activeSelf);
                Heyzap.HZIncentivizedAd.SimulateNotAvailable = false;
                host.Execute("call MainMenuCanvas/VideoNotAvailablePopup/RetryButton Button.onClick");
                // Two diamonds in total: one from the first video and one from the retry once
                // videos are available again.
                Assert.Equal(2, DataManager.Instance.Gamedata.Diamond);
            }
            finally
            {
                Heyzap.HZIncentivizedAd.SimulateNotAvailable = false;
            }
        }

        [Fact]
        public void TwoButtonPopupOffersTheFacebookConnectAndItsYesSignsOutAndBringsTheMainMenuBack()
        {
            GameHost host = Run.ToMainMenu();
            host.Execute("call MainMenuCanvas/MainMenuUi/ConnectFBButton Button.onClick");
            Assert.True(GameHost.Find("MainMenuCanvas/TwoButtonPopup/ConnectFBPopup/Earn5DiamondIcon").activeSelf);
            host.Execute("call MainMenuCanvas/TwoButtonPopup/ConnectFBPopup/LeaveButton Button.onClick");
            Assert.False(GameHost.Find("MainMenuCanvas/TwoButtonPopup/ConnectFBPopup").activeSelf);

            // Sets the sync flag so that the log-out can be seen clearing it.
            PlayerPrefs.SetInt("syncSuccess", 1);
            host.Execute("call MainMenuCanvas/MainMenuUi/ProfileButton Button.onClick");
            host.Execute("call MainMenuCanvas/ProfilePanel/LogOutButton Button.onClick");
            // Answering yes closes the log-out popup and the profile panel, deletes the
            // "syncSuccess" key and shows the main menu again.
            host.Execute("call MainMenuCanvas/TwoButtonPopup/LogOutPopup/YesButton Button.onClick");
            Assert.False(GameHost.Find("MainMenuCanvas/TwoButtonPopup/LogOutPopup").activeSelf);
            Assert.False(GameHost.Find("MainMenuCanvas/ProfilePanel").activeSelf);
            Assert.False(PlayerPrefs.HasKey("syncSuccess"));
            Assert.True(GameHost.Find("MainMenuCanvas/MainMenuUi").activeSelf);
        }

        [Fact]
        public void TheMenuBackgroundCameraRunsInPastTheGateItOpens()
        {
            GameHost host = Run.ToMainMenu();
            Transform camera = GameHost.Find("BackgroundMaze/BackgroundCamera").transform;
            Vector3 start = camera.position;
            host.Execute("wait 3");
            // After three seconds the gate's doors have turned to 270 degrees, compared to one
            // decimal place, and the background camera has moved from its starting point.
            Assert.Equal(270f, GameHost.Find("BackgroundMaze/Gate/Doors").transform.localEulerAngles.y, 1);
            Assert.NotEqual(start, camera.position);
        }
    }
}
