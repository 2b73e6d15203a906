// Stand-in for the AndroidX libraries the app calls (AppCompat activity, action bar and toolbar, fragments and dialog
// fragments, ViewPager, SplashScreen, NotificationCompat, ContextCompat) and for Material's Snackbar.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using AndroidHost;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity
    {
        public ActionBar SupportActionBar { get; private set; }
        public void SetSupportActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar) => SupportActionBar = toolbar == null ? null : new ActionBar(toolbar);
    }

    /// <summary>The action bar drawn on the activity's toolbar.</summary>
    public class ActionBar : Java.Lang.Object
    {
        private readonly AndroidX.AppCompat.Widget.Toolbar _toolbar;
        internal ActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar) { _toolbar = toolbar; }

        public string Title { get => _toolbar.Title; set => _toolbar.Title = value; }
        /// <summary>
        /// These three have empty bodies in this stub, so no home or up button appears; in
        /// AppCompat they show the home button, turn it into an up arrow and set that arrow's icon.
        /// </summary>
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) { }
        public void SetDisplayShowHomeEnabled(bool showHome) { }
        public void SetHomeAsUpIndicator(int resId) { }
    }
}

namespace AndroidX.AppCompat.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context) { }
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { Title = Res.Text(context, Attr(attrs, "title")); }
        public string Title { get; set; }
    }
}

namespace AndroidX.Fragment.App
{
    public class FragmentActivity : Activity
    {
        private FragmentManager _fragments;
        public FragmentManager SupportFragmentManager => _fragments ??= new FragmentManager(this);
    }

    public class Fragment : Java.Lang.Object
    {
        public FragmentActivity Activity { get; internal set; }
        public Context Context => Activity;
        public string Tag { get; internal set; }
        public View View { get; internal set; }
        public string GetString(int resId) => Activity.GetString(resId);

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
    }

    /// <summary>A fragment shown in its own dialog window.</summary>
    public class DialogFragment : Fragment
    {
        public Dialog Dialog { get; private set; }
        public bool Cancelable { get; set; } = true;

        public int Show(FragmentTransaction transaction, string tag) => transaction.Add(this, tag).Commit();
        public void Show(FragmentManager manager, string tag) => manager.BeginTransaction().Add(this, tag).Commit();

        public void Dismiss()
        {
            Dialog?.Dismiss();
            Activity?.SupportFragmentManager.Added.Remove(this);
        }

        /// <summary>Android's order: the dialog, the view (OnCreateView, OnViewCreated), then the dialog is shown.</summary>
        internal void Open()
        {
            Dialog = new FragmentDialog(this);
            Dialog.SetCancelable(Cancelable);
            View = OnCreateView(Activity.LayoutInflater, null, null);
            if (View != null) Dialog.SetContentView(View);
            OnViewCreated(View, null);
            Dialog.DismissEvent += (s, e) => Activity?.SupportFragmentManager.Added.Remove(this);
            Dialog.Show();
        }

        private sealed class FragmentDialog : Dialog
        {
            private readonly DialogFragment _fragment;
            public FragmentDialog(DialogFragment fragment) : base(fragment.Activity) { _fragment = fragment; }
            internal override string Text => string.Join(" | ", new[] { _fragment.GetType().Name, base.Text }.Where(s => s.Length > 0));
        }
    }

    public class FragmentManager : Java.Lang.Object
    {
        private readonly FragmentActivity _activity;
        internal readonly List<Fragment> Added = new List<Fragment>();
        internal FragmentManager(FragmentActivity activity) { _activity = activity; }

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
        public Fragment FindFragmentByTag(string tag) => Added.LastOrDefault(f => f.Tag == tag);

        /// <summary>A committed transaction runs on the UI thread after the current message, as Android's does.</summary>
        internal void Execute(List<(bool Add, Fragment Fragment, string Tag)> ops)
        {
            foreach (var (add, fragment, tag) in ops)
            {
                if (!add)
                {
                    if (fragment is DialogFragment d) d.Dismiss(); else Added.Remove(fragment);
                    continue;
                }
                fragment.Activity = _activity;
                fragment.Tag = tag;
                Added.Add(fragment);
                if (fragment is DialogFragment dialog) dialog.Open();
            }
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        private readonly FragmentManager _manager;
        private readonly List<(bool, Fragment, string)> _ops = new List<(bool, Fragment, string)>();
        internal FragmentTransaction(FragmentManager manager) { _manager = manager; }

        public FragmentTransaction Add(Fragment fragment, string tag) { _ops.Add((true, fragment, tag)); return this; }
        public FragmentTransaction Remove(Fragment fragment) { _ops.Add((false, fragment, null)); return this; }

        /// <summary>Back undoes the transaction; a dialog fragment's dialog takes back first and dismisses itself.</summary>
        public FragmentTransaction AddToBackStack(string name) => this;

        public int Commit()
        {
            var ops = _ops.ToList();
            Host.Post(() => _manager.Execute(ops));
            // Always gives 0 in this stub; in AndroidX, Commit gives the back stack entry's id, or
            // a negative number when the transaction was not added to the back stack.
            return 0;
        }
    }
}

namespace AndroidX.ViewPager.Widget
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }
        public abstract bool IsViewFromObject(View view, Java.Lang.Object @object);
        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => throw new NotSupportedException("Required method InstantiateItem was not overridden");
        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) => throw new NotSupportedException("Required method DestroyItem was not overridden");
    }

    /// <summary>Pages side by side; all pages of the adapter are built when it is set.</summary>
    public class ViewPager : ViewGroup
    {
        private PagerAdapter _adapter;
        internal readonly List<Java.Lang.Object> Pages = new List<Java.Lang.Object>();

        public ViewPager(Context context) : base(context) { }
        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler<PageSelectedEventArgs> PageSelected;

        public PagerAdapter Adapter
        {
            get => _adapter;
            set
            {
                for (int i = 0; _adapter != null && i < Pages.Count; i++) _adapter.DestroyItem(this, i, Pages[i]);
                Pages.Clear();
                _adapter = value;
                // Builds every page as soon as the adapter is set; the real ViewPager instantiates
                // pages later, during layout, and only the current page and its neighbours within
                // the offscreen page limit.
                for (int i = 0; value != null && i < value.Count; i++) Pages.Add(value.InstantiateItem(this, i));
                CurrentItem = 0;
            }
        }

        public int CurrentItem { get; private set; }

        /// <summary>The page on screen.</summary>
        internal View CurrentPage => CurrentItem < Pages.Count ? Children.FirstOrDefault(v => _adapter.IsViewFromObject(v, Pages[CurrentItem])) : null;

        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (_adapter == null || _adapter.Count == 0) return;
            item = Math.Clamp(item, 0, _adapter.Count - 1);
            if (item == CurrentItem) return;
            CurrentItem = item;
            PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
        }

        public class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position) { Position = position; }
            public int Position { get; }
        }
    }
}

