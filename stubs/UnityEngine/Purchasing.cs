// Stand-in for the game engine's billing service, which can't be had here. Nothing is ever paid:
// every purchase is answered on the next frame with OnPurchaseFailed, unless a test approves
// purchases, and then ProcessPurchase comes instead.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider { }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            // Every product is marked available and its ProductType is dropped; in Unity IAP
            // availability comes from the store's product data after initialization.
            products.Add(new Product { definition = new ProductDefinition(id, id), availableToPurchase = true });
            return this;
        }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
        }

        public string id { get; }
        public string storeSpecificId { get; }
    }

    public class Product
    {
        public ProductDefinition definition { get; set; }
        public bool availableToPurchase { get; set; }
    }

    public class ProductCollection
    {
        internal List<Product> all;

        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }

        public Product purchasedProduct { get; }
    }

    public static class UnityPurchasing
    {
        private static bool _approvesForTest;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // OnInitialized runs at once, inside Initialize; in Unity IAP it comes later, once the
            // store has answered.
            listener.OnInitialized(new Store(listener, builder.products), new Extensions());
        }

        // For tests only: purchases are paid from now until the engine is reset.
        public static void ApprovePurchasesForTest()
        {
            _approvesForTest = true;
        }

        internal static void Reset()
        {
            _approvesForTest = false;
        }

        private class Extensions : IExtensionProvider { }

        private class Store : IStoreController
        {
            private readonly IStoreListener _listener;

            public Store(IStoreListener listener, List<Product> all)
            {
                _listener = listener;
                products = new ProductCollection { all = all };
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(Product product)
            {
                Engine.NextFrame(() =>
                {
                    if (_approvesForTest)
                    {
                        _listener.ProcessPurchase(new PurchaseEventArgs(product));
                    }
                    else
                    {
                        _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    }
                });
            }
        }
    }
}
