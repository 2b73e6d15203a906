// The phone (no Android counterpart): boots the app on the stand-in host and acts on it as a user would, one command
// at a time; after each it waits until the app is idle and returns what changed, as stable text lines.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using Firebase.Messaging;
using Activity = Android.App.Activity;

namespace AndroidHost
{
    /// <summary>
    /// The device: Boot starts the app; each method is one command and returns the lines it printed
    /// (see Run for the command language). One device per process: the app keeps static state.
    /// </summary>
    public sealed class Device
    {
        private static Device _booted;
        private Activity _lastTop;
        private List<IHostWindow> _lastWindows = new List<IHostWindow>();

        /// <summary>How long a command may keep the app busy before the device reports it and goes on.</summary>
        public static TimeSpan IdleTimeout { get; set; } = TimeSpan.FromSeconds(30);

        private Device() { }

        public string BootOutput { get; private set; }
        public bool Killed => Host.Killed;

        /// <summary>Starts the app: its data folder is dataDir (HOME, with Documents in it); the [Application] class is built
        /// and created, then the launcher activity started. SERVER_API_URL must already point at the server.</summary>
        public static Device Boot(Assembly app, string dataDir)
        {
            if (_booted != null) throw new InvalidOperationException("One device per process: the app's static state cannot be reset.");
            // The device's language is US English; numbers get two decimals as on Android (ICU here would give three).
            var english = (CultureInfo)new CultureInfo("en-US").Clone();
            english.NumberFormat.NumberDecimalDigits = 2;
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = english;
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = english;
            dataDir = Path.GetFullPath(dataDir);
            Directory.CreateDirectory(Path.Combine(dataDir, "Documents"));
            Environment.SetEnvironmentVariable("HOME", dataDir);

            Host.AppAssembly = app;
            Host.DataDir = dataDir;
            Res.Load(app);
            Host.PackageName = app.GetTypes().FirstOrDefault(t => t.Name == "Resource" && !t.IsNested)?.Namespace ?? Host.PackageName;
            Host.WatchHttp();
            AndroidHost.LinkedIn.Register();

            var device = _booted = new Device();
            device.BootOutput = device.Act(() =>
            {
                var appType = app.GetTypes().First(t => typeof(Application).IsAssignableFrom(t) && t.GetCustomAttribute<ApplicationAttribute>() != null);
                var application = (Application)Activator.CreateInstance(appType, IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
                Host.Application = application;
                application.Attach(new ContextImpl(new Configuration()));
                application.OnCreate();
                var launcher = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
                Activities.Launch(new Intent(application, launcher) { Action = Intent.ActionMain, Flags = ActivityFlags.NewTask }, null, -1);
            });
            return device;
        }

        /// <summary>
        /// One command line: show | type &lt;id&gt; &lt;text&gt; | click &lt;id&gt; [n] | check &lt;id&gt; | pick &lt;id&gt; &lt;position|text&gt; |
        /// menu &lt;id&gt; | dialog positive|negative|neutral | back | file &lt;path&gt; | google &lt;email&gt; &lt;name&gt; |
        /// linkedin &lt;email&gt; &lt;first&gt; &lt;last&gt; | push &lt;key&gt;=&lt;value&gt; ... | token &lt;value&gt; | notifications | tap &lt;n&gt; |
        /// wait &lt;ms&gt;. Returns the printed lines (empty when nothing changed).
        /// </summary>
        public string Run(string line)
        {
            var words = (line ?? "").Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return "";
            string Rest(int from) => string.Join(" ", words.Skip(from));
            string Arg(int i) => i < words.Length ? words[i] : throw new ArgumentException($"usage: {Usage(words[0])}");
            try
            {
                switch (words[0])
                {
                    case "show": return Show();
                    case "type": return Type(Arg(1), Rest(2));
                    case "click": return Click(Arg(1), words.Length > 2 ? int.Parse(words[2]) : 0);
                    case "check": return Check(Arg(1));
                    case "pick": Arg(2); return Pick(words[1], Rest(2));
                    case "menu": return Menu(Arg(1));
                    case "dialog": return Dialog(Arg(1));
                    case "back": return Back();
                    case "file": return File(Rest(1).Length > 0 ? Rest(1) : Arg(1));
                    case "google": Arg(2); return Google(words[1], Rest(2));
                    case "linkedin": Arg(3); return LinkedIn(words[1], words[2], Rest(3));
                    case "push": return Push(words.Skip(1).Select(w => w.Split('=', 2)).ToDictionary(p => p[0], p => p.Length > 1 ? p[1] : ""));
                    case "token": return Token(Arg(1));
                    case "notifications": return Notifications();
                    case "tap": return Tap(int.Parse(Arg(1)));
                    case "wait": return Wait(int.Parse(Arg(1)));
                    default: return $"unknown command: {words[0]}";
                }
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException)
            {
                return e.Message.StartsWith("usage:") ? e.Message : $"usage: {Usage(words[0])}";
            }
        }

        private static string Usage(string command) => command switch
        {
            "type" => "type <id> <text>", "click" => "click <id> [n]", "check" => "check <id>", "pick" => "pick <id> <position|text>",
            "menu" => "menu <id>", "dialog" => "dialog positive|negative|neutral", "file" => "file <path>",
            "google" => "google <email> <name>", "linkedin" => "linkedin <email> <first> <last>", "token" => "token <value>",
            "tap" => "tap <n>", "wait" => "wait <ms>", _ => command,
        };

        /// <summary>The top activity, its title and views, its menu, its open dialogs and popups.</summary>
        public string Show()
        {
            if (Host.Killed) return "process: killed";
            var lines = new List<string>();
            if (!Host.Invoke(() => lines = Screen.Show(), IdleTimeout)) return NotResponding;
            return string.Join("\n", lines);
        }

        /// <summary>Taps the field (it takes focus, so the field that had it loses it) and types the text into it.</summary>
        public string Type(string id, string text) => OnView(id, 0, v =>
        {
            if (!(v is EditText field)) return $"refused: {id} takes no text";
            if (!field.IsFocused) field.RequestFocus();
            field.Text = text;
            return null;
        });

        /// <summary>Taps the view (the n-th of that id, from 0). A field not yet focused only takes the focus, as on
        /// Android; a check box or switch toggles.</summary>
        public string Click(string id, int n = 0) => OnView(id, n, TapView);

        private static string TapView(View v)
        {
            if (!v.Enabled) return $"refused: {Screen.IdName(v)} is disabled";
            if (v.TakesFocus && !v.IsFocused)
            {
                v.RequestFocus();
                return null;
            }
            (v as CompoundButton)?.Toggle();
            v.Tap(v.Width / 2f);
            return null;
        }

        /// <summary>Taps a check box, switch or radio button.</summary>
        public string Check(string id) => OnView(id, 0, v =>
        {
            if (!(v is CompoundButton button)) return $"refused: {id} is not a check box, switch or radio button";
            button.Toggle();
            button.Tap(0);
            return null;
        });

        /// <summary>Picks an item by position (from 0) or by (part of) its text: a list row, a spinner entry, an
        /// auto-complete suggestion, a radio group's button, a pager's page, a rating, or (any other view group) a tap on
        /// its child.</summary>
        public string Pick(string id, string item) => OnView(id, 0, v =>
        {
            int Position(List<View> items)
            {
                if (int.TryParse(item, out var p)) return p;
                return items.FindIndex(i => Screen.Texts(i).Contains(item, StringComparison.OrdinalIgnoreCase));
            }
            switch (v)
            {
                case ListView list:
                    {
                        var rows = Screen.Rows(list);
                        var p = Position(rows);
                        if (p < 0 || p >= rows.Count) return $"refused: {id} has no item {item}";
                        list.ClickItem(p, rows[p]);
                        return null;
                    }
                case Spinner spinner:
                    {
                        var p = Position(Screen.Items(spinner.Adapter, spinner));
                        if (p < 0 || p >= (spinner.Adapter?.Count ?? 0)) return $"refused: {id} has no item {item}";
                        spinner.SetSelection(p);
                        return null;
                    }
                case AutoCompleteTextView field:
                    {
                        var items = Screen.Items(field.Adapter, null);
                        var p = Position(items);
                        if (p < 0 || p >= items.Count) return $"refused: {id} has no item {item}";
                        field.ClickItem(p, items[p]);
                        return null;
                    }
                case RadioGroup group:
                    {
                        var buttons = group.Children.OfType<RadioButton>().Cast<View>().ToList();
                        var p = Position(buttons);
                        if (p < 0 || p >= buttons.Count) return $"refused: {id} has no item {item}";
                        var button = (RadioButton)buttons[p];
                        if (!button.Shown || !button.Enabled) return $"refused: {id} item {item} cannot be tapped";
                        button.Toggle();
                        button.Tap(0);
                        return null;
                    }
                case ViewPager pager:
                    pager.SetCurrentItem(int.Parse(item), true);
                    return null;
                case RatingBar rating:
                    rating.SetRating(float.Parse(item, CultureInfo.InvariantCulture), true);
                    return null;
                case ViewGroup container:
                    {
                        var children = container.Children.Where(c => c.Shown).ToList();
                        var p = Position(children);
                        if (p < 0 || p >= children.Count) return $"refused: {id} has no item {item}";
                        return TapView(children[p]);
                    }
                default:
                    return $"refused: {id} has no items";
            }
        });

        /// <summary>Selects an item of the top activity's options menu; "home" is the toolbar's up button.</summary>
        public string Menu(string id) => Act(() =>
        {
            var top = Host.Top;
            if (top == null) { Host.Event("refused: no activity"); return; }
            if (id == "home")
            {
                top.OnOptionsItemSelected(new Android.Views.MenuItem(Android.Resource.Id.Home, ""));
                return;
            }
            var item = top.OptionsMenu?.Items.FirstOrDefault(i => Res.Name(i.ItemId) == id);
            if (item == null) Host.Event($"not found: menu {id}");
            else if (!item.IsVisible || !item.IsEnabled) Host.Event($"refused: menu {id} is {(item.IsVisible ? "disabled" : "hidden")}");
            else top.OnOptionsItemSelected(item);
        });

        /// <summary>Presses a button of the dialog on top (negative cancels a cancelable loading message; positive is a
        /// snackbar's action).</summary>
        public string Dialog(string button) => Act(() =>
        {
            int which = button switch { "positive" => -1, "negative" => -2, "neutral" => -3, _ => 0 };
            if (which == 0) { Host.Event("usage: dialog positive|negative|neutral"); return; }
            var window = Screen.Windows().LastOrDefault();
            if (window == null) Host.Event("refused: no dialog");
            else if (!window.Press(which)) Host.Event($"refused: no {button} button");
        });

        /// <summary>The back key: it hides the keyboard, else closes the window on top, else goes to the activity.</summary>
        public string Back() => Act(() =>
        {
            if (Host.KeyboardShown) { Host.KeyboardShown = false; return; }
            foreach (var window in Screen.Windows().AsEnumerable().Reverse())
                if (window.Back() || window.Modal) return;
            Host.Top?.OnBackPressed();
        });

        /// <summary>What the next photo, camera or file picker returns.</summary>
        public string File(string path)
        {
            var full = Path.GetFullPath(path);
            if (!System.IO.File.Exists(full)) return $"refused: no file {full}";
            Host.PickedFile = full;
            return "";
        }

        /// <summary>The Google account the next Google sign-in returns.</summary>
        public string Google(string email, string name)
        {
            Host.GoogleAccount = (email, name);
            return "";
        }

        /// <summary>The LinkedIn account the next LinkedIn sign-in returns.</summary>
        public string LinkedIn(string email, string first, string last)
        {
            Host.LinkedInAccount = (email, first, last);
            return "";
        }

        /// <summary>Delivers a Firebase data message to the app's messaging service.</summary>
        public string Push(IDictionary<string, string> data) => ToService(s => s.OnMessageReceived(new RemoteMessage(data, null)));

        /// <summary>Firebase gives the app a new token.</summary>
        public string Token(string value) => ToService(s => s.OnNewToken(value));

        /// <summary>The notifications in the status bar, numbered from 1.</summary>
        public string Notifications()
        {
            lock (ContextImpl.Notifications.Posted)
            {
                var posted = ContextImpl.Notifications.Posted;
                return posted.Count == 0 ? "notifications: none"
                    : string.Join("\n", posted.Select((p, i) => $"notification {i + 1}: {p.Notification.Title} | {p.Notification.Text}"));
            }
        }

        /// <summary>Taps the n-th notification (from 1): it starts its intent (and goes away when auto-cancel).</summary>
        public string Tap(int n) => Act(() =>
        {
            (int Id, Notification Notification) posted;
            lock (ContextImpl.Notifications.Posted)
            {
                if (n < 1 || n > ContextImpl.Notifications.Posted.Count) { Host.Event($"refused: no notification {n}"); return; }
                posted = ContextImpl.Notifications.Posted[n - 1];
                if (posted.Notification.AutoCancel) ContextImpl.Notifications.Posted.RemoveAt(n - 1);
            }
            var intent = posted.Notification.ContentIntent?.Intent;
            if (intent != null) Activities.Launch(intent, null, -1);
        });

        public string Wait(int ms) => Act(() => { }, ms);

        private string ToService(Action<FirebaseMessagingService> deliver)
        {
            var type = Host.AppAssembly.GetTypes().FirstOrDefault(t => typeof(FirebaseMessagingService).IsAssignableFrom(t) && t.GetCustomAttribute<ServiceAttribute>() != null);
            if (type == null) return "refused: the app has no messaging service";
            return Act(() => Host.Worker.Post(_ =>
            {
                var service = (FirebaseMessagingService)Activator.CreateInstance(type);
                service.Attach(new ContextImpl(new Configuration()));
                service.OnCreate();
                deliver(service);
                service.OnDestroy();
            }, null));
        }

        /// <summary>Finds the view (the n-th of that id) where the user can reach it and acts on it; the action returns a
        /// refusal or null.</summary>
        private string OnView(string id, int n, Func<View, string> act) => Act(() =>
        {
            var views = Screen.Find(id);
            if (views.Count <= n) { Host.Event($"not found: {id}"); return; }
            var v = views[n];
            var refusal = !v.Shown ? $"refused: {id} is hidden" : !v.Enabled ? $"refused: {id} is disabled" : act(v);
            if (refusal != null) Host.Event(refusal);
        });

        /// <summary>Runs the action on the UI thread, waits (plus extra ms) until the app is idle, and reports.</summary>
        private string Act(Action action, int extraMs = 0)
        {
            if (Host.Killed) return "process: killed";
            if (!Host.Invoke(action, IdleTimeout)) return NotResponding;
            if (extraMs > 0) Thread.Sleep(extraMs);
            var idle = WaitIdle();
            var lines = new List<string>();
            if (!Host.Invoke(() => lines = Changes(), IdleTimeout)) return NotResponding;
            if (!idle) lines.Add($"busy: still working after {IdleTimeout.TotalSeconds:0} s");
            return string.Join("\n", lines);
        }

        /// <summary>Android's "app isn't responding": the UI thread is blocked.</summary>
        private string NotResponding =>
            string.Join("\n", Host.TakeEvents().Append($"anr: the app is not responding (its UI thread has been blocked for {IdleTimeout.TotalSeconds:0} s)"));

        /// <summary>Idle: nothing queued or running on the UI thread, no async void, host work or HTTP request pending, for
        /// 150 ms on end; a loading message still open delays it up to 5 s more.</summary>
        private static bool WaitIdle()
        {
            var clock = Stopwatch.StartNew();
            TimeSpan? idleSince = null;
            while (clock.Elapsed < IdleTimeout)
            {
                if (Host.CoreIdle)
                {
                    idleSince ??= clock.Elapsed;
                    var quiet = clock.Elapsed - idleSince.Value;
                    if (quiet >= TimeSpan.FromMilliseconds(150) && (!Host.LoadingShown || quiet >= TimeSpan.FromSeconds(5))) return true;
                }
                else idleSince = null;
                Thread.Sleep(10);
            }
            return false;
        }

        /// <summary>What happened since the last report: events (toasts, notifications, things handed to other apps,
        /// downloads, errors), then windows closed and opened, then the activity on top when it changed.</summary>
        private List<string> Changes()
        {
            var lines = Host.TakeEvents();
            var windows = Screen.Windows();
            foreach (var w in _lastWindows.Except(windows)) lines.Add($"{w.Kind} closed: {w.Text}");
            foreach (var w in windows.Except(_lastWindows)) lines.Add($"{w.Kind}: {w.Text}");
            _lastWindows = windows;
            var top = Host.Top;
            if (top != _lastTop) lines.Add("activity: " + (top == null ? "none" : top.GetType().Name));
            _lastTop = top;
            return lines;
        }
    }
}
