using System;
using Cynelin.Shared.Domain;

namespace Cynelin.Shared.Domain.DTO.Apple
{
    /// <summary>
    /// Flattened fields of one purchase from a receipt, covering both one-time and subscription
    /// items.
    /// </summary>
    public class ApplePurchaseReceiptDTO
    {
        /// <summary>
        /// Kept as text, so callers must parse it before doing arithmetic.
        /// </summary>
        public string Quantity { get; set; }

        public string ProductId { get; set; }

        public string TransactionId { get; set; }

        /// <summary>
        /// Trial and intro offer flags are plain bools, so a missing value reads as false.
        /// </summary>
        public bool IsTrialPeriod { get; set; }

        public bool IsInIntroOfferPeriod { get; set; }

        //Nullable depending on type of in-app purchase
        public string AppItemId { get; set; }

        /// <summary>
        /// Renewal, consent, expiration intent and billing retry use enums, so a missing value
        /// reads as the member equal to zero.
        /// </summary>
        public AppleReceiptEnums.AppleSubscriptionAutoRenewStatus SubscriptionAutoRenewStatus { get; set; }

        //Nullable depending on type of in-app purchase
        public string SubscriptionRenewProductId { get; set; }

        public AppleReceiptEnums.AppleSubscriptionPriceConsentStatus SubscriptionPriceConsentStatus { get; set; }

        public AppleReceiptEnums.AppleExpirationIntent ExpirationIntent { get; set; }

        public AppleReceiptEnums.AppleBillingRetryPeriod IsInBillingRetryPeriod { get; set; }

        //Nullable depending on type of in-app purchase
        public DateTime? ExpirationDate { get; set; }

        //Nullable depending on type of in-app purchase
        public DateTime? PurchaseDate { get; set; }

        //Nullable depending on type of in-app purchase
        public DateTime? CancellationDate { get; set; }

        //The `promotional offer identifier` that the customer redeemed.
        //Nullable depending on type of in-app purchase
        public string PromotionalOfferId { get; set; }
    }
}
