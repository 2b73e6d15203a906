// Stand-in for Android.Views (+ .InputMethods) and Android.Webkit: views that keep their state and raise their events
// when the device acts on them, view groups, layout inflation, menus, windows, the soft keyboard and the web view.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using AndroidHost;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    public enum FocusSearchDirection { Backward = 1, Forward = 2, Left = 17, Up = 33, Right = 66, Down = 130 }
    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3 }
    public enum WindowFeatures { NoTitle = 1 }

    [Flags]
    public enum SoftInput { StateUnspecified = 0, StateHidden = 2, AdjustResize = 16, AdjustPan = 32 }

    [Flags]
    public enum GravityFlags { NoGravity = 0, CenterHorizontal = 1, Left = 3, Right = 5, CenterVertical = 16, Center = 17, Top = 48, Bottom = 80 }

    public interface IViewParent { }

    public class MotionEvent : Java.Lang.Object
    {
        internal MotionEvent(MotionEventActions action, float x) { Action = action; X = x; }
        public MotionEventActions Action { get; }
        private float X { get; }
        public float GetX() => X;
    }

    public class KeyEvent : Java.Lang.Object { }

    public class View : Java.Lang.Object
    {
        public const int NoId = -1;
        private static int _generatedId;
        private ViewStates _visibility;

        public View(Context context) { Context = context; }

        public View(Context context, IAttributeSet attrs) : this(context)
        {
            var id = Attr(attrs, "id");
            if (id != null) Id = Res.Find(id);
            _visibility = Attr(attrs, "visibility") switch { "invisible" => ViewStates.Invisible, "gone" => ViewStates.Gone, _ => ViewStates.Visible };
            Enabled = Attr(attrs, "enabled") != "false";
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context, attrs) { }
        public View(IntPtr javaReference, JniHandleOwnership transfer) { }

        internal static string Attr(IAttributeSet attrs, string name) => attrs?.GetAttributeValue(Res.AndroidNs, name);

        public Context Context { get; }
        public int Id { get; set; } = NoId;
        public virtual bool Enabled { get; set; } = true;
        public float Alpha { get; set; } = 1;
        public Java.Lang.Object Tag { get; set; }
        public IViewParent Parent { get; internal set; }
        /// <summary>
        /// Width, Height and PaddingRight are always 0 here, since nothing is measured. On Android
        /// they give the laid-out size and padding.
        /// </summary>
        public int Width => 0;
        public int Height => 0;
        public int PaddingRight => 0;
        public Content.Res.Resources Resources => Context?.Resources;
        /// <summary>
        /// Each view gets its own new Binder here, so two views of one window never share a token.
        /// On Android, views attached to the same window share its token, and a detached view gives
        /// null.
        /// </summary>
        public IBinder WindowToken { get; } = new Binder();

        public ViewStates Visibility
        {
            get => _visibility;
            set
            {
                _visibility = value;
                // Only descendants are checked, so a focused view that is itself hidden keeps its
                // focus here. Android also clears the focus of the view being made invisible or
                // gone.
                if (value != ViewStates.Visible) foreach (var v in Descendants()) if (v.IsFocused) v.ClearFocus();
            }
        }

        /// <summary>The view's position on screen; this host lays nothing out, so every view is at the origin.</summary>
        public void GetLocationOnScreen(int[] location)
        {
            location[0] = 0;
            location[1] = 0;
        }

        public View RootView
        {
            get
            {
                var v = this;
                while (v.Parent is View p) v = p;
                return v;
            }
        }

        /// <summary>Shown on screen: it and all its parents are visible.</summary>
        internal bool Shown => Visibility == ViewStates.Visible && (!(Parent is View p) || p.Shown);

        public event EventHandler Click;
        public event EventHandler<FocusChangeEventArgs> FocusChange;
        public event EventHandler<TouchEventArgs> Touch;

        public bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        /// <summary>A tap at x: the touch listener first, then (if it did not handle it) the click.</summary>
        internal void Tap(float x)
        {
            foreach (var action in new[] { MotionEventActions.Down, MotionEventActions.Up })
            {
                var args = new TouchEventArgs(new MotionEvent(action, x));
                Touch?.Invoke(this, args);
                if (args.Handled) return;
            }
            PerformClick();
        }

        public bool Post(Action action)
        {
            Host.Post(action);
            return true;
        }

        /// <summary>Only views that take text take focus from touch.</summary>
        internal virtual bool TakesFocus => false;

        public bool IsFocused { get { lock (Host.Focus) return Host.Focus.TryGetValue(RootView, out var f) && f == this; } }
        public bool HasFocus => IsFocused || Descendants().Any(v => v.IsFocused);

        private static readonly HashSet<View> _losingFocus = new HashSet<View>();

        /// <summary>As Android does: the view that had the focus loses it first (its listener may ask for the focus
        /// back, which it still has then, so nothing changes), then this view gains it.</summary>
        public bool RequestFocus()
        {
            if (!TakesFocus || !Shown || !Enabled) return false;
            var root = RootView;
            View old;
            lock (Host.Focus) Host.Focus.TryGetValue(root, out old);
            if (old == this) return true;
            if (old != null && _losingFocus.Add(old))
            {
                try { old.OnFocusChanged(false, FocusSearchDirection.Forward, null); }
                finally { _losingFocus.Remove(old); }
            }
            lock (Host.Focus) Host.Focus[root] = this;
            OnFocusChanged(true, FocusSearchDirection.Forward, null);
            return true;
        }

        public bool RequestFocusFromTouch() => RequestFocus();

        public void ClearFocus()
        {
            lock (Host.Focus)
            {
                if (!IsFocused) return;
                Host.Focus.Remove(RootView);
            }
            OnFocusChanged(false, FocusSearchDirection.Forward, null);
        }

        protected virtual void OnFocusChanged(bool gainFocus, FocusSearchDirection direction, Rect previouslyFocusedRect)
        {
            FocusChange?.Invoke(this, new FocusChangeEventArgs(gainFocus));
        }

        /// <summary>This view first, then its children, depth first (Android's search order).</summary>
        internal IEnumerable<View> Descendants()
        {
            foreach (var child in Children)
            {
                yield return child;
                foreach (var d in child.Descendants()) yield return d;
            }
        }

        internal virtual IEnumerable<View> Children => Enumerable.Empty<View>();

        public View FindViewById(int id) => Id == id ? this : Descendants().FirstOrDefault(v => v.Id == id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public static int GenerateViewId() => Interlocked.Increment(ref _generatedId);

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; }
            public bool HasFocus { get; }
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(MotionEvent e) { Event = e; }
            public MotionEvent Event { get; }
            public bool Handled { get; set; }
        }
    }

    public class ViewGroup : View, IViewParent
    {
        private readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }

        internal override IEnumerable<View> Children { get { lock (_children) return _children.ToList(); } }
        public int IndexOfChild(View child) { lock (_children) return _children.IndexOf(child); }
        public ViewGroupOverlay Overlay { get; } = new ViewGroupOverlay();

        public void AddView(View child) => AddView(child, -1);

        public virtual void AddView(View child, int index)
        {
            // This throws InvalidOperationException, where Android throws
            // Java.Lang.IllegalStateException. A catch written for the Java type does not catch it
            // here.
            if (child.Parent != null) throw new InvalidOperationException("The specified child already has a parent.");
            lock (_children) _children.Insert(index < 0 ? _children.Count : index, child);
            child.Parent = this;
            OnChildAdded(child);
        }

        internal virtual void OnChildAdded(View child) { }

        public void RemoveView(View view)
        {
            if (view.HasFocus) foreach (var v in new[] { view }.Concat(view.Descendants())) v.ClearFocus();
            lock (_children) if (!_children.Remove(view)) return;
            view.Parent = null;
        }

        public void RemoveAllViews()
        {
            foreach (var child in Children) RemoveView(child);
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int WrapContent = -2;
        }
    }

    public class ViewGroupOverlay : Java.Lang.Object
    {
        private readonly List<Drawable> _drawables = new List<Drawable>();
        public void Add(Drawable drawable) { lock (_drawables) _drawables.Add(drawable); }
        public void Remove(Drawable drawable) { lock (_drawables) _drawables.Remove(drawable); }
        public void Clear() { lock (_drawables) _drawables.Clear(); }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        internal LayoutInflater(Context context) { Context = context; }
        public Context Context { get; }

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Res.Inflate(Context, resource);
            if (root == null || !attachToRoot) return view;
            root.AddView(view);
            return root;
        }
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        bool IsVisible { get; }
        string Title { get; }
        IMenuItem SetVisible(bool visible);
        IMenuItem SetEnabled(bool enabled);
        IMenuItem SetTitle(string title);
    }

    public interface IMenu
    {
        IMenuItem FindItem(int id);
        int Size();
        IMenuItem GetItem(int index);
    }

    internal sealed class MenuItem : Java.Lang.Object, IMenuItem
    {
        public MenuItem(int id, string title) { ItemId = id; Title = title; }
        public int ItemId { get; }
        public string Title { get; private set; }
        public bool IsVisible { get; private set; } = true;
        public bool IsEnabled { get; private set; } = true;
        public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
        public IMenuItem SetEnabled(bool enabled) { IsEnabled = enabled; return this; }
        public IMenuItem SetTitle(string title) { Title = title; return this; }
    }

    internal sealed class Menu : Java.Lang.Object, IMenu
    {
        public readonly List<MenuItem> Items = new List<MenuItem>();
        public IMenuItem FindItem(int id) => Items.FirstOrDefault(i => i.ItemId == id);
        public int Size() => Items.Count;
        public IMenuItem GetItem(int index) => Items[index];
    }

    public class MenuInflater : Java.Lang.Object
    {
        private readonly Context _context;
        internal MenuInflater(Context context) { _context = context; }

        public void Inflate(int menuRes, IMenu menu)
        {
            foreach (var (id, title, visible, enabled) in Res.Menu(_context, menuRes))
                ((Menu)menu).Items.Add((MenuItem)new MenuItem(id, title).SetVisible(visible).SetEnabled(enabled));
        }
    }

    public class WindowManagerLayoutParams : Java.Lang.Object
    {
        public int X { get; set; }
        public int Y { get; set; }
    }

    /// <summary>An activity's or dialog's window: its decor view holds the content.</summary>
    public class Window : Java.Lang.Object
    {
        internal Window(Context context)
        {
            DecorView = new Widget.FrameLayout(context);
            Content = new Widget.FrameLayout(context) { Id = Android.Resource.Id.Content };
            ((ViewGroup)DecorView).AddView(Content);
        }

        internal readonly Widget.FrameLayout Content;
        public View DecorView { get; }
        public WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams();
        public Drawable Background { get; private set; }

        /// <summary>
        /// The mode is ignored, as SetGravity's gravity is. RequestFeature answers true without
        /// Android's check, which throws when the content has already been set.
        /// </summary>
        public void SetSoftInputMode(SoftInput mode) { }
        public void SetBackgroundDrawable(Drawable drawable) => Background = drawable;
        public void SetGravity(GravityFlags gravity) { }
        public bool RequestFeature(WindowFeatures featureId) => true;
    }
}

