/*
 * Turns billing plugin purchase errors into English messages for the user and provides one
 * process-wide semaphore.
 */
using System.Threading;
using Plugin.InAppBilling;

namespace com.cynelin.co.app.Helpers
{
    public static class BillingHelper
    {
        /// <summary>
        /// Its initial count is 1, so only one caller holds it at a time, and callers wait on it
        /// and release it themselves.
        /// </summary>
        public static SemaphoreSlim SemaphoreSlim = new SemaphoreSlim(1);

        public static string GetConnectionErrorMessage(PurchaseError exPurchaseError)
        {
            switch (exPurchaseError)
            {
                case PurchaseError.AppStoreUnavailable:
                    return "Currently the app store seems to be unavailble. Try again later.";
                case PurchaseError.BillingUnavailable:
                    return "Billing seems to be unavailable, please try again later.";
                case PurchaseError.PaymentInvalid:
                    return "Payment seems to be invalid, please try again.";
                case PurchaseError.PaymentNotAllowed:
                    return "Payment does not seem to be enabled/allowed, please try again.";
                case PurchaseError.ServiceUnavailable:
                    return "Payment service is unavailable, please try again.";
            }
            // Any error not listed above returns its enum member name.
            return exPurchaseError.ToString();
        }
    }
}
