/*
 * Identifies by id an uploaded file whose processing should start.
 */
using System;

namespace Cynelin.Shared.Domain.DTO.Requests
{
    public class ProcesseUploadedFileRequest
    {
        public Guid FileId { get; set; }
    }
}
