using System;

namespace Cynelin.Shared.Domain.DTO
{
    public class UserBillingInfoDTO
    {
        /// <summary>
        /// Nullable, so a user with no purchase has no date.
        /// </summary>
        public DateTime? PurchaseDate { get; set; }

        /// <summary>
        /// Amount of credits allowed by package
        /// </summary>
        public int CreditsAllowed { get; set; }

        /// <summary>
        /// Amount of credits user has already used
        /// </summary>
        public int CreditsUsed { get; set; }
    }
}
