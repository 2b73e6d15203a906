// Stand-in for Android.Widget: text views, fields, buttons, check boxes and radio groups, lists, spinners and
// auto-complete fields with their adapters and filters, progress and rating bars, popups and toasts. Each widget keeps
// its state and raises its events as Android's does when it is used.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using AndroidHost;
using Java.Lang;

namespace Android.Widget
{
    public class TextView : View
    {
        private string _text = "", _error;
        private bool _errorSet;
        private readonly Drawable[] _compound = new Drawable[4];

        public TextView(Context context) : base(context) { }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _text = Res.Text(context, Attr(attrs, "text")) ?? "";
            Hint = Res.Text(context, Attr(attrs, "hint"));
        }

        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context, attrs) { }
        public TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;

        /// <summary>Never null. Setting it (even to the same text) notifies the text watchers; in a field, a change
        /// clears an error that the watchers did not set again.</summary>
        public string Text
        {
            get => _text;
            set
            {
                value ??= "";
                var before = _text;
                _text = value;
                _errorSet = false;
                TextChanged?.Invoke(this, new TextChangedEventArgs(value, 0, before.Length, value.Length));
                if (TakesFocus && !_errorSet) _error = null;
                AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(new PlainText(value)));
                OnTextSet();
            }
        }

        internal virtual void OnTextSet() { }

        public ICharSequence TextFormatted
        {
            get => new Java.Lang.String(_text);
            // Text assigned here is reduced to a plain string and read back as one, so spans are
            // lost. Android keeps the styled text and honours the buffer type given to SetText,
            // which this stub ignores.
            set => Text = value?.ToString();
        }

        public void SetText(ICharSequence text, BufferType type) => TextFormatted = text;
        public void SetText(int resid) => Text = Context.GetString(resid);

        public string Hint { get; set; }
        public bool LinksClickable { get; set; } = true;
        public int CurrentTextColor { get; private set; } = unchecked((int)0xff000000);
        public TypefaceStyle TypefaceStyle { get; private set; }

        public string Error
        {
            get => _error;
            set { _error = value; _errorSet = true; }
        }

        public void SetError(string error, Drawable icon) => Error = error;
        public void SetTextColor(Color color) => CurrentTextColor = color.ToArgb();
        public void SetTextColor(int color) => CurrentTextColor = color;
        /// <summary>
        /// Link colour and text size are dropped in this stub, while Android applies them to the
        /// view.
        /// </summary>
        public void SetLinkTextColor(Color color) { }
        public void SetTextSize(ComplexUnitType unit, float size) { }
        /// <summary>
        /// Only the style is kept and the typeface argument is ignored, whereas Android sets the
        /// typeface on the view.
        /// </summary>
        public void SetTypeface(Typeface tf, TypefaceStyle style) => TypefaceStyle = style;

        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom)
        {
            _compound[0] = left; _compound[1] = top; _compound[2] = right; _compound[3] = bottom;
        }

        public Drawable[] GetCompoundDrawables() => _compound.ToArray();

        /// <summary>The keyboard's action key: the listener may handle it; true when it did.</summary>
        internal bool OnEditorAction(ImeAction action)
        {
            var args = new EditorActionEventArgs(action);
            EditorAction?.Invoke(this, args);
            return args.Handled;
        }

        public enum BufferType { Normal = 0, Spannable = 1, Editable = 2 }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(ImeAction actionId) { ActionId = actionId; }
            public ImeAction ActionId { get; }
            /// <summary>
            /// Always null in this stub; Android passes the key event when the action came from the
            /// Enter key.
            /// </summary>
            public KeyEvent Event => null;
            public bool Handled { get; set; } = true;
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs) { }
        public EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        internal override bool TakesFocus => true;
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        internal int ImageResource;
        public void SetImageResource(int resId) => ImageResource = resId;
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class CompoundButton : Button
    {
        private bool _checked;

        public CompoundButton(Context context) : base(context) { }
        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { _checked = Attr(attrs, "checked") == "true"; }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public bool Checked
        {
            get => _checked;
            set
            {
                if (_checked == value) return;
                _checked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                (Parent as RadioGroup)?.ChildChecked(this);
            }
        }

        public virtual void Toggle() => Checked = !Checked;

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context) { }
        public Switch(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>A checked radio button stays checked when tapped.</summary>
        public override void Toggle()
        {
            if (!Checked) Checked = true;
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class RadioGroup : LinearLayout
    {
        private bool _protect;

        public RadioGroup(Context context) : base(context) { }
        public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public int CheckedRadioButtonId { get; private set; } = NoId;
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public void Check(int id)
        {
            if (id != NoId && id == CheckedRadioButtonId) return;
            _protect = true;
            if (CheckedRadioButtonId != NoId && FindViewById(CheckedRadioButtonId) is CompoundButton old) old.Checked = false;
            if (id != NoId && FindViewById(id) is CompoundButton button) button.Checked = true;
            _protect = false;
            SetCheckedId(id);
        }

        internal void ChildChecked(CompoundButton button)
        {
            if (_protect || !button.Checked) return;
            _protect = true;
            if (CheckedRadioButtonId != NoId && FindViewById(CheckedRadioButtonId) is CompoundButton old && old != button) old.Checked = false;
            _protect = false;
            SetCheckedId(button.Id);
        }

        internal override void OnChildAdded(View child)
        {
            if (child is RadioButton { Checked: true } button) ChildChecked(button);
        }

        private void SetCheckedId(int id)
        {
            CheckedRadioButtonId = id;
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(id));
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(int checkedId) { CheckedId = checkedId; }
            public int CheckedId { get; }
        }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>
        /// Progress is stored as given, while Android clamps it to the bar's range, so a value
        /// above Max reads back as Max there.
        /// </summary>
        public int Progress { get; set; }
        public int Max { get; set; } = 100;
        public Content.Res.ColorStateList ProgressTintList { get; set; }
        public void SetProgress(int progress, bool animate) => Progress = progress;
    }

    public class RatingBar : ProgressBar
    {
        private float _rating;
        public RatingBar(Context context) : base(context) { }
        public RatingBar(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler<RatingBarChangeEventArgs> RatingBarChange;

        public float Rating
        {
            get => _rating;
            set => SetRating(value, false);
        }

        /// <summary>
        /// The rating is kept exactly as given. Android turns it into progress, snapping it to the
        /// step size and limiting it to the number of stars, so the value read back there can
        /// differ.
        /// </summary>
        internal void SetRating(float rating, bool fromUser)
        {
            if (_rating == rating) return;
            _rating = rating;
            RatingBarChange?.Invoke(this, new RatingBarChangeEventArgs(rating, fromUser));
        }

        public class RatingBarChangeEventArgs : EventArgs
        {
            public RatingBarChangeEventArgs(float rating, bool fromUser) { Rating = rating; FromUser = fromUser; }
            public float Rating { get; }
            public bool FromUser { get; }
        }
    }

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(View parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
        public View Parent { get; }
        public View View { get; }
        public int Position { get; }
        public long Id { get; }
    }

    public class ItemSelectedEventArgs : ItemClickEventArgs
    {
        public ItemSelectedEventArgs(View parent, View view, int position, long id) : base(parent, view, position, id) { }
    }

    public class NothingSelectedEventArgs : EventArgs
    {
        public NothingSelectedEventArgs(View parent) { Parent = parent; }
        public View Parent { get; }
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public class ItemClickEventArgs : Widget.ItemClickEventArgs
        {
            public ItemClickEventArgs(View parent, View view, int position, long id) : base(parent, view, position, id) { }
        }

        public class ItemSelectedEventArgs : Widget.ItemSelectedEventArgs
        {
            public ItemSelectedEventArgs(View parent, View view, int position, long id) : base(parent, view, position, id) { }
        }

        public class NothingSelectedEventArgs : Widget.NothingSelectedEventArgs
        {
            public NothingSelectedEventArgs(View parent) : base(parent) { }
        }
    }

    public class ListView : AdapterView
    {
        public ListView(Context context) : base(context) { }
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public IListAdapter Adapter { get; set; }
        public event EventHandler<ItemClickEventArgs> ItemClick;
        public int Count => Adapter?.Count ?? 0;

        /// <summary>A tap on the row at position.</summary>
        internal void ClickItem(int position, View row) =>
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, row, position, Adapter.GetItemId(position)));
    }

    public class Spinner : AdapterView
    {
        private ISpinnerAdapter _adapter;
        private int _reported = NoId;
        private View _shown;
        private int _shownPosition = NoId;

        public Spinner(Context context) : base(context) { }
        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;
        public event EventHandler<NothingSelectedEventArgs> NothingSelected;

        public ISpinnerAdapter Adapter
        {
            get => _adapter;
            set
            {
                _adapter = value;
                _shownPosition = NoId;
                SelectedItemPosition = value != null && value.Count > 0 ? 0 : NoId;
                Post(ReportSelection);
            }
        }

        public int SelectedItemPosition { get; private set; } = NoId;
        public Java.Lang.Object SelectedItem => SelectedItemPosition >= 0 ? _adapter.GetItem(SelectedItemPosition) : null;
        /// <summary>The row the closed spinner shows: the same view until the selection changes.</summary>
        public View SelectedView
        {
            get
            {
                if (SelectedItemPosition < 0) return null;
                if (_shownPosition != SelectedItemPosition) (_shown, _shownPosition) = (_adapter.GetView(SelectedItemPosition, null, this), SelectedItemPosition);
                return _shown;
            }
        }

        public void SetSelection(int position) => SetSelection(position, false);

        public void SetSelection(int position, bool animate)
        {
            if (_adapter == null || position < 0 || position >= _adapter.Count) return;
            SelectedItemPosition = position;
            Post(ReportSelection);
        }

        /// <summary>As Android does after laying the spinner out: a changed selection is reported once.</summary>
        private void ReportSelection()
        {
            if (_reported == SelectedItemPosition) return;
            _reported = SelectedItemPosition;
            if (_reported < 0) NothingSelected?.Invoke(this, new NothingSelectedEventArgs(this));
            else ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, SelectedView, _reported, _adapter.GetItemId(_reported)));
        }
    }

    public class AutoCompleteTextView : EditText
    {
        private IListAdapter _adapter;
        private bool _blockCompletion;

        public AutoCompleteTextView(Context context) : base(context) { }
        public AutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AutoCompleteTextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        public AutoCompleteTextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs) { }
        public AutoCompleteTextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes, Content.Res.Resources.Theme popupTheme) : base(context, attrs) { }
        public AutoCompleteTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<AdapterView.ItemClickEventArgs> ItemClick;
        public event EventHandler<AdapterView.ItemSelectedEventArgs> ItemSelected;
        public event EventHandler<AdapterView.NothingSelectedEventArgs> NothingSelected;

        public IListAdapter Adapter
        {
            get => _adapter;
            set => _adapter = value;
        }

        public int Threshold { get; set; } = 2;
        public bool IsPopupShowing { get; private set; }
        public virtual bool EnoughToFilter() => Text.Length >= Threshold;
        public void ShowDropDown() => IsPopupShowing = true;
        public void DismissDropDown() => IsPopupShowing = false;

        protected virtual void PerformFiltering(ICharSequence text, int keyCode) => (_adapter as IFilterable)?.Filter.InvokeFilter(text);
        protected void PerformFiltering(string text, int keyCode) => PerformFiltering(new Java.Lang.String(text), keyCode);

        /// <summary>A text change filters the list (Android's completion watcher).</summary>
        internal override void OnTextSet()
        {
            if (_blockCompletion || !(_adapter is IFilterable)) return;
            if (EnoughToFilter()) PerformFiltering(TextFormatted, 0);
            else
            {
                DismissDropDown();
                ((IFilterable)_adapter).Filter.InvokeFilter((ICharSequence)null);
            }
        }

        /// <summary>A tap on a line of the drop-down: its text replaces the field's, then the listener is told.</summary>
        internal void ClickItem(int position, View row)
        {
            _blockCompletion = true;
            try { Text = _adapter.GetItem(position)?.ToString(); }
            finally { _blockCompletion = false; }
            DismissDropDown();
            ItemClick?.Invoke(this, new AdapterView.ItemClickEventArgs(this, row, position, _adapter.GetItemId(position)));
        }
    }

    public interface IAdapter
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter { }
    public interface ISpinnerAdapter : IAdapter { }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual int ViewTypeCount => 1;
        /// <summary>
        /// Does nothing in this stub; in Android it tells the attached list or spinner to refresh
        /// its rows.
        /// </summary>
        public virtual void NotifyDataSetChanged() { }
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
        public override Java.Lang.Object GetItem(int position) => Java.Lang.Object.Wrap(this[position]);
    }

    public class ArrayAdapter<T> : BaseAdapter<T>
    {
        private readonly Context _context;
        private readonly int _resource;
        private readonly List<T> _objects;

        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
        {
            // The items are copied, so later changes to the caller's list are not seen. Android's
            // ArrayAdapter keeps the given list itself.
            _context = context; _resource = textViewResourceId; _objects = objects.ToList();
        }

        public ArrayAdapter(Context context, int textViewResourceId, T[] objects) : this(context, textViewResourceId, (IList<T>)objects) { }

        public override int Count => _objects.Count;
        public override T this[int position] => _objects[position];
        public override long GetItemId(int position) => position;
        public int GetPosition(T item) => _objects.IndexOf(item);

        /// <summary>The item's text in the text view of the item layout.</summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView ?? Res.Inflate(_context, _resource);
            // A layout that is not itself a text view falls back to its first descendant text view
            // here, while Android's ArrayAdapter built this way throws IllegalStateException.
            var text = view as TextView ?? view.Descendants().OfType<TextView>().First();
            text.Text = _objects[position]?.ToString();
            return view;
        }
    }

    public interface IFilterable
    {
        Filter Filter { get; }
    }

    /// <summary>Filters on a background thread, one request after another, and publishes on the UI thread.</summary>
    public abstract class Filter : Java.Lang.Object
    {
        /// <summary>
        /// One queue shared by every filter runs each request in turn. In Android, each filter
        /// cancels its own earlier requests that have not started, so only the newest pending one
        /// runs.
        /// </summary>
        private static Task _queue = Task.CompletedTask;
        private static readonly object _lock = new object();

        protected abstract FilterResults PerformFiltering(ICharSequence constraint);
        protected abstract void PublishResults(ICharSequence constraint, FilterResults results);

        public void InvokeFilter(string constraint) => InvokeFilter(constraint == null ? null : new Java.Lang.String(constraint));

        public void InvokeFilter(ICharSequence constraint)
        {
            Host.BeginWork();
            lock (_lock)
                _queue = _queue.ContinueWith(_ =>
                {
                    FilterResults results;
                    try { results = PerformFiltering(constraint); }
                    catch (System.Exception e) { Host.EndWork(); Host.Crash(e); return; }
                    Host.Post(() =>
                    {
                        try { PublishResults(constraint, results); }
                        finally { Host.EndWork(); }
                    });
                }, TaskScheduler.Default);
        }

        public class FilterResults : Java.Lang.Object
        {
            public Java.Lang.Object Values { get; set; }
            public int Count { get; set; }
        }
    }

    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        private readonly string _text;
        private Toast(string text) { _text = text; }

        /// <summary>
        /// The duration is ignored, and Show only records the text as a host event rather than
        /// displaying anything as Android does.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
        public static Toast MakeText(Context context, int resId, ToastLength duration) => new Toast(context.GetString(resId));
        public void Show() => Host.Event("toast: " + _text);
    }

    public class PopupWindow : Java.Lang.Object, IHostWindow
    {
        public PopupWindow(View contentView, int width, int height) { ContentView = contentView; }

        public View ContentView { get; }
        public float Elevation { get; set; }
        public bool IsShowing { get; private set; }
        public event EventHandler DismissEvent;

        private Context _owner;

        /// <summary>
        /// Gravity and offsets are ignored, as are the width and height given to the constructor,
        /// while Android positions and sizes the popup with them.
        /// </summary>
        public void ShowAtLocation(View parent, GravityFlags gravity, int x, int y)
        {
            _owner = parent?.Context;
            IsShowing = true;
            Host.Open(this);
        }

        public void Dismiss()
        {
            if (!IsShowing) return;
            IsShowing = false;
            Host.Close(this);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        string IHostWindow.Kind => "popup";
        Context IHostWindow.Owner => _owner;
        string IHostWindow.Text => Screen.Texts(ContentView);
        View IHostWindow.Content => ContentView;
        bool IHostWindow.Modal => false;
        bool IHostWindow.Back() { Dismiss(); return true; }
        bool IHostWindow.Press(int which) => false;
    }
}
