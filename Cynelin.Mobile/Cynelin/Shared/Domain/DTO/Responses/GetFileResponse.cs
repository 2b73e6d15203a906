namespace Cynelin.Shared.Domain.DTO.Responses
{
    /// <summary>
    /// Status says whether File is set.
    /// </summary>
    public class GetFileResponse
    {
        public GetFileResponseStatus Status { get; set; }

        /// <summary>
        /// User document. Only available when status is Success
        /// </summary>
        public UserFileDTO File { get; set; }
    }
}
