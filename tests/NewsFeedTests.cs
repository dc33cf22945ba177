/*
 * Checks the news feed panel, which lists offers that depend on the player's level, cash, gold and
 * owned items, pays for a tapped offer and opens the screen it points to. Helpers share one static
 * host that each test sets through OpenNewsFeed or Run.ToMainMenu. Offers reads the headings of
 * the current rows, and TapOffer clicks a row by finding its heading's position among them. Reopen
 * rebuilds the list after a test changes the game data directly.
 */
using System;
using System.Linq;
using Host;
using torrelio.ui.mazemilitia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class NewsFeedTests
    {
        /// <summary>
        /// Path of the parent object whose children are the offer rows.
        /// </summary>
        const string Content = "MainMenuCanvas/NewsFeedPanel/Content";

        /// <summary>
        /// Shared by the helpers. It only holds a valid host after a test has opened the main menu.
        /// </summary>
        static GameHost host;
        static GameData Data { get { return DataManager.Instance.Gamedata; } }

        /// <summary>The main menu, a player at that level with that cash, and the news feed opened.</summary>
        static void OpenNewsFeed(int level, int cash, int gold = 0)
        {
            host = Run.ToMainMenu(level, cash, gold);
            host.Execute("call MainMenuCanvas/MainMenuUi/NewsButton Button.onClick");
        }

        static string[] Offers()
        {
            // The short wait lets the feed rebuild its rows before they are read. The headings
            // come back in hierarchy order.
            host.Execute("wait 0.1");
            return GameHost.Find(Content).GetComponentsInChildren<NotificationPrefab>().Select(n => n.headingText.text).ToArray();
        }

        static void TapOffer(string heading)
        {
            // The row's index among the headings is used as the index of the same-named clone in
            // the path. This assumes the rows are Content's direct children in the same order.
            int index = Array.IndexOf(Offers(), heading);
            Assert.True(index >= 0, heading + " is not offered");
            // Execute returns text that begins with "called" when the target was found and
            // invoked, so a missing row fails here.
            Assert.StartsWith("called", host.Execute("call " + Content + "/NotificationPrefab(Clone)[" + index + "]/clickBtn Button.onClick"));
        }

        static void Reopen()
        {
            // Turning the panel off and on makes it list the offers again from the current data.
            GameObject news = GameHost.Find("MainMenuCanvas/NewsFeedPanel");
            news.SetActive(false);
            news.SetActive(true);
        }

        [Fact]
        public void AGunOfferOpensTheArmoryOnThatGunAndBackReturnsToTheMainMenu()
        {
            OpenNewsFeed(5, 20000);
            // Takes the first gun offer, whose heading reads "Unlock " followed by the gun name.
            // For example, "Unlock MK18" gives "MK18".
            string offer = Offers().First(o => o.StartsWith("Unlock "));
            string gun = offer.Substring("Unlock ".Length);
            TapOffer(offer);
            // The armory opens behind a loading screen, so the test waits before checking it.
            host.Execute("wait 5");

            GunSelectScripts armory = MainMenuManager.Instance.gunSelectScript;
            Assert.True(armory.gameObject.activeInHierarchy);
            Assert.Equal(gun, armory._gunName);
            // The armory's weapon key follows the gun's category: "PrimaryWeapon" for primary guns
            // and "SecondaryWeapon" for all others.
            Assert.Equal(WeaponUpgradeDataHolder.Instance.GetWeaponUpgradeDataOf(gun).weaponCategory == WeaponCategory.Primary ? "PrimaryWeapon" : "SecondaryWeapon", armory.weaponTypeKey);
            Assert.False(GameHost.Find("MainMenuCanvas/NewsFeedPanel").activeSelf);
            Assert.False(StartScreenUIManager.Instance.loadingScreen.activeSelf);

            host.Execute("call MainMenuCanvas/BackButton Button.onClick");
            host.Execute("wait 1");
            Assert.True(GameHost.Find("MainMenuCanvas/MainMenuUi").activeSelf);
            Assert.False(armory.gameObject.activeInHierarchy);
        }

        [Fact]
        public void RecommendationSkipsOwnedAndEquipmentAndClimbsLevelsOnlyWhenAsked()
        {
            host = Run.ToMainMenu();
            MainMenuRecommendItem recommend = MainMenuRecommendItem.Instance;
            // At level 2 the recommendation is IWIX95.
            Assert.Equal("IWIX95", recommend.SetRecommendedItem(2));
            // At level 1 the free guns are owned and the rest is equipment: nothing, and its offer is hidden.
            GameObject offer = new GameObject("Offer");
            Assert.Equal("", recommend.SetRecommendedItem(1, offer));
            Assert.False(offer.activeSelf);
            // With the third argument true, the search moves on to higher levels and finds IWIX95.
            Assert.Equal("IWIX95", recommend.SetRecommendedItem(1, null, true));

            // Once IWIX95 is owned, level 2 has nothing left. The passed offer object is hidden,
            // and is shown again when climbing finds MK18.
            Data.Unlockgun.Add("IWIX95", true);
            offer.SetActive(true);
            Assert.Equal("", recommend.SetRecommendedItem(2, offer));
            Assert.False(offer.activeSelf);
            offer.SetActive(true);
            Assert.Equal("MK18", recommend.SetRecommendedItem(2, offer, true));
            Assert.True(offer.activeSelf);
        }

        [Fact]
        public void OffersFollowThePlayersStateAndEachTapPaysAndSaves()
        {
            OpenNewsFeed(1, 5000, 20);
            string[] offers = Offers();
            // The expected offers for level 1 with 5000 cash and 20 gold, in the order they are
            // listed.
            Assert.Equal(new[] { "Not1", "Not3", "Not5", "Upgrade P26", "Not11", "Not13", "Rent IWIX95", "Rent MK18", "Not16" }, offers);

            // Tapping "Not11" costs 50 cash (5000 to 4950) and sets the frag grenade count to 8.
            // Tapping "Not13" costs 10 more (4940) and sets medkits to 5. Both then drop from the
            // list.
            TapOffer("Not11");
            Assert.Equal(4950, Data.Cash);
            Assert.Equal(8, Data.ammoCount["FragGrenade"]);
            TapOffer("Not13");
            Assert.Equal(4940, Data.Cash);
            Assert.Equal(5, Data.MedKit);
            Assert.DoesNotContain("Not11", Offers());
            Assert.DoesNotContain("Not13", Offers());

            // With 450 cash and 19 gold, "Upgrade P26" and "Rent MK18" are no longer offered, but
            // "Rent IWIX95" still is.
            Data.Cash = 450;
            Data.Gold = 19;
            Reopen();
            Assert.Equal(new[] { "Not1", "Not3", "Not5", "Rent IWIX95", "Not16" }, Offers());
        }

        [Fact]
        public void ProPackAndXpBoosterRunTenMinutesAndEndAfterARestartToo()
        {
            OpenNewsFeed(1, 0);
            // "Not3" and "Not5" turn on the pro pack and the 150 XP boost. The pro pack's end is
            // saved in UTC about ten minutes ahead.
            TapOffer("Not3");
            TapOffer("Not5");
            Assert.True(Data.playerProfile.hasProPackActivated && Data.playerProfile.hasXp150BoostActivated);
            Assert.InRange((DataManager.Instance.LoadData<DateTime>("ProPackEndTime") - DateTime.UtcNow).TotalMinutes, 9.9, 10);
            Assert.DoesNotContain("Not3", Offers());

            // An end time already passed and a deleted XP boost key must both switch the effects
            // off at the next check, as they would after a restart.
            DataManager.Instance.SaveData(DateTime.UtcNow.AddSeconds(-1), "ProPackEndTime");
            DataManager.Instance.DeleteData("XpBoostEndTime");
            host.Execute("wait 0.1");
            Assert.False(Data.playerProfile.hasProPackActivated || Data.playerProfile.hasXp150BoostActivated);
        }

        [Fact]
        public void CratesGiveOneVideoRewardTheFreeOneOnceAndTheAdOneAfterAVideo()
        {
            OpenNewsFeed(1, 0);
            // Sets the free crate flag and rebuilds the list, so that the free crate offer "Not9"
            // appears.
            Data.playerProfile.haveFreeCrate = true;
            Reopen();
            TapOffer("Not9");
            Assert.False(Data.playerProfile.haveFreeCrate);
            // Exactly one reward is given: 250 cash, 50 gold or 1 diamond.
            Assert.Equal(1, new[] { Data.Cash == 250, Data.Gold == 50, Data.Diamond == 1 }.Count(won => won));
            // Opening the free crate also disables the rent crate button.
            Assert.False(GameHost.Find("MainMenuCanvas/CratePanel/RentCrateTimer").GetComponent<CrateTimer>().rentCrateButton.interactable);
            Assert.DoesNotContain("Not9", Offers());

            Heyzap.HZIncentivizedAd.SimulateNotAvailable = true;
            try
            {
                TapOffer("Not16");
                Assert.True(GameHost.Find("MainMenuCanvas/VideoNotAvailablePopup").activeSelf);
                // Starting from zero, cash/250 + gold/50 + diamonds counts the rewards won with
                // integer division. For example, 250 cash gives 1 + 0 + 0. The sum stays 1 because
                // no video played.
                Assert.Equal(1, Data.Cash / 250 + Data.Gold / 50 + Data.Diamond);
            }
            finally
            {
                Heyzap.HZIncentivizedAd.SimulateNotAvailable = false;
            }
            TapOffer("Not16");
            // With videos available again, the ad crate adds a second reward.
            Assert.Equal(2, Data.Cash / 250 + Data.Gold / 50 + Data.Diamond);
        }

        [Fact]
        public void NewsSlidesShowTheRemoteConfigPagesWithTheirLogoFlagsAndWatchOpensTheLink()
        {
            OpenNewsFeed(1, 0);
            // The first slide shows its title with the watch button's icon. The second slide hides
            // the icon and shows the text "Host" instead.
            Assert.Equal("Play online", GameHost.Find("MainMenuCanvas/NewsFeedPanel/Slide1/Title").GetComponent<Text>().text);
            Assert.True(GameHost.Find("MainMenuCanvas/NewsFeedPanel/Slide1/WatchButton/Icon").activeSelf);
            host.Execute("call MainMenuCanvas/NewsFeedPanel/NextSlideButton Button.onClick");
            Assert.False(GameHost.Find("MainMenuCanvas/NewsFeedPanel/Slide2/WatchButton/Icon").activeSelf);
            Assert.Equal("Host", GameHost.Find("MainMenuCanvas/NewsFeedPanel/Slide2/WatchButton/IconLessText").GetComponent<Text>().text);

            // Console output is redirected because opening a link is reported there as "open url:
            // ...". The original writer is restored in the finally block.
            System.IO.StringWriter output = new System.IO.StringWriter();
            System.IO.TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                host.Execute("call MainMenuCanvas/NewsFeedPanel/Slide2/WatchButton Button.onClick");
            }
            finally
            {
                Console.SetOut(console);
            }
            // The link opened is the fourth '|'-separated field of the second feed page's links.
            Assert.Contains("open url: " + Ixnenor.MazeMilitia.Gameplaycode.UpdateChecker.Instance.FeedPage2Links.Split('|')[3], output.ToString());
        }
    }
}
