/*
 * Pairs the store's billing product details with the app's own product description for the same
 * subscription, so one object can carry both back to a caller. Both properties stay settable after
 * construction.
 */
using Plugin.InAppBilling;
using Cynelin.Shared.Domain.Subscriptions;

namespace com.cynelin.co.app.AndroidServices.Subscription.Models
{
    public class SubscriptionData
    {
        public SubscriptionData(InAppBillingProduct inAppBillingProduct, SubscriptionProductInfo subscriptionProductInfo)
        {
            InAppBillingProduct = inAppBillingProduct;
            SubscriptionProductInfo = subscriptionProductInfo;
        }

        public InAppBillingProduct InAppBillingProduct { get; set; }
        public SubscriptionProductInfo SubscriptionProductInfo { get; set; }
    }
}
