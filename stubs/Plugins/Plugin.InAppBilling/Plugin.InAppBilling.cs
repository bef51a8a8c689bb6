// Stand-in for Plugin.InAppBilling (not served here): the store answers unpaid; only a test's own call records a purchase.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Plugin.InAppBilling
{
    public enum ItemType { InAppPurchase }

    public enum PurchaseState { Purchased, Refunded }

    public enum ConsumptionState { NoYetConsumed, Consumed }

    public class InAppBillingPurchase
    {
        public string Id { get; set; }
        public string ProductId { get; set; }
        public DateTime TransactionDateUtc { get; set; }
        public bool AutoRenewing { get; set; }
        public string PurchaseToken { get; set; }
        public PurchaseState State { get; set; }
        public ConsumptionState ConsumptionState { get; set; }
        public string Payload { get; set; }
    }

    public class InAppBillingProduct
    {
        public string ProductId { get; set; }
    }

    public class InAppBillingPurchaseException : Exception
    {
        public InAppBillingPurchaseException(string message) : base(message) { }
    }

    public interface IInAppBillingVerifyPurchase
    {
        Task<bool> VerifyPurchase(string signedData, string signature, string productId = null, string transactionId = null);
    }

    public interface IInAppBilling
    {
        Task<bool> ConnectAsync(bool enablePendingPurchases = true);
        Task DisconnectAsync();
        Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds);
        Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType, IInAppBillingVerifyPurchase verifyPurchase = null);
        Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload, IInAppBillingVerifyPurchase verifyPurchase = null);
    }

    public static class CrossInAppBilling
    {
        static readonly List<InAppBillingPurchase> purchases = new List<InAppBillingPurchase>();

        public static bool IsSupported => true;

        public static IInAppBilling Current { get; } = new Store();

        // For tests only: the store now knows this purchase (nothing in the app calls it).
        public static void RecordPurchase(InAppBillingPurchase purchase) => purchases.Add(purchase);

        // For tests only: the store forgets the purchases a test recorded.
        public static void ForgetPurchases() => purchases.Clear();

        class Store : IInAppBilling
        {
            /// <summary>
            /// Always connects here; the real plugin returns false when the store cannot be
            /// reached.
            /// </summary>
            public Task<bool> ConnectAsync(bool enablePendingPurchases = true) => Task.FromResult(true);

            public Task DisconnectAsync() => Task.CompletedTask;

            /// <summary>
            /// Every id comes back as a product with only ProductId set; the real plugin asks the
            /// store and returns only the products it knows, with their details filled in.
            /// </summary>
            public Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds) =>
                Task.FromResult(productIds.Select(id => new InAppBillingProduct { ProductId = id }));

            public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType, IInAppBillingVerifyPurchase verifyPurchase = null) =>
                Task.FromResult<IEnumerable<InAppBillingPurchase>>(purchases.ToList());

            // Nobody pays here, so the store declines: no purchase comes back.
            public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload, IInAppBillingVerifyPurchase verifyPurchase = null) =>
                Task.FromResult<InAppBillingPurchase>(null);
        }
    }
}