namespace Android.Views.InputMethods
{
    public enum ShowFlags { Implicit = 1, Forced = 2 }
    public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }
    public enum ImeAction { Unspecified = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6, Previous = 7 }

    /// <summary>The soft keyboard: shown for a focused text view, hidden on request.</summary>
    public class InputMethodManager : Java.Lang.Object
    {
        public bool ShowSoftInput(View view, ShowFlags flags)
        {
            if (!view.IsFocused) return false;
            Host.KeyboardShown = true;
            return true;
        }

        /// <summary>
        /// The token and flags are ignored, so the keyboard is hidden for any token. Android hides
        /// it only when the token belongs to the window that is currently served.
        /// </summary>
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
        {
            var wasShown = Host.KeyboardShown;
            Host.KeyboardShown = false;
            return wasShown;
        }
    }
}

namespace Android.Webkit
{
    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual void OnPageFinished(WebView view, string url) { }
    }

    /// <summary>Records the address it is told to load and reports the page finished (no page is fetched here).</summary>
    public class WebView : Android.Views.ViewGroup
    {
        private WebViewClient _client = new WebViewClient();

        public WebView(Context context) : base(context) { }
        public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public WebSettings Settings { get; } = new WebSettings();
        public string Url { get; private set; }

        public void SetWebViewClient(WebViewClient client) => _client = client ?? new WebViewClient();

        public void LoadUrl(string url)
        {
            Url = url;
            var client = _client;
            Host.Post(() => client.OnPageFinished(this, url));
        }
    }
}
