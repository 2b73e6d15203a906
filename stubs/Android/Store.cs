// Stand-in for Plugin.InAppBilling (Google Play billing): it connects, lists the products of stubs/store-products.json
// and answers as an account that pays nothing: no purchases, an empty history, and a purchase is refused
// (PaymentInvalid). Only a test's own call, InAppBillingImplementation.GrantPurchaseForTest, makes a purchase succeed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using AndroidHost;

namespace Plugin.InAppBilling
{
    public enum ItemType { InAppPurchase = 0, Subscription = 1 }

    public enum PurchaseState { Purchased = 0 }

    public enum PurchaseError
    {
        BillingUnavailable, ItemUnavailable, UserCancelled, AppStoreUnavailable, PaymentNotAllowed, PaymentInvalid, ServiceUnavailable, NotOwned
    }

    public enum SubscriptionProrationMode { ImmediateWithTimeProration = 1, ImmediateWithoutProration = 3 }

    public class InAppBillingProductAndroidExtras
    {
        public string SubscriptionPeriod { get; set; }
        public string FreeTrialPeriod { get; set; }
    }

    public class InAppBillingProduct
    {
        public string Name { get; set; }
        public string ProductId { get; set; }
        public string LocalizedPrice { get; set; }
        public long MicrosPrice { get; set; }
        public InAppBillingProductAndroidExtras AndroidExtras { get; set; } = new InAppBillingProductAndroidExtras();
    }

    public class InAppBillingPurchase
    {
        public string Id { get; set; }
        public string ProductId { get; set; }
        public string PurchaseToken { get; set; }
        public DateTime TransactionDateUtc { get; set; }
        public PurchaseState State { get; set; }
        public string Payload { get; set; }
    }

    public class InAppBillingPurchaseException : Exception
    {
        public InAppBillingPurchaseException(PurchaseError error) : this(error, error.ToString()) { }
        public InAppBillingPurchaseException(PurchaseError error, string message) : base(message) { PurchaseError = error; }
        public PurchaseError PurchaseError { get; }
    }

