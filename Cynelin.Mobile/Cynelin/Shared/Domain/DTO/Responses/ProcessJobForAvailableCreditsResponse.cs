/*
 * Job result for processing within the available credits. The constructor sets only the two ids,
 * and Status keeps its default until assigned.
 */
using System;

namespace Cynelin.Shared.Domain.DTO.Responses
{
    public class ProcessJobForAvailableCreditsResponse : TaskProcessingResponse
    {
        public ProcessJobForAvailableCreditsResponse(Guid userFileId, Guid jobId)
        {
            UserFileId = userFileId;
            JobId = jobId;
        }

        public ProcessJobForAvailableCreditsResponseStatus Status { get; set; }
    }
}
