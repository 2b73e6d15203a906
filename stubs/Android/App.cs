// Stand-in for Android.App: the application, activities and services with their lifecycle (driven by the device
// engine in Host/Activities.cs), the manifest attributes, dialogs, notifications, pending intents, the activity
// manager's foreground state and the download manager (a real HTTP GET into the device's download folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidHost;

namespace Android.App
{
    public enum Result { Canceled = 0, FirstUser = 1, Ok = -1 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public bool Exported { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public Type ParentActivity { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
        public string Label { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
    }

    public class Application : ContextWrapper
    {
        internal readonly List<IActivityLifecycleCallbacks> LifecycleCallbacks = new List<IActivityLifecycleCallbacks>();

        public Application() { }
        public Application(IntPtr javaReference, JniHandleOwnership transfer) { }

        /// <summary>The running application.</summary>
        public static Context Context => Host.Application;

        public override Context ApplicationContext => this;
        public virtual void OnCreate() { }
        public virtual void OnTerminate() { }
        public virtual void OnConfigurationChanged(Configuration newConfig) { }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => LifecycleCallbacks.Add(callback);
        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => LifecycleCallbacks.Remove(callback);

        public interface IActivityLifecycleCallbacks
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityStarted(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityStopped(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityDestroyed(Activity activity);
        }
    }

    public class Service : ContextWrapper
    {
        public virtual void OnCreate() { }
        public virtual void OnDestroy() { }
    }

    public class Activity : ContextWrapper
    {
        internal Activity Caller;
        internal int RequestCode = -1;
        internal Result ResultCode = Result.Canceled;
        internal Intent ResultData;
        internal readonly List<(int Code, Result Result, Intent Data)> PendingResults = new List<(int, Result, Intent)>();
        internal Views.Menu OptionsMenu;
        internal bool Started, Resumed, Destroyed;
        private Window _window;
        private string _title;

        public Activity() { }
        public Activity(IntPtr javaReference, JniHandleOwnership transfer) { }

        public Intent Intent { get; set; }
        public Application Application => Host.Application;
        public Window Window => _window ??= new Window(this);
        public bool IsFinishing { get; internal set; }
        public LayoutInflater LayoutInflater => new LayoutInflater(this);
        public MenuInflater MenuInflater => new MenuInflater(this);
        public View CurrentFocus { get { lock (Host.Focus) return Host.Focus.TryGetValue(Window.DecorView, out var v) ? v : null; } }

        /// <summary>The [Activity(Label)] of the class; a "@string/..." label is looked up.</summary>
        public string Title
        {
            get => _title ??= Res.Text(this, (Attribute.GetCustomAttribute(GetType(), typeof(ActivityAttribute)) as ActivityAttribute)?.Label) ?? "";
            set => _title = value;
        }

        private void Notify(Action<Application.IActivityLifecycleCallbacks> call)
        {
            foreach (var c in Host.Application?.LifecycleCallbacks.ToList() ?? new List<Application.IActivityLifecycleCallbacks>()) call(c);
        }

        protected virtual void OnCreate(Bundle savedInstanceState) => Notify(c => c.OnActivityCreated(this, savedInstanceState));
        protected virtual void OnStart() => Notify(c => c.OnActivityStarted(this));
        protected virtual void OnPostCreate(Bundle savedInstanceState) { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() => Notify(c => c.OnActivityResumed(this));
        protected virtual void OnPostResume() { }
        protected virtual void OnPause() => Notify(c => c.OnActivityPaused(this));
        protected virtual void OnStop() => Notify(c => c.OnActivityStopped(this));
        protected virtual void OnDestroy() => Notify(c => c.OnActivityDestroyed(this));
        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }
        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnBackPressed() => Finish();
        /// <summary>
        /// Does nothing in this stub; on Android this sets a configuration, such as locale or font
        /// scale, that the activity's resources then use, and it throws if the resources were
        /// already read or if it is called a second time.
        /// </summary>
        public virtual void ApplyOverrideConfiguration(Configuration overrideConfiguration) { }

