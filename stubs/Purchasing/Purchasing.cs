// Stand-in for the Unity IAP store (UnityEngine.Purchasing): initialization answers at once with the
// products of a small built-in catalogue, and the store answers every purchase unpaid (the listener's
// OnPurchaseFailed), so nothing is granted. Only a test can make it pay, by replacing
// StandardPurchasingModule.store with its own IStore.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum PurchaseFailureReason
    {
        ProductUnavailable,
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
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IPurchasingModule
    {
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    // The payment side of the store: returns a receipt string when the purchase is paid, null when
    // it is not. The stand-in's own store never pays; only tests supply one that does.
    public interface IStore
    {
        string Purchase(Product product);
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = id;
            this.type = type;
        }

        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }
    }

    /// <summary>
    /// Carries only the price text; Unity IAP's metadata also holds the numeric price, currency
    /// code, title and description.
    /// </summary>
    public class ProductMetadata
    {
        public ProductMetadata(string localizedPriceString)
        {
            this.localizedPriceString = localizedPriceString;
        }

        public string localizedPriceString { get; private set; }
    }

    public class Product
    {
        public Product(ProductDefinition definition, ProductMetadata metadata, bool availableToPurchase)
        {
            this.definition = definition;
            this.metadata = metadata;
            this.availableToPurchase = availableToPurchase;
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; private set; }
        // Set by the store when a purchase is paid; null otherwise.
        public string receipt { get; set; }
    }

    public class ProductCollection
    {
        private readonly Dictionary<string, Product> byId = new Dictionary<string, Product>();

        public ProductCollection(IEnumerable<Product> products)
        {
            foreach (Product product in products)
            {
                byId[product.definition.id] = product;
            }
        }

        // Null when the store has no product with this id.
        public Product WithID(string id)
        {
            Product product;
            if (id != null && byId.TryGetValue(id, out product))
            {
                return product;
            }
            return null;
        }
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        // The store that answers purchases. By default it never pays.
        public static IStore store = new UnpaidStore();

        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }

        private class UnpaidStore : IStore
        {
            public string Purchase(Product product)
            {
                return null;
            }
        }
    }

    public class ConfigurationBuilder
    {
        private readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        /// <summary>
        /// The module argument is ignored here, while Unity IAP's builder keeps the module and can
        /// take more than one.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            definitions.Add(new ProductDefinition(id, type));
            return this;
        }

        internal List<ProductDefinition> Definitions
        {
            get { return definitions; }
        }
    }

    public static class UnityPurchasing
    {
        // The store's product list: product id -> localized price text.
        private static readonly Dictionary<string, string> catalogue = new Dictionary<string, string>
        {
            { "invader_coin_1500", "$0.99" },
            { "invader_coin_3100", "$1.99" },
            { "invader_coin_4700", "$2.99" },
            { "invader_coin_6300", "$3.99" },
            { "invader_coin_7900", "$4.99" },
            { "invader_ad_free", "$1.99" }
        };

        // Answers the listener at once. Ids missing from the catalogue get no product.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // Unlike Unity IAP, which answers later and calls OnInitializeFailed when it cannot
            // start, this answers before returning and never fails, even when no product is found.
            List<Product> products = new List<Product>();
            foreach (ProductDefinition definition in builder.Definitions)
            {
                string price;
                if (catalogue.TryGetValue(definition.id, out price))
                {
                    products.Add(new Product(definition, new ProductMetadata(price), true));
                }
                else
                {
                    // Ids missing from the catalogue are left out of the collection, so WithID
                    // gives null for them, whereas Unity IAP keeps such products with
                    // availableToPurchase false.
                    Debug.Log("[IAP stand-in] unknown product '" + definition.id + "', not available");
                }
            }
            Debug.Log("[IAP stand-in] initialized with " + products.Count + " products");
            listener.OnInitialized(new StoreController(listener, new ProductCollection(products)),
                new ExtensionProvider());
        }

        private class StoreController : IStoreController
        {
            private readonly IStoreListener listener;

            public StoreController(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(Product product)
            {
                if (product == null)
                {
                    Debug.LogError("[IAP stand-in] InitiatePurchase with no product");
                    return;
                }
                Debug.Log("[IAP stand-in] purchase requested: '" + product.definition.id + "'");
                if (!product.availableToPurchase)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                string receipt = StandardPurchasingModule.store.Purchase(product);
                if (receipt == null)
                {
                    Debug.Log("[IAP stand-in] not paid: '" + product.definition.id + "'");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                product.receipt = receipt;
                // The PurchaseProcessingResult is ignored, so a Pending answer is not kept and
                // delivered again as Unity IAP does, and the whole purchase is handled before
                // InitiatePurchase returns.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }

        private class ExtensionProvider : IExtensionProvider
        {
            public T GetExtension<T>() where T : IStoreExtension
            {
                if (typeof(T) == typeof(IAppleExtensions))
                {
                    return (T)(object)new NoAppleExtensions();
                }
                return default(T);
            }
        }

        // This is not an Apple store: restoring finds nothing and answers false.
        private class NoAppleExtensions : IAppleExtensions
        {
            public void RestoreTransactions(Action<bool> callback)
            {
                Debug.Log("[IAP stand-in] RestoreTransactions: not an Apple store");
                if (callback != null)
                {
                    callback(false);
                }
            }
        }
    }
}
