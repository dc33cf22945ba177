// Stand-in for Unity IAP (namespace UnityEngine.Purchasing). There is no app store here: initialising succeeds with the
// products added, and every purchase fails with PaymentDeclined (unpaid). Only a test's own call to
// UnityPurchasing.ApproveNextPurchase(productId) makes the next purchase of that product paid: it is then handed to
// ProcessPurchase. The listener's callbacks run on the main thread after the frame's Update (UnityToolbag's Dispatcher);
// Engine.Reset drops callbacks not yet run and approvals not yet used.
using System;
using System.Collections.Generic;
using UnityToolbag;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }

    public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }

    /// <summary>Never raised here: initialising always succeeds.</summary>
    public enum InitializationFailureReason { }

    public enum PurchaseProcessingResult { Complete }

    public interface IPurchasingModule { }

    public interface IExtensionProvider { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ProductDefinition
    {
        public string id { get; private set; }

        internal ProductDefinition(string id) { this.id = id; }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }

        internal Product(string id) { definition = new ProductDefinition(id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class ConfigurationBuilder
    {
        internal readonly Dictionary<string, Product> products = new Dictionary<string, Product>();

        public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products[id] = new Product(id);
            return this;
        }
    }

    public static class UnityPurchasing
    {
        static List<string> _approved = new List<string>();

        static UnityPurchasing()
        {
            Engine.Resetting += () => _approved = new List<string>();
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StoreController controller = new StoreController(listener, builder.products);
            Dispatcher.Invoke(() => listener.OnInitialized(controller, null));
        }

        /// <summary>For tests: the next purchase of this product is paid.</summary>
        public static void ApproveNextPurchase(string productId)
        {
            _approved.Add(productId);
        }

        class StoreController : IStoreController
        {
            readonly IStoreListener _listener;
            readonly Dictionary<string, Product> _products;

            public StoreController(IStoreListener listener, Dictionary<string, Product> products)
            {
                _listener = listener;
                _products = products;
            }

            public void InitiatePurchase(string productId)
            {
                Product product;
                if (!_products.TryGetValue(productId, out product))
                    Dispatcher.Invoke(() => _listener.OnPurchaseFailed(new Product(productId), PurchaseFailureReason.ProductUnavailable));
                else if (_approved.Remove(productId))
                    Dispatcher.Invoke(() => _listener.ProcessPurchase(new PurchaseEventArgs(product)));
                else
                    Dispatcher.Invoke(() => _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
            }
        }
    }
}
