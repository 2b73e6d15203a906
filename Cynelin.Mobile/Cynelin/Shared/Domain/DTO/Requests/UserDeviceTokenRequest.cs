/*
 * Holds two token strings, the device type and the app version string for one device.
 */
namespace Cynelin.Shared.Domain.DTO.Requests
{
    public class UserDeviceTokenRequest
    {
        public string Token { get; set; }
        public string DeviceToken { get; set; }
        public DeviceType DeviceType { get; set; }
        public string AppVersion { get; set; }
    }
}
