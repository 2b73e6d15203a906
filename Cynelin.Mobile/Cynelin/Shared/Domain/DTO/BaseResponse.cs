namespace Cynelin.Shared.Domain.DTO
{
    /// <summary>
    /// Base response for simple operations
    /// </summary>
    public class BaseResponse
    {
        /// <summary>
        /// Outcome of the operation. Message adds detail to it.
        /// </summary>
        public ResponseStatus Status { get; set; }

        public string Message { get; set; }
    }
}
