// Written for the build: downloads a report or file into the device's downloads through DownloadManager.
using System.IO;
using Android.App;
using Android.Content;
using Cynelin.Mobile.Business.Interfaces.PlatformSpecific;

namespace com.cynelin.co.app.AndroidServices
{
    public class DownloadService : IDownloadService
    {
        /// <summary>
        /// The request is queued, and the method returns at once with the path the file should get,
        /// before DownloadManager has written it; for example, fileName "report.pdf" gives the
        /// public Downloads folder path followed by "/report.pdf".
        /// </summary>
        public string StartDownloadFile(string url, string fileName, string mimeType)
        {
            var context = Application.Context;
            var downloadManager = (DownloadManager)context.GetSystemService(Context.DownloadService);

            var request = new DownloadManager.Request(Android.Net.Uri.Parse(url));
            request.SetTitle(fileName);
            request.SetMimeType(mimeType);
            // The system notification stays visible during the download and after it completes.
            request.SetNotificationVisibility(DownloadVisibility.VisibleNotifyCompleted);
            // The same file name is used as the notification title and as the name of the file in
            // the public Downloads folder.
            request.SetDestinationInExternalPublicDir(Android.OS.Environment.DirectoryDownloads, fileName);
            downloadManager.Enqueue(request);

            var downloadsFolder = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads);
            return Path.Combine(downloadsFolder.AbsolutePath, fileName);
        }
    }
}