        // The engine's entries into the lifecycle.
        internal void DoCreate() => OnCreate(null);
        internal void DoStart() { Started = true; OnStart(); }
        internal void DoPostCreate() => OnPostCreate(null);
        internal void DoRestart() => OnRestart();
        internal void DoResume() { Resumed = true; OnResume(); }
        internal void DoPostResume() => OnPostResume();
        internal void DoPause() { Resumed = false; OnPause(); }
        internal void DoStop() { Started = false; OnStop(); }
        internal void DoDestroy()
        {
            Destroyed = true;
            IsFinishing = true;
            Host.CloseWindowsOf(this);
            if (_window != null) lock (Host.Focus) Host.Focus.Remove(_window.DecorView);
            OnDestroy();
        }
        internal void DoActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        public virtual void Finish()
        {
            if (IsFinishing) return;
            IsFinishing = true;
            Host.Post(() => Activities.Finish(this));
        }

        /// <summary>Finishes this activity and every one below it.</summary>
        public void FinishAffinity()
        {
            IsFinishing = true;
            Host.Post(() => Activities.FinishAffinity(this));
        }

        public void Recreate() => Host.Post(() => Activities.Recreate(this));

        public void SetContentView(int layoutResID) => SetContentView(Res.Inflate(this, layoutResID));

        public void SetContentView(View view)
        {
            Window.Content.RemoveAllViews();
            Window.Content.AddView(view);
        }

        public View FindViewById(int id) => Window.DecorView.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public override void StartActivity(Intent intent) => StartActivityForResult(intent, -1);
        public void StartActivityForResult(Intent intent, int requestCode) => Host.Post(() => Activities.Launch(intent, this, requestCode));

        public void SetResult(Result resultCode) => SetResult(resultCode, null);

        public void SetResult(Result resultCode, Intent data)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        /// <summary>Runs at once on the UI thread, else is queued to it (as Android does).</summary>
        public void RunOnUiThread(Action action) => Host.RunOnUi(action);
        public bool RequestWindowFeature(WindowFeatures featureId) => Window.RequestFeature(featureId);
        public void InvalidateOptionsMenu() => Host.Post(() => Activities.CreateMenu(this));
    }

    public class Dialog : Java.Lang.Object, IDialogInterface, IHostWindow
    {
        internal bool Cancelable = true;

        public Dialog(Context context)
        {
            Context = context;
            Window = new Window(context);
        }

        public Context Context { get; }
        public Window Window { get; }
        public bool IsShowing { get; private set; }
        public event EventHandler ShowEvent;
        public event EventHandler DismissEvent;
        public event EventHandler CancelEvent;

        public void SetCancelable(bool flag) => Cancelable = flag;

        public void SetContentView(View view)
        {
            Window.Content.RemoveAllViews();
            Window.Content.AddView(view);
        }

        public void Show()
        {
            if (IsShowing) return;
            IsShowing = true;
            Host.Open(this);
            ShowEvent?.Invoke(this, EventArgs.Empty);
        }

        public void Dismiss()
        {
            if (!IsShowing) return;
            IsShowing = false;
            Host.Close(this);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        public void Cancel()
        {
            if (!IsShowing) return;
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }

        internal virtual string Kind => "dialog";
        internal virtual string Text => Screen.Texts(Window.Content);
        internal virtual bool Press(int which) => false;
        string IHostWindow.Kind => Kind;
        string IHostWindow.Text => Text;
        Context IHostWindow.Owner => Context;
        View IHostWindow.Content => Window.Content;
        bool IHostWindow.Modal => true;
        bool IHostWindow.Press(int which) => Press(which);

        bool IHostWindow.Back()
        {
            if (!Cancelable) return false;
            Cancel();
            return true;
        }
    }

    public class AlertDialog : Dialog
    {
        internal string TitleText, Message;
        internal readonly SortedDictionary<int, (string Text, EventHandler<DialogClickEventArgs> Handler)> Buttons =
            new SortedDictionary<int, (string, EventHandler<DialogClickEventArgs>)>(Comparer<int>.Create((a, b) => b.CompareTo(a)));
        private readonly Dictionary<int, Button> _buttonViews = new Dictionary<int, Button>();

