// Plain stand-ins for outside services that are not rebuilt: ads, analytics, achievements and
// the store. The ad plays nothing, analytics and achievements are kept in memory and logged, and
// the store answers unpaid unless a test's own call makes it approve.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    /// <summary>
    /// Always ready; a shown ad plays nothing and reports result (Finished unless a test sets
    /// another). shown keeps the placements shown, "" for the default one.
    /// </summary>
    public static class Advertisement
    {
        public static ShowResult result = ShowResult.Finished;
        public static readonly List<string> shown = new List<string>();

        public static bool IsReady(string placementId) => true;

        public static void Show() => Show("", null);

        public static void Show(string placementId, ShowOptions showOptions)
        {
            shown.Add(placementId);
            Debug.Log("Advertisement " + placementId + ": " + result);
            showOptions?.resultCallback?.Invoke(result);
        }
    }
}

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Start, Complete, Fail }

    /// <summary>
    /// Keeps the sent events in a list and logs them.
    /// </summary>
    public static class GameAnalytics
    {
        public static readonly List<string> events = new List<string>();

        public static void NewDesignEvent(string eventName, float eventValue) => Add("design " + eventName + " " + eventValue);

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, int score) => Add(progressionStatus + " " + progression01 + " " + score);

        static void Add(string sent)
        {
            events.Add(sent);
            Debug.Log("GameAnalytics " + sent);
        }
    }
}

namespace UnityEngine
{
    /// <summary>
    /// Achievements: keeps the progress reported per id and answers true.
    /// </summary>
    public static class Social
    {
        public static readonly Dictionary<string, double> progress = new Dictionary<string, double>();

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Social.progress[achievementID] = progress;
            callback(true);
        }
    }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum InitializationFailureReason { PurchasingUnavailable }

    public interface IExtensionProvider
    {
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public class ProductDefinition
    {
        public string id;
    }

    public class ProductMetadata
    {
        public string localizedPriceString = "";
    }

    public class Product
    {
        public ProductDefinition definition = new ProductDefinition();
        public ProductMetadata metadata = new ProductMetadata();
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        public Product WithID(string id) => all.Find(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) => purchasedProduct = product;

        public Product purchasedProduct { get; }
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.all.Add(new Product { definition = new ProductDefinition { id = id } });
            return this;
        }
    }

    /// <summary>
    /// The stand-in store: products carry an empty price, and a purchase is declined unless a
    /// test's own call set approvePurchases.
    /// </summary>
    public static class UnityPurchasing
    {
        public static bool approvePurchases;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) => listener.OnInitialized(new Store(listener, builder.products), new Extensions());

        sealed class Extensions : IExtensionProvider
        {
        }

        sealed class Store : IStoreController
        {
            readonly IStoreListener listener;

            internal Store(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(string productId)
            {
                Product product = products.WithID(productId);
                if (approvePurchases)
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                else
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
