namespace Cynelin.Shared.Domain.DTO
{
    /// <summary>
    /// Billing package DTO
    /// </summary>
    public class BillingPackageDTO: BaseDTO
    {
        /// <summary>
        /// Package type
        /// </summary>
        public BillingPackageType Type { get; set; }

        /// <summary>
        /// Package status
        /// </summary>
        public BillingPackageStatus Status { get; set; }

        /// <summary>
        /// Amount of credits allowed by package
        /// </summary>
        public int CreditsAllowed { get; set; }

        /// <summary>
        /// Amount of credits user has already used
        /// </summary>
        public int CreditsUsed { get; set; }

        /// <summary>
        /// Package product id
        /// </summary>
        public string ProductId { get; set; }

        /// <summary>
        /// Product package name
        /// </summary>
        public string PackageName { get; set; }
    }
}
