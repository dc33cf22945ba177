using UnityEngine;
using UnityEngine.Purchasing;

namespace torrelio.ui.mazemilitia
{
    /// <summary>
    /// Buys the cash and gold packs from the store. A pack is granted only when the store reports
    /// its purchase paid (ProcessPurchase); a failed purchase grants nothing. Lives in the main menu.
    /// </summary>
    public class IAPurchaser : MonoBehaviour, IStoreListener
    {
        public static IAPurchaser Instance;

        // A product id is "cash" or "gold" followed by the pack size, e.g. "cash100000".
        static readonly int[] cashPacks = { 100000, 250000, 455000, 652500, 900000, 1085000, 1485000, 2070000 };
        static readonly int[] goldPacks = { 30000, 69000, 108000, 150000, 195000, 252000, 348000, 465000 };

        private IStoreController _controller;

        void Awake()
        {
            Instance = this;
        }

        void Start()
        {
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (int amount in cashPacks)
                builder.AddProduct("cash" + amount, ProductType.Consumable);
            foreach (int amount in goldPacks)
                builder.AddProduct("gold" + amount, ProductType.Consumable);
            UnityPurchasing.Initialize(this, builder);
        }

        public void Get100000Cash() { Buy("cash100000"); }
        public void Get250000Cash() { Buy("cash250000"); }
        public void Get455000Cash() { Buy("cash455000"); }
        public void Get652500Cash() { Buy("cash652500"); }
        public void Get900000Cash() { Buy("cash900000"); }
        public void Get1085000Cash() { Buy("cash1085000"); }
        public void Get1485000Cash() { Buy("cash1485000"); }
        public void Get2070000Cash() { Buy("cash2070000"); }

        public void Get30000Gold() { Buy("gold30000"); }
        public void Get69000Gold() { Buy("gold69000"); }
        public void Get108000Gold() { Buy("gold108000"); }
        public void Get150000Gold() { Buy("gold150000"); }
        public void Get195000Gold() { Buy("gold195000"); }
        public void Get252000Gold() { Buy("gold252000"); }
        public void Get348000Gold() { Buy("gold348000"); }
        public void Get465000Gold() { Buy("gold465000"); }

        void Buy(string productId)
        {
            // The store answers OnInitialized asynchronously; until then nothing can be bought.
            if (_controller == null)
            {
                Debug.Log("IAP: store not ready, cannot buy " + productId);
                return;
            }
            _controller.InitiatePurchase(productId);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _controller = controller;
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("IAP: store initialisation failed: " + error);
        }

        /// <summary>The purchase is paid: adds the pack, saves and refreshes the heading.</summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            string id = e.purchasedProduct.definition.id;
            int amount = int.Parse(id.Substring(4));
            if (id.StartsWith("cash"))
                DataManager.Instance.Gamedata.Cash += amount;
            else
                DataManager.Instance.Gamedata.Gold += amount;
            DataManager.Instance.SaveGameData();
            MainMenuManager.Instance.mainMenuHeading.OnEnable();
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            Debug.Log("IAP: purchase of " + product.definition.id + " failed: " + reason);
        }
    }
}
