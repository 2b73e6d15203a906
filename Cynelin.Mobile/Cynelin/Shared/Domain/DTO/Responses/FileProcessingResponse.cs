/*
 * Processing result built on TaskProcessingResponse. The constructor sets the file and job ids,
 * the request outcome and the task's own status, and the credit fields stay zero until assigned.
 */
using System;

namespace Cynelin.Shared.Domain.DTO.Responses
{
    public class FileProcessingResponse : TaskProcessingResponse
    {
        public FileProcessingResponse(Guid userFileId, Guid jobId, TaskStatus taskStatus, FileProcessingResponseStatus responseStatus)
        {
            UserFileId = userFileId;
            JobId = jobId;
            TaskStatus = taskStatus;
            Status = responseStatus;
        }

        public FileProcessingResponseStatus Status { get; set; }

        public TaskStatus TaskStatus { get; set; }
    }
}