        protected AlertDialog(Context context) : base(context) { }

        /// <summary>
        /// A button exists here as soon as the builder sets it; on Android, GetButton gives null
        /// until the dialog has been shown.
        /// </summary>
        public Button GetButton(int whichButton) => _buttonViews.TryGetValue(whichButton, out var b) ? b : null;

        internal override string Text
        {
            get
            {
                var text = string.Join(" | ", new[] { TitleText, Message, base.Text }.Where(s => !string.IsNullOrEmpty(s)));
                var names = new Dictionary<int, string> { [-1] = "positive", [-2] = "negative", [-3] = "neutral" };
                return text + string.Concat(Buttons.Select(b => $" [{names[b.Key]}: {b.Value.Text}]"));
            }
        }

        /// <summary>The button's listener runs, then the dialog closes.</summary>
        internal override bool Press(int which)
        {
            // This stub does not check whether the button view from GetButton is disabled, while
            // on Android a disabled button takes no click.
            if (!Buttons.TryGetValue(which, out var button)) return false;
            button.Handler?.Invoke(this, new DialogClickEventArgs(which));
            Dismiss();
            return true;
        }

        public class Builder : Java.Lang.Object
        {
            private readonly AlertDialog _dialog;
            public Builder(Context context) { _dialog = new AlertDialog(context); }

            public Builder SetTitle(string title) { _dialog.TitleText = title; return this; }
            public Builder SetMessage(string message) { _dialog.Message = message; return this; }
            public Builder SetCancelable(bool cancelable) { _dialog.Cancelable = cancelable; return this; }
            public Builder SetView(View view) { _dialog.SetContentView(view); return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(-1, text, handler);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(-2, text, handler);
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(-3, text, handler);

            private Builder SetButton(int which, string text, EventHandler<DialogClickEventArgs> handler)
            {
                _dialog.Buttons[which] = (text, handler);
                _dialog._buttonViews[which] = new Button(_dialog.Context) { Text = text };
                return this;
            }

            public AlertDialog Create() => _dialog;

            public AlertDialog Show()
            {
                _dialog.Show();
                return _dialog;
            }
        }
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }

        public void SetMessage(string message) => Message = message;

        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate)
        {
            // The indeterminate argument is ignored and no progress bar exists here; only the
            // title and message are kept. Cancelable is false, as Android's Show overload without
            // that argument also sets.
            var dialog = new ProgressDialog(context) { TitleText = title, Message = message, Cancelable = false };
            dialog.Show();
            return dialog;
        }

        internal override string Kind => "loading";
        internal override string Text => Message;

        /// <summary>A cancelable loading message is cancelled by its negative (back) button.</summary>
        internal override bool Press(int which)
        {
            if (which != -2 || !Cancelable) return false;
            Cancel();
            return true;
        }
    }

    public enum NotificationImportance { None = 0, Min = 1, Low = 2, Default = 3, High = 4, Max = 5 }

    [Flags]
    public enum PendingIntentFlags { Immutable = 0x4000000, UpdateCurrent = 0x8000000, CancelCurrent = 0x10000000, NoCreate = 0x20000000, OneShot = 0x40000000 }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; Importance = importance; }
        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
    }

    public class Notification : Java.Lang.Object
    {
        internal string ChannelId, Title, Text;
        internal int SmallIcon;
        internal bool AutoCancel;
        public PendingIntent ContentIntent { get; internal set; }
    }

    public class PendingIntent : Java.Lang.Object
    {
        internal Intent Intent;
        private PendingIntent(Intent intent) { Intent = intent; }
        /// <summary>
        /// The request code and flags are ignored in this stub, so each call wraps its own intent.
        /// On Android, equal intents with the same request code share one PendingIntent that these
        /// flags govern: NoCreate can give null and UpdateCurrent replaces the extras. Apps
        /// targeting Android 12 or later must also pass Immutable or Mutable there.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent);
    }

    /// <summary>Keeps the posted notifications; the device lists them and taps them.</summary>
    public class NotificationManager : Java.Lang.Object
    {
        private readonly HashSet<string> _channels = new HashSet<string>();
        internal readonly List<(int Id, Notification Notification)> Posted = new List<(int, Notification)>();

