/*
 * Checks how GameData keeps values across restarts of the host on one data folder: saved values
 * come back, unsaved ones are lost, and a fresh folder reads defaults. The last test listens to
 * GameData's change event and checks the key and value raised for plain values, the unlocked-gun
 * list, the per-gun ammo map and the kill counts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Host;
using torrelio.ui.mazemilitia;
using Xunit;

namespace Tests
{
    public class SaveDataTests
    {
        [Fact]
        public void SavedFlagsAndGameDataComeBackAfterARestart()
        {
            string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            Run.Start(data);
            GameData game = DataManager.Instance.Gamedata;
            game.Diamond += 7;
            game.XpBoosterPurchased = true;
            game.AdFree = true;
            game.FbLikeReward = true;
            game.FbLoginReward = true;
            game.Cash = 1234;
            game.Unlockgun.Add("M4", true);
            game.upgradeLevel.Add("M4", 2);
            // Only this explicit save persists the changes; the second start below reads them back
            // from the same folder.
            DataManager.Instance.SaveGameData();

            Run.Start(data);
            game = DataManager.Instance.Gamedata;
            Assert.Equal(7, game.Diamond);
            Assert.True(game.XpBoosterPurchased && game.AdFree && game.FbLikeReward && game.FbLoginReward);
            Assert.Equal(1234, game.Cash);
            Assert.True(game.Unlockgun.Contains("M4"));
            Assert.Equal(2, game.upgradeLevel["M4"]);
        }

        [Fact]
        public void ValuesNeverSavedReadAsANewPlayersAndUnsavedChangesAreLostOnRestart()
        {
            string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            Run.Start(data);
            GameData game = DataManager.Instance.Gamedata;
            Assert.Equal(0, game.Diamond);
            Assert.False(game.DefualtDiamond);
            Assert.Equal(1, game.Level);
            // A key that was never saved loads as the type's default, here zero.
            Assert.Equal(0, DataManager.Instance.LoadData<int>("never saved"));
            game.Gold = 50;

            Run.Start(data);
            // Gold was changed without a call to SaveGameData, so the restart reads zero again.
            Assert.Equal(0, DataManager.Instance.Gamedata.Gold);
        }

        [Fact]
        public void ChangesToValuesListsAndMapsAreRaisedWithTheirKeys()
        {
            Run.Start();
            GameData game = DataManager.Instance.Gamedata;
            List<string> raised = new List<string>();
            game.RegisterDataValueChangedEvent((key, value) => raised.Add(key + "=" + value));
            game.Gold += 5;
            game.Unlockgun.Add("AK", true);
            game.Unlockgun.Add("M4", true);
            game.ammoCount.Add("AK", 30);
            game.ammoCount["AK"] -= 1;
            game.AddKillCount("AK", 1);
            game.AddKillCount("AK", 1);
            game.Diamond = 3;
            DataManager.Instance.OnSaveGameDataEvent();
            // The list already held P26 and Glock19, so each Add raises the whole list. Map
            // entries raise under their prefixed key, and kill counts add up. The save event may
            // raise further entries, so only the first seven are compared in order, and the
            // diamond change is only looked for.
            Assert.Equal(new[] { "gold=5", "ugun=P26,Glock19,AK", "ugun=P26,Glock19,AK,M4", "amc_AK=30", "amc_AK=29", "kic_AK=1", "kic_AK=2" }, raised.GetRange(0, 7));
            Assert.Contains("dia=3", raised);

            raised.Clear();
            game.ammoCount.MakeAllEntriesDirty();
            // Marking every entry dirty raises each map entry once with its current value.
            Assert.Equal(new[] { "amc_AK=29" }, raised);
        }
    }
}
