// Stand-in for Unity IAP (UnityEngine.Purchasing): the products the store offers. No price is
// known to the stand-in store, and a product has a receipt only once a purchase of it was paid.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
        public ProductType type { get; internal set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; } = "";
        public decimal localizedPrice { get; internal set; }
        public string isoCurrencyCode { get; internal set; } = "";
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        public bool availableToPurchase { get { return true; } }
        public string receipt { get; internal set; }
        public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        readonly Dictionary<string, Product> byId;

        internal ProductCollection(IEnumerable<Product> products) { byId = products.ToDictionary(p => p.definition.id); }
        internal int count { get { return byId.Count; } }

        /// <summary>Null for an id the store doesn't offer.</summary>
        public Product WithID(string id) { return id != null && byId.TryGetValue(id, out var p) ? p : null; }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
        public Product purchasedProduct { get; }
    }
}
