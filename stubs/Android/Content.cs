// Stand-in for Android.Content (+ .Res, .PM), Android.OS, Android.Net, Android.Provider, Android.Database and
// Android.Locations: contexts, intents, resources and configuration, shared preferences, the content resolver and the
// device facts the app reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Android.Content.Res;
using Android.OS;
using AndroidHost;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string LayoutInflaterService = "layout_inflater";
        public const string ConnectivityService = "connectivity";
        public const string LocationService = "location";
        public const string NotificationService = "notification";
        public const string DownloadService = "download";
        public const string InputMethodService = "input_method";
        public const string ActivityService = "activity";

        protected Context() { }

        public abstract Resources Resources { get; }
        public abstract Context ApplicationContext { get; }
        public abstract Java.Lang.Object GetSystemService(string name);
        public abstract ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode);
        public abstract Context CreateConfigurationContext(Configuration overrideConfiguration);
        public virtual ContentResolver ContentResolver => ContentResolver.Instance;
        public virtual string PackageName => Host.PackageName;
        public string GetString(int resId) => Resources.GetString(resId);

        /// <summary>From a context that is not an activity the new activity starts in its own task, above the others.</summary>
        public virtual void StartActivity(Intent intent) => Host.Post(() => Activities.Launch(intent, null, -1));
    }

    public class ContextWrapper : Context
    {
        private Context _base;
        public ContextWrapper() { }
        public ContextWrapper(Context @base) { _base = @base; }
        /// <summary>
        /// The handle and ownership are ignored and no base context is set, so members that forward
        /// to the base throw NullReferenceException until Attach runs.
        /// </summary>
        public ContextWrapper(IntPtr handle, Runtime.JniHandleOwnership transfer) { }

        public Context BaseContext => _base;
        protected virtual void AttachBaseContext(Context @base) { _base = @base; }
        internal void Attach(Context @base) => AttachBaseContext(@base);

        public override Resources Resources => _base.Resources;
        public override Context ApplicationContext => _base.ApplicationContext;
        public override ContentResolver ContentResolver => _base.ContentResolver;
        public override ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => _base.GetSharedPreferences(name, mode);
        public override Context CreateConfigurationContext(Configuration overrideConfiguration) => _base.CreateConfigurationContext(overrideConfiguration);

        /// <summary>
        /// Makes a new LayoutInflater bound to this wrapper on every call, whereas Android's
        /// ContextWrapper passes every name, the inflater's included, to its base context.
        /// </summary>
        public override Java.Lang.Object GetSystemService(string name) =>
            name == LayoutInflaterService ? new Views.LayoutInflater(this) : _base.GetSystemService(name);
    }

    public enum FileCreationMode { Private = 0 }

    [Flags]
    public enum ActivityFlags
    {
        ClearTask = 0x8000, NoHistory = 0x40000000, SingleTop = 0x20000000, NewTask = 0x10000000, ClearTop = 0x4000000
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionMain = "android.intent.action.MAIN";

        internal readonly Dictionary<string, object> ExtrasMap = new Dictionary<string, object>();
        /// <summary>For an intent answered by another app (a sign-in screen): the result it returns.</summary>
        internal Func<(App.Result, Intent)> Answer;

        public Intent() { }
        public Intent(Context packageContext, Type type) { Target = type; }
        public Intent(string action) { Action = action; }
        public Intent(string action, Net.Uri uri) { Action = action; Data = uri; }

        /// <summary>The activity class the intent names; null for an intent another app answers.</summary>
        internal Type Target { get; set; }
        public string Action { get; set; }
        public Net.Uri Data { get; set; }
        public ActivityFlags Flags { get; set; }

        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent SetAction(string action) { Action = action; return this; }

        public Intent PutExtra(string name, string value) => Put(name, value);
        public Intent PutExtra(string name, int value) => Put(name, value);
        public Intent PutExtra(string name, long value) => Put(name, value);
        public Intent PutExtra(string name, bool value) => Put(name, value);
        private Intent Put(string name, object value) { ExtrasMap[name] = value; return this; }

        public bool HasExtra(string name) => ExtrasMap.ContainsKey(name);
        public string GetStringExtra(string name) => ExtrasMap.TryGetValue(name, out var v) ? v as string : null;
        public int GetIntExtra(string name, int defaultValue) => ExtrasMap.TryGetValue(name, out var v) && v is int i ? i : defaultValue;
        public bool GetBooleanExtra(string name, bool defaultValue) => ExtrasMap.TryGetValue(name, out var v) && v is bool b ? b : defaultValue;

        /// <summary>
        /// Gives the action, the data and each extra as key=value, separated by spaces with empty
        /// parts dropped, unlike Android's "Intent { act=... }" form.
        /// </summary>
        public override string ToString() =>
            string.Join(" ", new[] { Action, Data?.ToString() }.Concat(ExtrasMap.Select(e => $"{e.Key}={e.Value}")).Where(s => !string.IsNullOrEmpty(s)));
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor Remove(string key);
        bool Commit();
        void Apply();
    }

    /// <summary>One preferences file, kept as JSON in the app's data folder (shared_prefs/&lt;name&gt;.json).</summary>
    internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        private static readonly Dictionary<string, SharedPreferences> _all = new Dictionary<string, SharedPreferences>();
        private readonly string _file;
        private Dictionary<string, string> _values;

        private SharedPreferences(string name)
        {
            _file = Path.Combine(Host.DataDir, "shared_prefs", name + ".json");
            _values = File.Exists(_file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(_file)) : new Dictionary<string, string>();
        }

        public static SharedPreferences Get(string name)
        {
            lock (_all) return _all.TryGetValue(name, out var p) ? p : _all[name] = new SharedPreferences(name);
        }

        public string GetString(string key, string defValue) { lock (this) return _values.TryGetValue(key, out var v) ? v : defValue; }
        public ISharedPreferencesEditor Edit() => new Editor(this);

        private sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            private readonly SharedPreferences _prefs;
            private readonly Dictionary<string, string> _changes = new Dictionary<string, string>();
            public Editor(SharedPreferences prefs) { _prefs = prefs; }
            public ISharedPreferencesEditor PutString(string key, string value) { _changes[key] = value; return this; }
            public ISharedPreferencesEditor Remove(string key) { _changes[key] = null; return this; }
            /// <summary>
            /// Writes to disk before returning, where Android's apply updates memory at once and
            /// writes in the background.
            /// </summary>
            public void Apply() => Commit();

            /// <summary>
            /// Always true here; a failed write throws from File.WriteAllText instead of giving
            /// false as Android's commit does.
            /// </summary>
            public bool Commit()
            {
                lock (_prefs)
                {
                    foreach (var c in _changes)
                        if (c.Value == null) _prefs._values.Remove(c.Key); else _prefs._values[c.Key] = c.Value;
                    Directory.CreateDirectory(Path.GetDirectoryName(_prefs._file));
                    File.WriteAllText(_prefs._file, JsonSerializer.Serialize(_prefs._values));
                    return true;
                }
            }
        }
    }

    public enum DialogButtonType { Positive = -1, Negative = -2, Neutral = -3 }

    public interface IDialogInterface
    {
        void Dismiss();
        void Cancel();
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    /// <summary>Opens the files the device was given: file:// and content://&lt;authority&gt;/&lt;absolute path&gt; addresses.</summary>
    public class ContentResolver : Java.Lang.Object
    {
        internal static readonly ContentResolver Instance = new ContentResolver();

        /// <summary>
        /// The authority is ignored and the URI's decoded path is read as a file on this machine,
        /// where Android asks the provider that owns the authority.
        /// </summary>
        private static string PathOf(Net.Uri uri) =>
            uri.Scheme == "file" || uri.Scheme == "content" ? uri.Path : throw new FileNotFoundException("No content provider for " + uri);

        public Stream OpenInputStream(Net.Uri uri) => File.OpenRead(PathOf(uri));
        public string GetType(Net.Uri uri) => Mime.Of(PathOf(uri));

        /// <summary>
        /// Projection, selection, arguments and sort order are ignored; the answer is one
        /// name-and-size row, or null when no file exists there.
        /// </summary>
        public Database.ICursor Query(Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            var file = new FileInfo(PathOf(uri));
            return file.Exists ? new Database.FileCursor(file) : null;
        }
    }
}

