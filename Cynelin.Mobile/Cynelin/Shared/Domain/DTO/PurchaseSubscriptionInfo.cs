/*
 * Subscription purchase that extends PurchaseInfo with an expiry date and flags for the trial and
 * introductory-offer periods.
 */
using System;

namespace Cynelin.Shared.Domain.DTO
{
    public class PurchaseSubscriptionInfo : PurchaseInfo
    {
        public PurchaseSubscriptionInfo(string productId, string packageName, DeviceType deviceType) : base(productId, packageName, deviceType)
        {
        }

        public DateTime ExpirationDate { get; set; }

        public bool IsInTrial { get; set; }

        public bool IsInIntroOfferPeriod { get; set; }
    }
}
