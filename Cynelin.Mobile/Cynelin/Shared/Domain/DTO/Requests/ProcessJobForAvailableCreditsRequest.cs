/*
 * Pairs a user file id with a job id; unset ids stay Guid.Empty.
 */
using System;

namespace Cynelin.Shared.Domain.DTO.Requests
{
    public class ProcessJobForAvailableCreditsRequest
    {
        public Guid UserFileId { get; set; }
        public Guid JobId { get; set; }
    }
}
