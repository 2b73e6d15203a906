using System;

namespace Cynelin.Shared.Domain.DTO.Responses
{
    /// <summary>
    /// CreditsLeft is stored, not computed from the other two values here.
    /// </summary>
    public class UserBillingInfoResponse
    {
        public DateTime? PurchaseDate { get; set; }

        /// <summary>
        /// Amount of credits allowed by package
        /// </summary>
        public int CreditsAllowed { get; set; }

        /// <summary>
        /// Amount of credits user has already used
        /// </summary>
        public int CreditsUsed { get; set; }

        /// <summary>
        /// Amount of credits user has left
        /// </summary>
        public int CreditsLeft { get; set; }
    }
}
