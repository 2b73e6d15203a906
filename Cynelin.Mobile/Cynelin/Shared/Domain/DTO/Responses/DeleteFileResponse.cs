namespace Cynelin.Shared.Domain.DTO.Responses
{
    /// <summary>
    /// Response for deletion operation
    /// </summary>
    public class DeleteFileResponse
    {
        /// <summary>
        /// Operation result status 
        /// </summary>
        public DeleteFileStatus Status { get; set; }
    }
}
