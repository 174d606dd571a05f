// Stands in for Unity's purchasing module (UnityEngine.Purchasing, UnityEngine.Purchasing.Security):
// a store that knows the products the game adds, holds no receipts and declines every purchase,
// unless a test sets StandInStore.PayHandler. Each call to the store is printed.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        Subscription
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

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

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
        void RegisterPurchaseDeferredListener(Action<Product> callback);
        Dictionary<string, string> GetIntroductoryPriceDictionary();
    }

    public interface IGooglePlayStoreExtensions
    {
        Dictionary<string, string> GetProductJSONDictionary();
    }

    public class ProductDefinition
    {
        public string id;
        public ProductType type;
    }

    public class ProductMetadata
    {
        public string localizedDescription;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public bool availableToPurchase = true;
        public string receipt;
    }

    public class ProductCollection
    {
        public Product[] all;

        public Product WithID(string id)
        {
            return Array.Find(all, p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;

        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public void AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition { id = id, type = type });
        }
    }

    public static class UnityPurchasing
    {
        // Initialises at once: the store offers every product added, none with a receipt.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Console.WriteLine("Store <- initialize " + string.Join(" ", builder.products.ConvertAll(d => d.id)));
            StandInStore store = new StandInStore(listener, builder.products);
            // OnInitializeFailed is never called here, whereas Unity calls it when the store is
            // unavailable or offers no products.
            listener.OnInitialized(store, store);
        }
    }

    public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions, IGooglePlayStoreExtensions
    {
        // The one seam for tests: returns the receipt of a paid product, or null to decline.
        // Nothing outside tests/ sets it.
        public static Func<Product, string> PayHandler;

        private IStoreListener listener;

        public ProductCollection products { get; }

        public StandInStore(IStoreListener listener, List<ProductDefinition> definitions)
        {
            this.listener = listener;
            products = new ProductCollection();
            // Descriptions are made from the type and id, so a consumable with id coins reads
            // "consumable coins"; Unity takes them from the store listing.
            products.all = definitions.ConvertAll(d => new Product
            {
                definition = d,
                metadata = new ProductMetadata { localizedDescription = d.type.ToString().ToLower() + " " + d.id }
            }).ToArray();
        }

        public void InitiatePurchase(Product product)
        {
            Console.WriteLine("Store <- purchase " + product.definition.id);
            string receipt = PayHandler == null ? null : PayHandler(product);
            // The listener hears the outcome before InitiatePurchase returns, whereas in Unity the
            // purchase ends later, after the store's own dialog.
            if (receipt == null)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            product.receipt = receipt;
            // The value ProcessPurchase returns is ignored, whereas Unity keeps a purchase
            // answered with Pending and delivers it again.
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        public T GetExtension<T>()
        {
            Console.WriteLine("Store <- extension " + typeof(T).Name);
            return (T)(object)this;
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            // Apple's restore has nothing to restore from a Google Play store.
            Console.WriteLine("Store <- restore transactions");
            callback(false);
        }

        public void RegisterPurchaseDeferredListener(Action<Product> callback)
        {
            // This store never defers a purchase, so the listener is never called.
            Console.WriteLine("Store <- register deferred listener");
        }

        public Dictionary<string, string> GetIntroductoryPriceDictionary()
        {
            Console.WriteLine("Store <- introductory prices");
            // Always empty, whereas Apple's extension gives an entry for each product.
            return new Dictionary<string, string>();
        }

        public Dictionary<string, string> GetProductJSONDictionary()
        {
            Console.WriteLine("Store <- product JSON");
            // Always empty, whereas Google Play's gives each product's JSON by its id.
            return new Dictionary<string, string>();
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    // The game declares a validator field but never creates or calls one.
    public class CrossPlatformValidator
    {
    }
}
