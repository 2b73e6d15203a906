namespace Cynelin.Shared.Domain.DTO.Statistics
{
    /// <summary>
    /// Per-day subscription and package counts. Started subscriptions include trials and intro
    /// offers, so SubscriptionTrialStarted is a subset of SubscriptionsStarted. Converted counts
    /// moves to the active state.
    /// </summary>
    public class DailySubscriptionPerformanceDTO : DailyPerformanceDTO
    {
        /// <summary>
        /// Total amount of subscriptions started within this day, 
        /// including Trial and Intro Offer subscriptions
        /// </summary>
        public int SubscriptionsStarted { get; set; }

        /// <summary>
        /// Total amount of subscriptions were renewed during this day
        /// </summary>
        public int SubscriptionsRenewed { get; set; }

        /// <summary>
        /// Total amount of subscription that have been started as Trial during this day
        /// </summary>
        public int SubscriptionTrialStarted { get; set; }

        /// <summary>
        /// Total amount of subscriptions that have been converted to active state during this day.
        /// For example, from Trial to Active, from Intro Offer to Active
        /// </summary>
        public int SubscriptionsConverted { get; set; }

        /// <summary>
        /// Total amount of credits added for subscriptions during this day
        /// </summary>
        public int SubscriptionsCreditsAccrued { get; set; }

        /// <summary>
        /// Total amount of credits disposed for subscriptions during this day
        /// </summary>
        public int SubscriptionsCreditsDisposed { get; set; }

        /// <summary>
        /// Total amount of credits disposed for subscriptions that started during this day
        /// </summary>
        public int CreditsDisposedForSubscriptionsStartedThisDay { get; set; }

        /// <summary>
        /// Total amount of credits used for subscriptions during this day
        /// </summary>
        public int SubscriptionsCreditsUsed { get; set; }

        /// <summary>
        /// Total amount of credits used of subscriptions that started during this day
        /// </summary>
        public int CreditsUsedForSubscriptionsStartedThisDay { get; set; }

        /// <summary>
        /// Total amount of credits added for packages during this day
        /// </summary>
        public int PackagesCreditsAccrued { get; set; }

        /// <summary>
        /// Total amount of packages started during this day
        /// </summary>
        public int PackagesStarted { get; set; }

        /// <summary>
        /// Total amount of credits disposed for packages that started during this day
        /// </summary>
        public int CreditsDisposedForPackagesStartedThisDay { get; set; }

        /// <summary>
        /// Total amount of credits used for packages that started during this day
        /// </summary>
        public int CreditsUsedForPackagesStartedThisDay { get; set; }
    }
}
