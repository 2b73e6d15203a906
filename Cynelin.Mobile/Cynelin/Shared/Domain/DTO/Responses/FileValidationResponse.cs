namespace Cynelin.Shared.Domain.DTO.Responses
{
    /// <summary>
    /// Response after file validation
    /// </summary>
    public class FileValidationResponse
    {
        /// <summary>
        /// Status is always set. The other fields apply only to failed outcomes, as their comments
        /// say.
        /// </summary>
        public FileValidationResponse(FileValidationResponseStatus status)
        {
            Status = status;
        }

        /// <summary>
        /// Validation status
        /// </summary>
        public FileValidationResponseStatus Status { get; set; }

        /// <summary>
        /// Uploaded file. Only available if status failed
        /// </summary>
        public UserFileDTO UserFile { get; set; }

        /// <summary>
        /// Response message. Only available if status failed
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Response length. Only available if status is fileTooLarge
        /// </summary>
        public int FileLength { get; set; }

        /// <summary>
        /// Allowed length. Only available if status is NotEnoughCreditsError
        /// </summary>
        public int AllowedLength { get; set; }
    }
}