namespace Android.Content.Res
{
    public class Configuration : Java.Lang.Object
    {
        public Configuration() { Locale = Java.Util.Locale.Default; }
        public Configuration(Configuration o) { Locale = o?.Locale ?? Java.Util.Locale.Default; }
        public Java.Util.Locale Locale { get; set; }
        public void SetLocale(Java.Util.Locale locale) => Locale = locale;
    }

    /// <summary>The app's resources seen through one configuration (its locale picks values-&lt;language&gt;).</summary>
    public class Resources : Java.Lang.Object
    {
        internal Resources(Configuration configuration) { Configuration = configuration; }
        public Configuration Configuration { get; }

        public string GetString(int id) => AndroidHost.Res.GetString(id, Configuration.Locale?.Language);
        public int GetColor(int id) => AndroidHost.Res.GetColor(id);
        /// <summary>
        /// The theme is ignored here; Android uses it to resolve theme attributes in colour state
        /// list resources.
        /// </summary>
        public int GetColor(int id, Theme theme) => AndroidHost.Res.GetColor(id);
        /// <summary>
        /// Any id gives a new empty Drawable here, with no lookup and no NotFoundException.
        /// </summary>
        public Graphics.Drawables.Drawable GetDrawable(int id) => new Graphics.Drawables.Drawable();
        public int GetIdentifier(string name, string defType, string defPackage) => AndroidHost.Res.Identifier(name, defType);

