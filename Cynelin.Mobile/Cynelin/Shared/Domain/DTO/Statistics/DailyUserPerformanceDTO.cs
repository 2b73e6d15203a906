namespace Cynelin.Shared.Domain.DTO.Statistics
{
    /// <summary>
    /// Per-day job and credit totals. Paid totals include trial and intro subscriptions. Invitation
    /// figures cover jobs run on reward credits. The image and document fields split the credit
    /// totals by file kind.
    /// </summary>
    public class DailyUserPerformanceDTO : DailyPerformanceDTO
    {
        /// <summary>
        /// Total amount of free jobs completed durring this day
        /// </summary>
        public int FreeJobsCount { get; set; }

        /// <summary>
        /// Total amount of paid jobs completed during this day (trial and intro subscriptions also included)
        /// </summary>
        public int TotalPaidJobsCount { get; set; }

        /// <summary>
        /// Total amount of jobs completed during this day
        /// </summary>
        public int TotalJobsCount { get; set; }

        /// <summary>
        /// Total amount of credits used durring free jobs
        /// </summary>
        public int FreeCreditsUsed { get; set; }

        /// <summary>
        /// Total amount of credits used durring all jobs
        /// </summary>
        public int TotalCreditsUsed { get; set; }

        /// <summary>
        /// Total amount of credits used durring all paid jobs completed (including trial and intro subscriptions)
        /// </summary>
        public int PaidCreditsUsed { get; set; }

        /// <summary>
        /// Total amount of Image Credits used durring all paid jobs completed (including trial and intro subscriptions)
        /// </summary>
        public int PaidImageCredits { get; set; }

        /// <summary>
        /// Total amount of Document Credits used durring all paid jobs completed (including trial and intro subscriptions)
        /// </summary>
        public int PaidDocumentCredits { get; set; }

        /// <summary>
        /// Total amount of Image Credits used durring all paid jobs completed 
        /// </summary>
        public int TotalImageCredits { get; set; }

        /// <summary>
        /// Total amount of Document Credits used durring all completed jobs
        /// </summary>
        public int TotalDocumentCredits { get; set; }

        /// <summary>
        /// Total amount of Image Credits used durring all completed free jobs
        /// </summary>
        public int FreeImageCredits { get; set; }

        /// <summary>
        /// Total amount of Document Credits used durring all completed free jobs
        /// </summary>
        public int FreeDocumentCredits { get; set; }

        /// <summary>
        /// Total amount of invitation credits used durring all completed jobs. 
        /// When user pays for the first transaction, the invitor receives the reward.
        /// </summary>
        public int InvitationCreditsUsed { get; set; }

        /// <summary>
        /// Total amount of  jobs completed on invitation credits. 
        /// When the first transaction is paid, the invitor receives the reward. 
        /// This field contains job count of these transactions
        /// </summary>
        public int InvitationJobsCount { get; set; }

        /// <summary>
        /// Total amount of Image credits used durring all completed jobs from the invitation rewards. 
        /// When the first transaction is paid, the invitor receives the reward. 
        /// This field contains used image credits sum of these transactions
        /// </summary>
        public int InvitationImageCredits { get; set; }

        /// <summary>
        /// Total amount of Document credits used durring all completed jobs from the invitation rewards. 
        /// When the first transaction is paid, the invitor receives the reward. 
        /// This field contains used document credits sum of these transactions
        /// </summary>
        public int InvitationDocumentCredits { get; set; }

        /// <summary>
        /// Total amount of credits used of subscriptions (except trial and intro subscription)
        /// </summary>
        public int SubscriptionCredits { get; set; }

        /// <summary>
        /// Total amount of credits used durring completed jobs of trial subscription
        /// </summary>
        public int TrialSubscriptionCredits { get; set; }

        /// <summary>
        /// Total amount of credits used durring completed jobs of package source
        /// </summary>
        public int PackageCredits { get; set; }
    }
}
