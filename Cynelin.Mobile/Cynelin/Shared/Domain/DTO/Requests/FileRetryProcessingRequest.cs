/*
 * Identifies by id the user file whose processing is retried.
 */
using System;

namespace Cynelin.Shared.Domain.DTO.Requests
{
    public class FileRetryProcessingRequest
    {
        public Guid UserFileId { get; set; }
    }
}