namespace AndroidX.Core.SplashScreen
{
    /// <summary>The system splash of Android 12+; this host reports an older Android to the .NET version check, so the
    /// app does not install it.</summary>
    public sealed class SplashScreen : Java.Lang.Object
    {
        private IKeepOnScreenCondition _condition;
        public static SplashScreen InstallSplashScreen(Activity activity) => new SplashScreen();
        /// <summary>
        /// The condition is stored but never asked in this stub; in AndroidX the splash screen
        /// stays on screen for as long as it returns true.
        /// </summary>
        public void SetKeepOnScreenCondition(IKeepOnScreenCondition condition) => _condition = condition;

        public interface IKeepOnScreenCondition
        {
            bool ShouldKeepOnScreen();
        }
    }
}

namespace AndroidX.Core.App
{
    public static class NotificationCompat
    {
        public class Builder : Java.Lang.Object
        {
            private readonly Notification _notification = new Notification();
            public Builder(Context context, string channelId) { _notification.ChannelId = channelId; }

            public Builder SetContentTitle(string title) { _notification.Title = title; return this; }
            public Builder SetContentText(string text) { _notification.Text = text; return this; }
            public Builder SetSmallIcon(int icon) { _notification.SmallIcon = icon; return this; }
            public Builder SetAutoCancel(bool autoCancel) { _notification.AutoCancel = autoCancel; return this; }
            public Builder SetContentIntent(PendingIntent intent) { _notification.ContentIntent = intent; return this; }
            /// <summary>
            /// Gives back the one instance that the setters write into, so a setter called after
            /// Build also changes a notification already built; AndroidX builds a new Notification
            /// on each call.
            /// </summary>
            public Notification Build() => _notification;
        }
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static int GetColor(Context context, int id) => context.Resources.GetColor(id);
    }
}

namespace Google.Android.Material.Snackbar
{
    /// <summary>A message at the bottom of the screen with an optional action; it goes away after its duration.</summary>
    public class Snackbar : Java.Lang.Object, IHostWindow
    {
        public const int LengthIndefinite = -2;
        public const int LengthShort = -1;
        public const int LengthLong = 0;

        private readonly string _text;
        private readonly int _duration;
        private string _actionText;
        private Action<View> _action;
        private Timer _timer;

        private Snackbar(View view, string text, int duration) { View = view; _text = text; _duration = duration; }

        public View View { get; }

        public static Snackbar Make(View view, string text, int duration) =>
            new Snackbar(view ?? throw new ArgumentException("No suitable parent found from the given view. Please provide a valid view."), text, duration);

        public Snackbar SetAction(string text, Action<View> clickHandler)
        {
            _actionText = text;
            _action = clickHandler;
            return this;
        }

        public void Show()
        {
            Host.Open(this);
            if (_duration != LengthIndefinite)
                _timer = new Timer(_ => Host.Post(Dismiss), null, _duration == LengthShort ? 1500 : _duration == LengthLong ? 2750 : _duration, Timeout.Infinite);
        }

        public void Dismiss()
        {
            _timer?.Dispose();
            Host.Close(this);
        }

        string IHostWindow.Kind => "snackbar";
        Context IHostWindow.Owner => View.Context;
        string IHostWindow.Text => _text + (_actionText != null ? $" [action: {_actionText}]" : "");
        View IHostWindow.Content => null;
        bool IHostWindow.Modal => false;
        bool IHostWindow.Back() => false;

        bool IHostWindow.Press(int which)
        {
            if (which != -1 || _action == null) return false;
            // Dismisses before running the action, while Material runs the click listener first
            // and dismisses afterwards.
            Dismiss();
            _action(View);
            return true;
        }
    }
}