        public void CreateNotificationChannel(NotificationChannel channel) { lock (Posted) _channels.Add(channel.Id); }

        /// <summary>Posts (or replaces) a notification; one on a channel never created is dropped, as Android 8+ does.</summary>
        public void Notify(int id, Notification notification)
        {
            lock (Posted)
            {
                if (!_channels.Contains(notification.ChannelId))
                {
                    Console.Error.WriteLine($"notification {id} dropped: no channel {notification.ChannelId}");
                    return;
                }
                Posted.RemoveAll(p => p.Id == id);
                Posted.Add((id, notification));
            }
            Host.Event($"notification: {notification.Title} | {notification.Text}");
        }

    }

    public enum Importance { Foreground = 100, Visible = 200, Service = 300, Cached = 400, Gone = 1000 }

    public class ActivityManager : Java.Lang.Object
    {
        /// <summary>The app is in the foreground while one of its activities is resumed.</summary>
        public static void GetMyMemoryState(RunningAppProcessInfo outState) =>
            outState.Importance = Activities.AnyResumed ? Importance.Foreground : Importance.Cached;

        public class RunningAppProcessInfo : Java.Lang.Object
        {
            public Importance Importance { get; set; }
        }
    }

    public enum DownloadVisibility { Visible = 0, VisibleNotifyCompleted = 1, Hidden = 2, VisibleNotifyOnlyCompletion = 3 }

    /// <summary>Downloads with a real HTTP GET into the device's shared storage (&lt;data&gt;/&lt;dirType&gt;/&lt;subPath&gt;).</summary>
    public class DownloadManager : Java.Lang.Object
    {
        private static long _lastId;

        public long Enqueue(Request request)
        {
            var id = Interlocked.Increment(ref _lastId);
            var dir = Android.OS.Environment.GetExternalStoragePublicDirectory(request.DirType ?? Android.OS.Environment.DirectoryDownloads).AbsolutePath;
            // The request's title, mime type and notification visibility are stored but never read
            // in this stub, so no download notification appears; on Android the system shows
            // progress and completion as the visibility asks.
            Host.BeginWork();
            Task.Run(async () =>
            {
                try
                {
                    using var client = new HttpClient();
                    using var message = new HttpRequestMessage(HttpMethod.Get, request.Uri.ToString());
                    using var response = await client.SendAsync(message);
                    if (!response.IsSuccessStatusCode)
                    {
                        Host.Event($"download failed: {request.Uri} ({(int)response.StatusCode})");
                        return;
                    }
                    var bytes = await response.Content.ReadAsByteArrayAsync();
                    var path = Unique(Path.Combine(dir, request.SubPath ?? request.Uri.LastPathSegment ?? "download"));
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    await File.WriteAllBytesAsync(path, bytes);
                    Host.Event($"download: {path}");
                }
                catch (Exception e) { Host.Event($"download failed: {request.Uri} ({e.Message})"); }
                finally { Host.EndWork(); }
            });
            return id;
        }

        /// <summary>Like Android, a name already taken gets "-1", "-2", ... before its extension.</summary>
        private static string Unique(string path)
        {
            var candidate = path;
            for (int i = 1; File.Exists(candidate); i++)
                candidate = Path.Combine(Path.GetDirectoryName(path), $"{Path.GetFileNameWithoutExtension(path)}-{i}{Path.GetExtension(path)}");
            return candidate;
        }

        public class Request : Java.Lang.Object
        {
            internal readonly Android.Net.Uri Uri;
            internal string Title, MimeType, DirType, SubPath;
            internal DownloadVisibility Visibility;

            public Request(Android.Net.Uri uri) { Uri = uri; }

            public Request SetTitle(string title) { Title = title; return this; }
            public Request SetMimeType(string mimeType) { MimeType = mimeType; return this; }
            public Request SetNotificationVisibility(DownloadVisibility visibility) { Visibility = visibility; return this; }

            public Request SetDestinationInExternalPublicDir(string dirType, string subPath)
            {
                DirType = dirType; SubPath = subPath;
                return this;
            }
        }
    }
}
