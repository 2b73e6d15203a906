// Written for the build: the Apple receipt enums, with only the members its callers use.
namespace Cynelin.Shared.Domain
{
    public static class AppleReceiptEnums
    {
        public enum AppleSubscriptionAutoRenewStatus
        {
        }

        public enum AppleSubscriptionPriceConsentStatus
        {
        }

        public enum AppleExpirationIntent
        {
        }

        public enum AppleBillingRetryPeriod
        {
        }

    }
}
