/*
 * Gives analytics services shared event names and builds experiment property names that fit a
 * 24-character limit.
 */
using System;

namespace Cynelin.Mobile.Business.PlatformSpecific
{
    public abstract class AnalyticsServiceBase
    {
        private const int CustomPropertyLengthLimit = 24;

        protected const string FileUploadEventName = "file_upload";
        protected const string SkipRegistrationEventName = "skip_registration";
        protected const string NoCreditsLeftEventName = "no_credits_left";
        protected const string RatingActionEventName = "rating_action";
        protected const string AccountDeletedEventName = "account_deleted";
        protected const string ResultsSharedEventName = "results_shared";
        protected const string ResultsDownloadEventName = "results_download";
        protected const string FileDownloadEventName = "file_download";
        protected const string UserInvitationSentEventName = "user_invitation_sent";
        protected const string ComplainResultsEventName = "complain_results";
        protected const string CreditsAccrualEventName = "credits_accrual";

        protected const string SubscriptionInitiatedEventName = "subscription_initiated";
        protected const string SubscriptionSucceedEventName = "subscription_succeed";
        protected const string InternalSubscriptionOpenedEventName = "internal_subscription_opened";
        protected const string SubscriptionStatusOpenedEventName = "subscription_status_opened";

        /// <summary>
        /// Lowercases experimentName and cuts it so that the name plus propertySuffix is at most 24
        /// characters; the suffix itself is never shortened. For "CheckoutButtonColorTest" with the
        /// 8-character suffix "_variant", the name part is cut to 16 characters, giving
        /// "checkoutbuttonco_variant". A suffix longer than 24 characters makes the limit negative,
        /// and Substring then throws.
        /// </summary>
        protected string GetExperimentPropertyName(string experimentName, string propertySuffix) 
        {
            var suffixLength = propertySuffix.Length;
            var namePartLengthLimit = CustomPropertyLengthLimit - suffixLength;
            return experimentName.ToLower().Substring(0, Math.Min(experimentName.Length, namePartLengthLimit)) + propertySuffix;
        }
    }
}
