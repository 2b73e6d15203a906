namespace Cynelin.Shared.Domain.DTO.Responses
{
    /// <summary>
    /// Response with information about mobile app version
    /// </summary>
    public class MinimumVersionInfoResponse
    {
        /// <summary>
        /// Determines whether user needs to update the app or not
        /// </summary>
        public bool NeedsUpdate { get; set; }

        /// <summary>
        /// Minimum required version
        /// </summary>
        public string MinimumRequiredVersion { get; set; }

        /// <summary>
        /// The server already judged the version it was sent, so the client is compatible unless it
        /// needs an update.
        /// </summary>
        public bool ClientIsCompatible(DeviceType deviceType)
        {
            return !NeedsUpdate;
        }
    }
}
