// Written for the build: downloads a report or file to the device.
namespace Cynelin.Mobile.Business.Interfaces.PlatformSpecific
{
    public interface IDownloadService
    {
        /// <summary>
        /// Starts the download and returns the path the file is saved to.
        /// </summary>
        string StartDownloadFile(string url, string fileName, string mimeType);
    }
}
