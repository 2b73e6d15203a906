/*
 * Shared base for processing results: file and job ids plus credit figures. Subclasses add their
 * own status and set the ids in their constructors.
 */
using System;

namespace Cynelin.Shared.Domain.DTO.Responses
{
    public class TaskProcessingResponse
    {
        public Guid UserFileId { get; set; }

        public Guid JobId { get; set; }

        public int CreditsToCharge { get; set; }

        public int CreditsUsed { get; set; }

        public int CreditsAvailableBeforeStart { get; set; }

        public string? BillingPackageType { get; set; }
    }
}
