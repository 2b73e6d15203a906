// Written for the build: what the shared code asks of the device.
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Android.App;
using Android.Provider;
using Cynelin.IoCConfig;
using Cynelin.Mobile.Business.Interfaces.PlatformSpecific;
using Cynelin.Shared.Domain;
using Plugin.DeviceInfo;

namespace com.cynelin.co.app.AndroidServices
{
    public class AndroidDeviceFeatureProvider : IDeviceFeatureProvider
    {
        public string GetUniqueDeviceId()
        {
            return CrossDeviceInfo.Current.Id;
        }

        public string GetApplicationVersion()
        {
            return CrossDeviceInfo.Current.AppVersion;
        }

        public string GetDeviceCulture()
        {
            return Java.Util.Locale.Default.Language;
        }

        public DeviceType GetCurrentDeviceType()
        {
            return DeviceType.Android;
        }

        /// <summary>
        /// Google Play keeps no receipt on the device.
        /// </summary>
        public byte[] GetReceiptData()
        {
            return null;
        }

        public Task<string> GetUserPlatformId()
        {
            return Task.FromResult(Settings.Secure.GetString(Application.Context.ContentResolver, Settings.Secure.AndroidId));
        }

        /// <summary>
        /// A device counts as a test device when one of its network interfaces has a MAC address
        /// listed in DebuggingDevicesInfo.
        /// </summary>
        public bool GetIsTestEnvironment()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Select(n => string.Join(":", n.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("x2"))))
                .Any(mac => DebuggingDevicesInfo.DebuggingDevicesIds.Contains(mac));
        }

        public bool IsAppInForeground()
        {
            var processInfo = new ActivityManager.RunningAppProcessInfo();
            ActivityManager.GetMyMemoryState(processInfo);
            return processInfo.Importance == Importance.Foreground;
        }
    }
}
