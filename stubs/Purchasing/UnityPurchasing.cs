// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that answers unpaid. It offers the
// products the game configures; a purchase it is asked for fails on the next frame
// (PaymentDeclined) unless a test pays it first with UnityPurchasing.CompletePendingPurchase.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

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
        void ConfirmPendingPurchase(Product product);
    }

    public interface IExtensionProvider
    {
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            definitions.Add(new ProductDefinition { id = id, storeSpecificId = id, type = type });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Receipts of the non-consumables paid for; the store remembers them between launches.</summary>
        static readonly Dictionary<string, string> owned = new Dictionary<string, string>();
        static Store store;
        static int orders;

        /// <summary>Answers the listener on the next frame: OnInitialized, or OnInitializeFailed without products.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var made = new Store(listener, builder.definitions.Select(d => new Product { definition = d, receipt = owned.TryGetValue(d.id, out var r) ? r : null }));
            store = made;
            Answers.NextFrame(() =>
            {
                if (made.products.count == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else listener.OnInitialized(made, made);
            });
        }

        /// <summary>
        /// For a test: the player pays the purchase the store is waiting for, in the frame it was
        /// asked for. The product gets a Google Play receipt (signed with the SHA-256 of its json,
        /// which the PlayFab stand-in checks) and goes to the listener's ProcessPurchase. False
        /// when no purchase is waiting.
        /// </summary>
        public static bool CompletePendingPurchase()
        {
            Product product = store?.awaitingPayment;
            if (product == null) return false;
            store.awaitingPayment = null;
            string orderId = "GPA.0000-" + ++orders;
            string json = JsonSerializer.Serialize(new Dictionary<string, object>
            {
                { "orderId", orderId }, { "packageName", Application.identifier }, { "productId", product.definition.storeSpecificId },
                { "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() }, { "purchaseState", 0 }, { "purchaseToken", orderId },
            });
            string signature = Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(json)));
            string payload = JsonSerializer.Serialize(new Dictionary<string, string> { { "json", json }, { "signature", signature } });
            product.receipt = JsonSerializer.Serialize(new Dictionary<string, string> { { "Store", "GooglePlay" }, { "TransactionID", orderId }, { "Payload", payload } });
            product.transactionID = orderId;
            if (product.definition.type == ProductType.NonConsumable) owned[product.definition.id] = product.receipt;
            if (store.listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete)
                store.ConfirmPendingPurchase(product);
            return true;
        }

        sealed class Store : IStoreController, IExtensionProvider
        {
            internal readonly IStoreListener listener;
            internal Product awaitingPayment;

            internal Store(IStoreListener listener, IEnumerable<Product> products)
            {
                this.listener = listener;
                this.products = new ProductCollection(products);
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(Product product)
            {
                if (awaitingPayment != null)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending);
                    return;
                }
                awaitingPayment = product;
                Answers.NextFrame(() =>
                {
                    if (awaitingPayment != product) return;
                    awaitingPayment = null;
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                });
            }

            /// <summary>A consumable is used up and loses its receipt; a non-consumable keeps it.</summary>
            public void ConfirmPendingPurchase(Product product)
            {
                if (product.definition.type == ProductType.Consumable) product.receipt = null;
            }
        }
    }
}
