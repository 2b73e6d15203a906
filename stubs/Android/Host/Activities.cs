// The device engine's activity manager (what Android's ActivityManager and the system services do): the activity stack
// and its lifecycle, results, intents handed to other apps, the base contexts and the system services.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Views;

namespace AndroidHost
{
    internal static class Activities
    {
        public static bool AnyResumed { get { lock (Host.Stack) return Host.Stack.Any(a => a.Resumed); } }

        private static void Safe(Action action)
        {
            try { action(); }
            catch (Exception e) { Host.Crash(e); }
        }

        private static void Remove(Activity a) { lock (Host.Stack) Host.Stack.Remove(a); }
        private static bool Contains(Activity a) { lock (Host.Stack) return Host.Stack.Contains(a); }

        private static bool NoHistory(Activity a) =>
            (Attribute.GetCustomAttribute(a.GetType(), typeof(ActivityAttribute)) as ActivityAttribute)?.NoHistory == true
            || (a.Intent?.Flags & ActivityFlags.NoHistory) != 0;

        /// <summary>Starts the activity an intent names (it comes up, then the one below pauses and stops), or hands the
        /// intent to another app. ClearTop first finishes the last activity of that class and all above it; NewTask with
        /// ClearTask finishes every activity of the task.</summary>
        public static void Launch(Intent intent, Activity caller, int requestCode)
        {
            if (Host.Killed) return;
            if (intent.Target == null)
            {
                External(intent, caller, requestCode);
                return;
            }

            var below = Host.Top;
            var cleared = new List<Activity>();
            if ((intent.Flags & ActivityFlags.ClearTop) != 0)
                lock (Host.Stack)
                {
                    int i = Host.Stack.FindLastIndex(a => a.GetType() == intent.Target);
                    if (i >= 0) cleared = Host.Stack.Skip(i).ToList();
                }
            if ((intent.Flags & (ActivityFlags.NewTask | ActivityFlags.ClearTask)) == (ActivityFlags.NewTask | ActivityFlags.ClearTask))
                lock (Host.Stack) cleared = Host.Stack.ToList();
            Activity activity;
            try { activity = (Activity)Activator.CreateInstance(intent.Target); }
            catch (Exception e)
            {
                Host.Crash(e);
                return;
            }
            activity.Intent = intent;
            activity.Caller = caller;
            activity.RequestCode = requestCode;
            lock (Host.Stack) Host.Stack.Add(activity);
            Create(activity);
            if (below != null && !cleared.Contains(below))
            {
                Leave(below);
                if (NoHistory(below)) Destroy(below);
            }
            foreach (var a in cleared) Destroy(a);
        }

        /// <summary>AttachBaseContext, OnCreate, OnStart, OnPostCreate, OnResume, OnPostResume, then its options menu.</summary>
        private static void Create(Activity a)
        {
            Safe(() => a.Attach(new ContextImpl(new Configuration())));
            Safe(a.DoCreate);
            if (a.IsFinishing) return;
            Safe(a.DoStart);
            Safe(a.DoPostCreate);
            Safe(a.DoResume);
            Safe(a.DoPostResume);
            CreateMenu(a);
        }

        /// <summary>Pause and stop, as far as the activity got.</summary>
        private static void Leave(Activity a)
        {
            if (a.Resumed) Safe(a.DoPause);
            if (a.Started) Safe(a.DoStop);
        }

        /// <summary>Ends an activity at once: pause, stop, destroy, and out of the stack.</summary>
        private static void Destroy(Activity a)
        {
            if (a.Destroyed) return;
            Leave(a);
            Safe(a.DoDestroy);
            Remove(a);
        }

        /// <summary>The activity is on top again: its results, then OnRestart/OnStart (when it was stopped), OnResume,
        /// OnPostResume.</summary>
        private static void Return(Activity a)
        {
            foreach (var r in a.PendingResults.ToList())
            {
                a.PendingResults.Remove(r);
                Safe(() => a.DoActivityResult(r.Code, r.Result, r.Data));
            }
            if (!a.Started)
            {
                Safe(a.DoRestart);
                Safe(a.DoStart);
            }
            Safe(a.DoResume);
            Safe(a.DoPostResume);
        }

        /// <summary>An intent no activity of the app answers: recorded as handed to another app. One that answers
        /// (a sign-in screen) comes over the caller (which pauses) and gives its result back.</summary>
        private static void External(Intent intent, Activity caller, int requestCode)
        {
            var action = intent.Action ?? "";
            if (action.StartsWith("android.intent.action.")) action = action.Substring(22).ToLowerInvariant();
            Host.Event($"external: {action} {intent.Data}".TrimEnd());
            if (caller == null || requestCode < 0) return;
            var (result, data) = intent.Answer?.Invoke() ?? (Result.Canceled, null);
            if (caller.Resumed) Safe(caller.DoPause);
            caller.PendingResults.Add((requestCode, result, data));
            if (caller == Host.Top) Return(caller);
        }

