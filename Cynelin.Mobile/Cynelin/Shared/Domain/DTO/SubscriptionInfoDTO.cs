using System;

namespace Cynelin.Shared.Domain.DTO
{
    public class SubscriptionInfoDTO
    {
        public string OrderId { get; set; }

        public string SubscriptionId { get; set; }

        public DateTime PurchaseDate { get; set; }

        public DateTime ExpirationDate { get; set; }

        /// <summary>
        /// Each credit amount below applies only to the state that GetCreditsInCurrentStatus
        /// selects.
        /// </summary>
        public int CreditsInTrialStatus { get; set; }

        public int CreditsInPromotionStatus { get; set; }

        public int CreditsInActiveStatus { get; set; }

        public bool IsInTrial { get; set; }

        public bool IsInIntroductoryOffer { get; set; }

        public DeviceType DeviceType { get; set; }

        public string PurchaseToken { get; set; }

        public int CreditsUsed { get; set; }

        /// <summary>
        /// Returns amount of credits in current status.
        /// If subscription is in trial status, returns CreditsInTrialStatus
        /// If subscription is in introductory offer status, returns CreditsInPromotionStatus
        /// If subscription is in active (normal) status, returns CreditsInActiveStatus
        /// </summary>
        public int GetCreditsInCurrentStatus()
        {
            // Trial is checked before the intro offer, so trial wins when both flags are set. For
            // example, with trial 5, promo 20 and active 100, both flags give 5.
            if (IsInTrial)
                return CreditsInTrialStatus;
            if (IsInIntroductoryOffer)
                return CreditsInPromotionStatus;
            // Only reached when neither flag is set.
            return CreditsInActiveStatus;
        }
    }
}