    public interface IInAppBilling
    {
        Task<bool> ConnectAsync(bool enablePendingPurchases = true);
        Task DisconnectAsync();
        Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds);
        Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType);
        Task<IEnumerable<InAppBillingPurchase>> GetPurchasesHistoryAsync(ItemType itemType);
        Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string obfuscatedAccountId = null, string obfuscatedProfileId = null, string subOfferToken = null);
        Task<InAppBillingPurchase> UpgradePurchasedSubscriptionAsync(string newProductId, string purchaseTokenOfOriginalSubscription, SubscriptionProrationMode prorationMode = SubscriptionProrationMode.ImmediateWithTimeProration);
        Task<bool> ConsumePurchaseAsync(string productId, string transactionIdentifier);
    }

    public static class CrossInAppBilling
    {
        public static IInAppBilling Current { get; } = new InAppBillingImplementation();
    }

    public class InAppBillingImplementation : IInAppBilling
    {
        private static readonly object _lock = new object();
        private static readonly HashSet<string> _granted = new HashSet<string>();
        private static readonly List<(ItemType Type, InAppBillingPurchase Purchase)> _owned = new List<(ItemType, InAppBillingPurchase)>();
        private static readonly List<(ItemType Type, InAppBillingPurchase Purchase)> _history = new List<(ItemType, InAppBillingPurchase)>();
        private static List<(ItemType Type, InAppBillingProduct Product)> _products;

        /// <summary>For tests only: the next purchase of this product succeeds; the purchase is then listed by
        /// GetPurchasesAsync until it is consumed. Nothing in the device turns this on.</summary>
        public static void GrantPurchaseForTest(string productId)
        {
            lock (_lock) _granted.Add(productId);
        }

        /// <summary>
        /// This always answers true at once, without any store to reach. The plugin answers false
        /// when the billing client cannot connect.
        /// </summary>
        public Task<bool> ConnectAsync(bool enablePendingPurchases = true) => Task.FromResult(true);

        public Task DisconnectAsync() => Task.CompletedTask;

        public Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds) =>
            Task.FromResult<IEnumerable<InAppBillingProduct>>(Products().Where(p => p.Type == itemType && productIds.Contains(p.Product.ProductId)).Select(p => p.Product).ToList());

        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType)
        {
            lock (_lock) return Task.FromResult<IEnumerable<InAppBillingPurchase>>(_owned.Where(p => p.Type == itemType).Select(p => p.Purchase).ToList());
        }

        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesHistoryAsync(ItemType itemType)
        {
            lock (_lock) return Task.FromResult<IEnumerable<InAppBillingPurchase>>(_history.Where(p => p.Type == itemType).Select(p => p.Purchase).ToList());
        }

        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string obfuscatedAccountId = null, string obfuscatedProfileId = null, string subOfferToken = null)
        {
            if (!Products().Any(p => p.Type == itemType && p.Product.ProductId == productId))
                return Task.FromException<InAppBillingPurchase>(new InAppBillingPurchaseException(PurchaseError.ItemUnavailable));
            lock (_lock)
            {
                if (!_granted.Remove(productId))
                {
                    Host.Event($"store: {productId} not bought (payment invalid)");
                    return Task.FromException<InAppBillingPurchase>(new InAppBillingPurchaseException(PurchaseError.PaymentInvalid));
                }
                var purchase = new InAppBillingPurchase
                {
                    Id = "GPA." + Guid.NewGuid().ToString("N").Substring(0, 20),
                    ProductId = productId,
                    PurchaseToken = Guid.NewGuid().ToString("N"),
                    TransactionDateUtc = DateTime.UtcNow,
                    State = PurchaseState.Purchased,
                    Payload = obfuscatedAccountId,
                };
                _owned.Add((itemType, purchase));
                _history.Add((itemType, purchase));
                Host.Event($"store: {productId} bought");
                return Task.FromResult(purchase);
            }
        }

        /// <summary>
        /// prorationMode is ignored, and the original purchase stays in the owned list. On Google
        /// Play the upgrade replaces the old subscription.
        /// </summary>
        public Task<InAppBillingPurchase> UpgradePurchasedSubscriptionAsync(string newProductId, string purchaseTokenOfOriginalSubscription, SubscriptionProrationMode prorationMode = SubscriptionProrationMode.ImmediateWithTimeProration)
        {
            lock (_lock)
                if (!_owned.Any(p => p.Purchase.PurchaseToken == purchaseTokenOfOriginalSubscription))
                    return Task.FromException<InAppBillingPurchase>(new InAppBillingPurchaseException(PurchaseError.NotOwned));
            return PurchaseAsync(newProductId, ItemType.Subscription);
        }

        public Task<bool> ConsumePurchaseAsync(string productId, string transactionIdentifier)
        {
            lock (_lock) return Task.FromResult(_owned.RemoveAll(p => p.Purchase.ProductId == productId && p.Purchase.Id == transactionIdentifier) > 0);
        }

        /// <summary>The catalogue: stubs/store-products.json, looked for upward from the program's folder and the
        /// current folder (as stubs/store-products.json or store-products.json).</summary>
        private static List<(ItemType Type, InAppBillingProduct Product)> Products()
        {
            lock (_lock)
            {
                if (_products != null) return _products;
                // Every catalogue lookup reads this file and never the Play store. If no file is
                // found, the throw comes straight from GetProductInfoAsync or PurchaseAsync at the
                // call, not as a faulted task.
                var file = new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() }
                    .SelectMany(d => Ancestors(d)).SelectMany(d => new[] { Path.Combine(d, "stubs", "store-products.json"), Path.Combine(d, "store-products.json") })
                    .FirstOrDefault(File.Exists) ?? throw new FileNotFoundException("store-products.json not found");
                var root = JsonDocument.Parse(File.ReadAllText(file)).RootElement;
                string S(JsonElement e, string name) => e.TryGetProperty(name, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
                // Name is never set, so it stays null. The plugin fills it from the store
                // listing's title. A product without priceMicros makes GetProperty throw.
                InAppBillingProduct Product(JsonElement e) => new InAppBillingProduct
                {
                    ProductId = S(e, "productId"),
                    LocalizedPrice = S(e, "price"),
                    MicrosPrice = e.GetProperty("priceMicros").GetInt64(),
                    AndroidExtras = new InAppBillingProductAndroidExtras { SubscriptionPeriod = S(e, "period"), FreeTrialPeriod = S(e, "trialPeriod") },
                };
                return _products = root.GetProperty("packages").EnumerateArray().Select(e => (ItemType.InAppPurchase, Product(e)))
                    .Concat(root.GetProperty("subscriptions").EnumerateArray().Select(e => (ItemType.Subscription, Product(e)))).ToList();
            }
        }

        private static IEnumerable<string> Ancestors(string dir)
        {
            for (var d = new DirectoryInfo(dir); d != null; d = d.Parent) yield return d.FullName;
        }
    }
}
