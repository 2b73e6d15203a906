// Stand-in for Xamarin.Essentials: permissions (granted), the photo and file pickers (they return the file the device
// was given), Share and Browser (recorded as handed to another app) and WebAuthenticator (LinkedIn's sign-in page: it
// returns an authorization code for the LinkedIn account the device was given).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using AndroidHost;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        /// <summary>
        /// Does nothing here, whereas Xamarin.Essentials keeps the application or activity for
        /// later calls.
        /// </summary>
        public static void Init(Application application) { }
        public static void Init(Activity activity, Bundle bundle) { }
    }

    public enum PermissionStatus { Unknown = 0, Denied = 1, Disabled = 2, Granted = 3, Restricted = 4 }

    /// <summary>Every permission is granted on this device.</summary>
    public static class Permissions
    {
        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new() => Task.FromResult(PermissionStatus.Granted);
        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new() => Task.FromResult(PermissionStatus.Granted);
        public static bool ShouldShowRationale<TPermission>() where TPermission : BasePermission, new() => false;

        public abstract class BasePermission { }
        public class Camera : BasePermission { }
        public class Media : BasePermission { }
        public class StorageRead : BasePermission { }
        public class StorageWrite : BasePermission { }
    }

    public class FileBase
    {
        public FileBase(string fullPath)
        {
            FullPath = fullPath;
            FileName = Path.GetFileName(fullPath);
            ContentType = Mime.Of(fullPath);
        }

        public string FileName { get; set; }
        public string FullPath { get; }
        public string ContentType { get; set; }
        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));
    }

    public class FileResult : FileBase
    {
        public FileResult(string fullPath) : base(fullPath) { }

        /// <summary>The file the device was told to give the next picker; null (cancelled) when none was given.</summary>
        internal static FileResult Take(string picker)
        {
            var path = Host.PickedFile;
            // Cleared so that a given file answers one picker call only; the next call is
            // cancelled unless another file is given.
            Host.PickedFile = null;
            if (path == null) Host.Event($"{picker}: cancelled (no file given)");
            return path == null ? null : new FileResult(path);
        }
    }

    public class MediaPickerOptions
    {
        public string Title { get; set; }
    }

    public static class MediaPicker
    {
        /// <summary>
        /// The options are ignored and no picker is shown.
        /// </summary>
        public static Task<FileResult> PickPhotoAsync(MediaPickerOptions options = null) => Task.FromResult(FileResult.Take("gallery"));
        public static Task<FileResult> CapturePhotoAsync(MediaPickerOptions options = null) => Task.FromResult(FileResult.Take("camera"));
    }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        private readonly string _name;
        private DevicePlatform(string name) { _name = name; }
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public bool Equals(DevicePlatform other) => _name == other._name;
        public override bool Equals(object obj) => obj is DevicePlatform p && Equals(p);
        public override int GetHashCode() => _name?.GetHashCode() ?? 0;
        public override string ToString() => _name;
    }

    public class FilePickerFileType
    {
        private readonly IDictionary<DevicePlatform, IEnumerable<string>> _fileTypes;
        public FilePickerFileType(IDictionary<DevicePlatform, IEnumerable<string>> fileTypes) { _fileTypes = fileTypes; }
        public IEnumerable<string> Value => _fileTypes.TryGetValue(DevicePlatform.Android, out var types) ? types : Enumerable.Empty<string>();
    }

    public class PickOptions
    {
        public string PickerTitle { get; set; }
        public FilePickerFileType FileTypes { get; set; }
    }

    public static class FilePicker
    {
        public static Task<FileResult> PickAsync(PickOptions options = null) => Task.FromResult(FileResult.Take("files"));
    }

    public class ShareTextRequest
    {
        public ShareTextRequest() { }
        public ShareTextRequest(string text, string title = null) { Text = text; Title = title; }
        public string Title { get; set; }
        public string Subject { get; set; }
        public string Text { get; set; }
        public string Uri { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(string text) => RequestAsync(new ShareTextRequest(text));
        public static Task RequestAsync(string text, string title) => RequestAsync(new ShareTextRequest(text, title));

        /// <summary>The share sheet hands the text or link to another app: recorded.</summary>
        public static Task RequestAsync(ShareTextRequest request)
        {
            var parts = new[] { request.Subject, request.Text, request.Uri }.Where(s => !string.IsNullOrEmpty(s));
            Host.Event($"external: share {string.Join(" | ", parts)}" + (string.IsNullOrEmpty(request.Title) ? "" : $" ({request.Title})"));
            return Task.CompletedTask;
        }
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri) => OpenAsync(new Uri(uri));

        public static Task OpenAsync(Uri uri)
        {
            Host.Event($"external: browser {uri}");
            return Task.CompletedTask;
        }
    }

    public class WebAuthenticatorResult
    {
        public WebAuthenticatorResult(IDictionary<string, string> properties) { Properties = new Dictionary<string, string>(properties); }
        public Dictionary<string, string> Properties { get; }
        public string Get(string key) => Properties.TryGetValue(key, out var v) ? v : null;
    }

    public static class WebAuthenticator
    {
        /// <summary>Opens the sign-in page; it comes back to the callback address with an authorization code for the
        /// LinkedIn account the device was given. Without one the user closes the page: TaskCanceledException.</summary>
        public static Task<WebAuthenticatorResult> AuthenticateAsync(Uri url, Uri callbackUrl)
        {
            Host.Event($"external: sign-in {url.GetLeftPart(UriPartial.Path)}");
            var account = Host.LinkedInAccount;
            if (account.Email == null) return Task.FromException<WebAuthenticatorResult>(new TaskCanceledException("Authentication was cancelled."));
            var query = System.Web.HttpUtility.ParseQueryString(url.Query);
            // callbackUrl is not read: the code is issued for the client_id and redirect_uri in
            // the sign-in address's query, and the result holds only "code", whereas Xamarin's
            // holds every parameter of the callback.
            var code = LinkedIn.IssueCode(account, query["client_id"], query["redirect_uri"]);
            return Task.FromResult(new WebAuthenticatorResult(new Dictionary<string, string> { ["code"] = code }));
        }
    }
}
