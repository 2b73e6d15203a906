using System;

namespace Cynelin.Shared.Domain.DTO.Responses
{
    /// <summary>
    /// Response for file upload creation with the Upload URL
    /// </summary>
    public class CreateFileUploadResponse
    {
        /// <summary>
        /// URL to upload file to. Using method PUT with included file bytes in the Body
        /// </summary>
        public string UploadUrl { get; set; }

        /// <summary>
        /// Id for file entry to process. Can be sent to /api/processing method for 2nd processing step
        /// </summary>
        public Guid FileId { get; set; }
    }
}
