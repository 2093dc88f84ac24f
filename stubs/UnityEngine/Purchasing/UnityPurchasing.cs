// Stand-in for Unity IAP's configuration and store (billing SDK, not rebuilt): the store holds the configured
// products, none with a receipt; a purchase is declined unless a test sets approveNextPurchase; a restore finds nothing.
using System;

namespace UnityEngine.Purchasing
{
    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance() => instance;
    }

    public class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();

        public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new Product(new ProductDefinition(id, type)));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        // Set by a test's own call: the next purchase is paid (once).
        public static bool approveNextPurchase;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store store = new Store(listener, builder.products);
            // Initialization finishes at once inside this call, whereas in Unity IAP OnInitialized
            // comes later, after the store answers.
            listener.OnInitialized(store, store);
        }
    }

    class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener listener;

        public ProductCollection products { get; }

        public Store(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public void InitiatePurchase(string productId)
        {
            Debug.Log("Store: purchase requested: " + productId);
            Product product = products.WithID(productId);
            if (!UnityPurchasing.approveNextPurchase)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            UnityPurchasing.approveNextPurchase = false;
            product.receipt = "{\"Store\":\"stand-in\",\"Payload\":\"" + productId + "\"}";
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        public T GetExtension<T>() where T : IStoreExtension => this is T extension ? extension : default;

        public void RestoreTransactions(Action<bool> callback)
        {
            Debug.Log("Store: restore found no purchases");
            // Reports success at once with nothing restored, while a real App Store restore first
            // replays owned products through ProcessPurchase.
            callback(true);
        }
    }
}
