namespace Cynelin.Shared.Domain.DTO.Requests
{
    /// <summary>
    /// Request object for error submit process
    /// </summary>
    public class ErrorSubmitRequest
    {
        /// <summary>
        /// Error message
        /// </summary>
        public string Error { get; set; }
        /// <summary>
        /// Stack trace, optional
        /// </summary>
        public string StackTrace { get; set; }
        /// <summary>
        /// Additional information, optional
        /// </summary>
        public string AdditionalInfo { get; set; }
        /// <summary>
        /// User device type, optional
        /// </summary>
        public DeviceType? DeviceType { get; set; }
    }
}
