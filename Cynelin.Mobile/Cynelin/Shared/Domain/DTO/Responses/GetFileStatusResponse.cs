using System.ComponentModel;

namespace Cynelin.Shared.Domain.DTO.Responses
{
    /// <summary>
    /// Polling response for a single file.
    /// </summary>
    public class GetFileStatusResponse
    {
        /// <summary>
        /// User document status. Only available when status property is Success
        /// </summary>
        public UserFileStatusDTO File { get; set; }

        /// <summary>
        /// Gets the status of the request. Success = 0. If no file found or you are not authorized: UserFileNotFound = 1
        /// </summary>
        [Description("Gets the status of the request. Success = 0. If no file found or you are not authorized: 1")]
        public GetFilesStatus Status { get; set; }
    }
}