        public class Theme : Java.Lang.Object { }

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message) { }
        }
    }

    public class ColorStateList : Java.Lang.Object
    {
        private readonly Graphics.Color _color;
        private ColorStateList(Graphics.Color color) { _color = color; }
        public static ColorStateList ValueOf(Graphics.Color color) => new ColorStateList(color);
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, Sensor = 4, SensorLandscape = 6, SensorPortrait = 7 }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        public void PutString(string key, string value) => _values[key] = value;
        public string GetString(string key) => _values.TryGetValue(key, out var v) ? v as string : null;
    }

    public enum BuildVersionCodes { Lollipop = 21, M = 23, N = 24, O = 26, P = 28, Q = 29, R = 30, S = 31, Tiramisu = 33 }

    /// <summary>The stand-in device: Android 13.</summary>
    public static class Build
    {
        public static string Fingerprint => "cynelin/standin/device:13/TQ3A.230901.001/1:user/release-keys";

        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
        }

        public static class VERSION_CODES
        {
            public const int Lollipop = 21;
            public const int S = 31;
        }
    }

    public static class Process
    {
        public static int MyPid() => System.Environment.ProcessId;

        /// <summary>The app's process ends: the device reports it and takes no more commands.</summary>
        public static void KillProcess(int pid) => Host.Kill();
    }

    public static class Environment
    {
        public const string DirectoryDownloads = "Download";

        /// <summary>The device's shared storage lives in the data folder: &lt;data&gt;/&lt;type&gt;.</summary>
        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            // Creates the folder when it is missing, where Android's call only names the
            // directory, which may not exist yet.
            var dir = Path.Combine(Host.DataDir, type);
            Directory.CreateDirectory(dir);
            return new Java.IO.File(dir);
        }
    }

    public interface IBinder { }

    internal sealed class Binder : Java.Lang.Object, IBinder { }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private readonly string _text;
        private readonly System.Uri _uri;
        private Uri(string text)
        {
            _text = text;
            // Text that is not an absolute URI leaves _uri null, so Scheme, Host and Path are
            // null; Android's Uri.parse accepts any text and keeps the path of a relative one.
            System.Uri.TryCreate(text, UriKind.Absolute, out _uri);
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public string Scheme => _uri?.Scheme;
        public string Host => _uri?.Host;
        public string Path => _uri == null ? null : System.Uri.UnescapeDataString(_uri.AbsolutePath);
        public string LastPathSegment => Path?.Split('/').LastOrDefault(s => s.Length > 0);
        public override string ToString() => _text;
    }

    public class NetworkInfo : Java.Lang.Object
    {
        public bool IsConnected => true;
    }

    /// <summary>The device is always connected (its server is on this machine).</summary>
    public class ConnectivityManager : Java.Lang.Object
    {
        public NetworkInfo ActiveNetworkInfo { get; } = new NetworkInfo();
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            /// <summary>android_id: a random id made once per data folder and kept in it.</summary>
            public static string GetString(Content.ContentResolver resolver, string name)
            {
                if (name != AndroidId) return null;
                var file = System.IO.Path.Combine(Host.DataDir, "android_id");
                lock (typeof(Secure))
                {
                    if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N").Substring(0, 16));
                    return File.ReadAllText(file).Trim();
                }
            }
        }
    }

    public static class MediaStore
    {
        public static class MediaColumns
        {
            public const string DisplayName = "_display_name";
            public const string Size = "_size";
        }
    }
}

namespace Android.Database
{
    public interface ICursor : IDisposable
    {
        int Count { get; }
        int GetColumnIndex(string columnName);
        bool MoveToFirst();
        string GetString(int columnIndex);
        int GetInt(int columnIndex);
        void Close();
    }

    /// <summary>The one row a content query about a file answers: its name and size.</summary>
    internal sealed class FileCursor : Java.Lang.Object, ICursor
    {
        private readonly FileInfo _file;
        public FileCursor(FileInfo file) { _file = file; }
        public int Count => 1;
        public int GetColumnIndex(string columnName) => columnName == Provider.MediaStore.MediaColumns.DisplayName ? 0 : columnName == Provider.MediaStore.MediaColumns.Size ? 1 : -1;
        public bool MoveToFirst() => true;
        /// <summary>
        /// Any index but 0, -1 included, gives the size as text, and GetInt gives 0 for any index
        /// but 1, where a real cursor throws for a column it lacks.
        /// </summary>
        public string GetString(int columnIndex) => columnIndex == 0 ? _file.Name : _file.Length.ToString();
        public int GetInt(int columnIndex) => columnIndex == 1 ? (int)_file.Length : 0;
        public void Close() { }
    }
}

namespace Android.Locations
{
    /// <summary>Handed to the app's services; the app asks it nothing.</summary>
    public class LocationManager : Java.Lang.Object { }
}
