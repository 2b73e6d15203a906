/*
 * Returns the id of the job created for an uploaded file.
 */
using System;

namespace Cynelin.Shared.Domain.DTO.Responses
{
    public class ProcesseUploadedFileResponse
    {
        /// <summary>
        /// Job id
        /// </summary>
        public Guid Id { get; set; }
    }
}