        /// <summary>The activity is paused, stopped and destroyed; the one below gets its result and comes back.</summary>
        public static void Finish(Activity a)
        {
            if (!Contains(a) || a.Destroyed) return;
            bool wasTop = a == Host.Top;
            Destroy(a);
            if (a.Caller != null && a.RequestCode >= 0 && Contains(a.Caller))
                a.Caller.PendingResults.Add((a.RequestCode, a.ResultCode, a.ResultData));
            var next = Host.Top;
            if (wasTop && next != null && !next.Resumed) Return(next);
        }

        public static void FinishAffinity(Activity a)
        {
            List<Activity> below;
            lock (Host.Stack)
            {
                int i = Host.Stack.IndexOf(a);
                below = i < 0 ? new List<Activity> { a } : Host.Stack.Take(i + 1).Reverse().ToList();
            }
            foreach (var b in below) Destroy(b);
            var top = Host.Top;
            if (top != null && !top.Resumed) Return(top);
        }

        /// <summary>Destroys the activity and builds a new one of its class with the same intent, in its place.</summary>
        public static void Recreate(Activity a)
        {
            int index;
            lock (Host.Stack) index = Host.Stack.IndexOf(a);
            if (index < 0) return;
            bool wasResumed = a.Resumed;
            Leave(a);
            Safe(a.DoDestroy);
            Activity fresh;
            try { fresh = (Activity)Activator.CreateInstance(a.GetType()); }
            catch (Exception e) { Host.Crash(e); Remove(a); return; }
            fresh.Intent = a.Intent;
            fresh.Caller = a.Caller;
            fresh.RequestCode = a.RequestCode;
            lock (Host.Stack) Host.Stack[index] = fresh;
            if (wasResumed) Create(fresh);
        }

        public static void CreateMenu(Activity a)
        {
            if (a.Destroyed) return;
            var menu = new Menu();
            Safe(() => a.OptionsMenu = a.OnCreateOptionsMenu(menu) ? menu : null);
        }
    }

    /// <summary>The base context Android gives an application, activity or service: resources seen through a
    /// configuration, the system services, preferences.</summary>
    internal sealed class ContextImpl : Context
    {
        private static readonly Dictionary<string, Java.Lang.Object> _services = new Dictionary<string, Java.Lang.Object>
        {
            [ConnectivityService] = new Android.Net.ConnectivityManager(),
            [LocationService] = new Android.Locations.LocationManager(),
            [NotificationService] = new NotificationManager(),
            [DownloadService] = new DownloadManager(),
            [InputMethodService] = new Android.Views.InputMethods.InputMethodManager(),
            [ActivityService] = new ActivityManager(),
        };

        private readonly Resources _resources;
        public ContextImpl(Configuration configuration) { _resources = new Resources(configuration); }

        public static NotificationManager Notifications => (NotificationManager)_services[NotificationService];

        public override Resources Resources => _resources;
        public override Context ApplicationContext => Host.Application;
        public override ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Get(name);
        public override Context CreateConfigurationContext(Configuration overrideConfiguration) => new ContextImpl(new Configuration(overrideConfiguration));

        public override Java.Lang.Object GetSystemService(string name) =>
            name == LayoutInflaterService ? new LayoutInflater(this) : _services.TryGetValue(name, out var s) ? s : null;
    }

    /// <summary>The MIME type of a file from its extension, as Android's MimeTypeMap knows the common ones.</summary>
    internal static class Mime
    {
        private static readonly Dictionary<string, string> _types = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            [".txt"] = "text/plain", [".pdf"] = "application/pdf", [".rtf"] = "application/rtf", [".doc"] = "application/msword",
            [".docx"] = "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
            [".odt"] = "application/vnd.oasis.opendocument.text", [".ppt"] = "application/vnd.ms-powerpoint",
            [".pptx"] = "application/vnd.openxmlformats-officedocument.presentationml.presentation",
            [".jpg"] = "image/jpeg", [".jpeg"] = "image/jpeg", [".png"] = "image/png", [".gif"] = "image/gif", [".bmp"] = "image/bmp",
            [".webp"] = "image/webp", [".html"] = "text/html", [".htm"] = "text/html",
        };

        public static string Of(string path) => _types.TryGetValue(Path.GetExtension(path ?? ""), out var t) ? t : "application/octet-stream";
    }
}
