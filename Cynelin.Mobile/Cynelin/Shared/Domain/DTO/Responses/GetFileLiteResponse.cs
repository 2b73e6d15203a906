namespace Cynelin.Shared.Domain.DTO.Responses
{
    /// <summary>
    /// Status says whether File is set.
    /// </summary>
    public class GetFileLiteResponse
    {
        public GetFileResponseStatus Status { get; set; }

        /// <summary>
        /// User document. Only available when status is Success
        /// </summary>
        public UserFileDTOLite File { get; set; }
    }
}
