/*
 * Checks the main-menu store for a level-1 player with chosen cash and no gold. It covers spending
 * cash on diamonds, the free-cash video, and real-money packs that pay out only after the purchase
 * is approved. Data reads the game data through DataManager.Instance on every use, while LoadData
 * reads the saved copy, so a check against LoadData shows the change was also saved.
 */
using Host;
using torrelio.ui.mazemilitia;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
    public class StoreTests
    {
        const string Store = "MainMenuCanvas/Store";

        static GameData Data { get { return DataManager.Instance.Gamedata; } }

        static GameHost OpenStore(int cash)
        {
            GameHost host = Run.ToMainMenu(1, cash, 0);
            host.Execute("call MainMenuCanvas/MainMenuUi/StoreButton Button.onClick");
            return host;
        }

        [Fact]
        public void CashBuysDiamondsWhileItLastsAndAVideoGivesFreeCash()
        {
            GameHost host = OpenStore(2500);
            Assert.True(GameHost.Find(Store + "/OfferList").activeSelf);
            host.Execute("call " + Store + "/DiamondTab Button.onClick");
            Assert.False(GameHost.Find(Store + "/OfferList").activeSelf);
            // The diamond tab's own button becomes non-interactive while its list is open.
            Assert.False(GameHost.Find(Store + "/DiamondTab").GetComponent<UnityEngine.UI.Button>().interactable);

            host.Execute("call " + Store + "/DiamondList/Get2DiamondButton Button.onClick");
            // Two diamonds cost 2500 − 700 = 1800 cash.
            Assert.Equal(700, Data.Cash);
            Assert.Equal(2, DataManager.Instance.LoadData<int>("dia"));
            Assert.True(GameHost.Find("MainMenuCanvas/WatchVideoRewardsPopup/Diamond").activeSelf);

            host.Execute("call " + Store + "/DiamondList/Get1DiamondButton Button.onClick");
            // With 700 left, the single diamond is refused: the not-enough-cash popup opens and
            // neither total moves.
            Assert.True(GameHost.Find("MainMenuCanvas/NotEnoughCashPopup").activeSelf);
            Assert.Equal(700, Data.Cash);
            Assert.Equal(2, Data.Diamond);

            host.Execute("call " + Store + "/CashTab Button.onClick");
            host.Execute("call " + Store + "/CashList/FreeCashButton Button.onClick");
            // The video's reward is DataManager's watchVideoCash, added to the 700 and saved.
            Assert.Equal(700 + DataManager.Instance.watchVideoCash, DataManager.Instance.LoadData<int>("cash"));
        }

        [Fact]
        public void APackIsGrantedOnlyWhenTheStoreReportsItsPurchasePaid()
        {
            GameHost host = OpenStore(0);
            host.Execute("call " + Store + "/CashTab Button.onClick");
            host.Execute("call " + Store + "/CashList/Get100000CashButton Button.onClick");
            host.Execute("wait 0.1");
            // Without an approval, the purchase pays nothing.
            Assert.Equal(0, Data.Cash);

            UnityPurchasing.ApproveNextPurchase("cash100000");
            host.Execute("call " + Store + "/CashList/Get100000CashButton Button.onClick");
            host.Execute("wait 0.1");
            // After ApproveNextPurchase for the pack's product id, the same click credits 100000
            // cash to the save and to the header label.
            Assert.Equal(100000, DataManager.Instance.LoadData<int>("cash"));
            Assert.Equal("100000", GameHost.Find("MainMenuCanvas/MainMenuHeading/cashText").GetComponent<UnityEngine.UI.Text>().text);
        }
    }
}
