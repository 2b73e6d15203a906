namespace Cynelin.Shared.Domain.DTO.Responses
{
    /// <summary>
    /// Adds the owner's report data to the full file response.
    /// </summary>
    public class GetPublicFileResponse : GetFileResponse
    {
        /// <summary>
        /// User report related data (name etc.)
        /// </summary>
        public UserReportDataDTO UserInfo { get; set; }
    }
}
