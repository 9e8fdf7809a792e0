// Stand-in for the app store behind UnityEngine.Purchasing: no payment can be made, so every purchase ends unpaid
// (OnPurchaseFailed, PurchasingUnavailable), unless a test's own call has set a receipt to deliver.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener listener_;
        readonly List<ProductDefinition> products_;

        public StandInStore(IStoreListener listener, IEnumerable<ProductDefinition> products)
        {
            listener_ = listener;
            products_ = products.ToList();
        }

        /// <summary>Set by a test only: the receipt the next purchase delivers; taken by that purchase.</summary>
        public static string TestReceipt { get; set; }

        public void InitiatePurchase(string productId, string payload)
        {
            var product = new Product(products_.FirstOrDefault(x => x.id == productId) ?? new ProductDefinition(productId, ProductType.Consumable), TestReceipt);
            TestReceipt = null;
            if (product.receipt == null)
            {
                listener_.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
            }
            else
            {
                listener_.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }

        public T GetExtension<T>()
        {
            return (T)(object)this;
        }

        /// <summary>Nothing was ever bought, so there is nothing to restore.</summary>
        public void RestoreTransactions(System.Action<bool> callback)
        {
            callback(true);
        }
    }
}
