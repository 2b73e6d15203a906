/*
 * Retry result shaped like FileProcessingResponse but with no task status; the credit fields stay
 * zero until assigned.
 */
using System;

namespace Cynelin.Shared.Domain.DTO.Responses
{
    public class FileRetryProcessingResponse : TaskProcessingResponse
    {
        public FileRetryProcessingResponse(Guid userFileId, Guid jobId, FileProcessingResponseStatus responseStatus)
        {
            UserFileId = userFileId;
            JobId = jobId;
            Status = responseStatus;
        }

        public FileProcessingResponseStatus Status { get; set; }
    }
}
