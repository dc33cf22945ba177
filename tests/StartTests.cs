/*
 * Starts the game through the test host and checks the first launch: the language picker in the
 * Logo scene, the move to the main menu, and the reminders scheduled there. Run holds the start-up
 * helpers the other test classes share. These give a host on a fresh, uniquely named temp folder,
 * the path through the picker into the main menu, Facebook sign-in through the menu, and friend
 * lists written under the data folder.
 */
using System;
using System.IO;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using Host;
using torrelio.ui.mazemilitia;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public static class Run
    {
        /// <summary>Starts the game as the host does, on a fresh data folder unless one is given.</summary>
        public static GameHost Start(string data = null)
        {
            // A GUID in format N is 32 hex digits without hyphens, so every call without a folder
            // gets a new, empty save.
            return new GameHost(data ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N")));
        }

        public static GameHost ToMainMenu()
        {
            GameHost host = Start();
            // Confirming the picker and waiting three seconds puts the game past the Logo scene,
            // which the main-menu tests rely on.
            host.Execute("call SelectLanguageBox/OkButton Button.onClick");
            host.Execute("wait 3");
            return host;
        }

        /// <summary>The friends the Facebook stand-in lists (its friends.json).</summary>
        public static void FacebookFriends(string json)
        {
            Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "facebook"));
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "facebook", "friends.json"), json);
        }

        /// <summary>The Facebook log-in dialog signs in that user, through the menu's connect popup.</summary>
        public static void SignIn(GameHost host, string user)
        {
            host.Execute("facebook-user " + user);
            // Each call must report called, so a missing button fails here instead of in a later
            // check.
            Assert.StartsWith("called", host.Execute("call MainMenuCanvas/MainMenuUi/ConnectFBButton Button.onClick"));
            Assert.StartsWith("called", host.Execute("call MainMenuCanvas/TwoButtonPopup/ConnectFBPopup/ConnectButton Button.onClick"));
            host.Execute("wait 2");
        }

        /// <summary>The main menu with a player at that level holding that cash and gold.</summary>
        public static GameHost ToMainMenu(int level, int cash, int gold)
        {
            GameHost host = ToMainMenu();
            GameData data = DataManager.Instance.Gamedata;
            // These values are set after the menu has opened and are not saved.
            data.Level = level;
            data.Cash = cash;
            data.Gold = gold;
            return host;
        }
    }

    public class StartTests
    {
        [Fact]
        public void FirstStartPicksALanguageThenOpensTheMainMenuAndLaterStartsSkipThePicker()
        {
            string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            GameHost host = Run.Start(data);
            Assert.Equal("Logo", SceneManager.GetActiveScene().name);
            Image french = GameHost.Find("SelectLanguageBox/content/French").GetComponent<Image>();
            Image english = GameHost.Find("SelectLanguageBox/content/English").GetComponent<Image>();
            // On a first start, English is the highlighted choice.
            Assert.Equal(Color.green, english.color);

            host.Execute("call SelectLanguageBox/content/French Button.onClick");
            Assert.Equal(Color.green, french.color);
            Assert.Equal(Color.white, english.color);
            Assert.Equal("fr", LocalizationManager.CurrentLanguageCode);

            host.Execute("call SelectLanguageBox/OkButton Button.onClick");
            // The OK button alone does not change the scene; the switch to Mainmenu takes a
            // further second, after which the screen fader is fully clear.
            Assert.Equal("Logo", SceneManager.GetActiveScene().name);
            host.Execute("wait 1");
            Assert.Equal("Mainmenu", SceneManager.GetActiveScene().name);
            Assert.Equal(0f, GameHost.Find("ScreenFader").GetComponent<CanvasGroup>().alpha);

            Run.Start(data);
            // A second start on the same folder opens the main menu directly, without the picker.
            Assert.Equal("Mainmenu", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void MainMenuSchedulesTheLapseRemindersAndAgainOnALanguageChange()
        {
            Run.ToMainMenu();
            Assert.Equal(new[] { 12, 2, 3, 4, 5, 6 }, NotificationManager.Scheduled.Select(n => n.id));
            // Six reminders, with ids 12 and 2 through 6, are set for 1, 2, 3, 4, 10 and 20 days
            // ahead.
            Assert.Equal(new[] { 24.0, 48, 72, 96, 240, 480 }, NotificationManager.Scheduled.Select(n => n.delay.TotalHours));

            NotificationManager.Cancel(3);
            LocalizationManager.SetLanguageAndCode("German", "de");
            // After one reminder is cancelled, a language change schedules the whole set again.
            Assert.Equal(new[] { 12, 2, 3, 4, 5, 6 }, NotificationManager.Scheduled.Select(n => n.id));
        }
    }
}
