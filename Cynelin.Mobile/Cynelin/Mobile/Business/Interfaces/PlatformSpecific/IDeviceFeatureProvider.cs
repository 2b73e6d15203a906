// Written for the build: what the shared code asks of the device.
using System.Threading.Tasks;
using Cynelin.Shared.Domain;

namespace Cynelin.Mobile.Business.Interfaces.PlatformSpecific
{
    public interface IDeviceFeatureProvider
    {
        string GetUniqueDeviceId();

        string GetApplicationVersion();

        string GetDeviceCulture();

        DeviceType GetCurrentDeviceType();

        /// <summary>
        /// The store receipt; null where the store keeps none on the device.
        /// </summary>
        byte[] GetReceiptData();

        Task<string> GetUserPlatformId();

        bool GetIsTestEnvironment();

        bool IsAppInForeground();
    }
}
