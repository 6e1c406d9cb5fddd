// Billing stand-in for Unity IAP (UnityEngine.Purchasing) that answers unpaid: Initialize reports the builder's
// products (available, no receipt); a purchase is declined on a later frame (OnPurchaseFailed). Only a test's own
// call to PayNextPurchase makes the store pay (then ProcessPurchase runs and the product has a receipt).
// Restore finds nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { NonConsumable }
    public enum PurchaseProcessingResult { Complete }
    public enum InitializationFailureReason { PurchasingUnavailable }
    public enum PurchaseFailureReason { PaymentDeclined }

    public static class GooglePlay { public const string Name = "GooglePlay"; }
    public static class AppleAppStore { public const string Name = "AppleAppStore"; }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
    public interface IStoreConfiguration { }
    public interface IGooglePlayConfiguration : IStoreConfiguration { void SetPublicKey(string key); }
    public interface IPurchasingModule { }

    public class ProductDefinition
    {
        public string id { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public bool availableToPurchase { get; internal set; }
        public bool hasReceipt { get; internal set; }
    }

    public class ProductCollection
    {
        internal List<Product> all = new List<Product>();
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs { }

    public class IDs : IEnumerable
    {
        /// <summary>
        /// Store-specific IDs are dropped and the collection enumerates as empty, whereas Unity IAP
        /// keeps them per store.
        /// </summary>
        public void Add(string id, params string[] stores) { }
        IEnumerator IEnumerable.GetEnumerator() => Array.Empty<string>().GetEnumerator();
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        class GooglePlayConfiguration : IGooglePlayConfiguration { public void SetPublicKey(string key) { } }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();
        /// <summary>
        /// The product type and store IDs are ignored, and only the id is kept.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.Add(new ProductDefinition { id = id });
            return this;
        }
        /// <summary>
        /// Every T gets the Google Play configuration, whose SetPublicKey does nothing.
        /// </summary>
        public T Configure<T>() where T : IStoreConfiguration => (T)(object)new GooglePlayConfiguration();
    }

    public static class UnityPurchasing
    {
        static bool payNext;

        // For tests only: the store pays the next purchase instead of declining it.
        public static void PayNextPurchase() => payNext = true;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store { listener = listener };
            store.products.all.AddRange(builder.products.Select(d => new Product { definition = d, availableToPurchase = true }));
            // OnInitialized is called at once, inside Initialize, whereas Unity IAP reports
            // initialization later, asynchronously.
            listener.OnInitialized(store, store);
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            internal IStoreListener listener;
            public ProductCollection products { get; } = new ProductCollection();
            public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;
            public void RestoreTransactions(Action<bool> callback) => callback(true);

            public void InitiatePurchase(Product product)
            {
                bool pays = payNext;
                payNext = false;
                UnityHost.Later(0.5f, () =>
                {
                    if (!pays) { Debug.Log("Store: purchase of " + product.definition.id + " declined"); listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
                    product.hasReceipt = true;
                    // The returned PurchaseProcessingResult is ignored here. Unity IAP treats a
                    // Pending result as an unfinished purchase.
                    listener.ProcessPurchase(new PurchaseEventArgs());
                });
            }
        }
    }
}
