using System;

namespace Cynelin.Shared.Domain.DTO.Requests
{
    /// <summary>
    /// Id of the file to delete.
    /// </summary>
    public class DeleteFileRequest
    {
        /// <summary>
        /// File Id to delete
        /// </summary>
        public Guid FileId { get; set; }
    }
}
