/*
 * A language picker built on AutoCompleteTextView, with a clear icon at the end of the field.
 * Every constructor runs Init, which installs the icon and subscribes to touch, selection and
 * click events. Clicking an entry from the LanguagesListAdapter goes through SetSelectedLanguage,
 * which stores the language, shows its NativeName and raises LanguageSelected. Tapping the icon
 * sends null through the same path. The list opens when the field gains focus and filters on any
 * text length.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using com.cynelin.co.app.Adapters;
using com.cynelin.co.app.AndroidServices;
using Cynelin.Mobile.Business.Helpers;

namespace com.cynelin.co.app.CustomControls
{
    public class ClearableAutoCompleteTextView : AutoCompleteTextView
    {
        /// <summary>
        /// Handlers receive null when the selection is cleared.
        /// </summary>
        public delegate void LanguageSelect(LanguageInfo language);

        /// <summary>
        /// It is set by item selection, item clicks and SetSelectedLanguage, and it becomes null
        /// after the clear icon is tapped.
        /// </summary>
        public LanguageInfo SelectedLanguage { get; private set; }

        private bool _justCleared = false;
        /// <summary>
        /// Its intrinsic width defines the tap area that OnTouch treats as the clear icon.
        /// </summary>
        public Drawable _imgClearButton;

        public event LanguageSelect LanguageSelected;

        /// <summary>
        /// Every constructor, including this one for existing Java peers, ends in Init, so the icon
        /// and handlers are always installed.
        /// </summary>
        public ClearableAutoCompleteTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference,
                                                                                                       transfer)
        {
            Init();
        }

        public ClearableAutoCompleteTextView(Context context) : base(context)
        {
            Init();
        }

        public ClearableAutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }

        public ClearableAutoCompleteTextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init();
        }

        public ClearableAutoCompleteTextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Init();
        }

        public ClearableAutoCompleteTextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes, Resources.Theme popupTheme) : base(context, attrs, defStyleAttr, defStyleRes, popupTheme)
        {
            Init();
        }

        /// <summary>
        /// Returning true lets filtering run at any text length, including empty text, so the whole
        /// list can be offered.
        /// </summary>
        public override bool EnoughToFilter()
        {
            return true;
        }

        protected override void OnFocusChanged(bool gainFocus, FocusSearchDirection direction, Rect previouslyFocusedRect)
        {
            base.OnFocusChanged(gainFocus, direction, previouslyFocusedRect);
            
            if (gainFocus)
            {
                // Post queues the work on the view's message queue, so the drop-down opens after
                // the focus change has been handled and is filtered by the current text.
                Post(() =>
                {
                    ShowDropDown();
                    PerformFiltering(Text, 0);
                });
            }
        }
        
        private void Init()
        {
            _imgClearButton = Resources.GetDrawable(Resource.Drawable.abc_ic_clear_material);
            // The icon goes into the end slot, which is index 2 of GetCompoundDrawables and is the
            // slot OnTouch inspects.
            SetCompoundDrawablesWithIntrinsicBounds(null, null, _imgClearButton, null);
            Touch += OnTouch;
            ItemSelected += OnItemSelected;
            NothingSelected += OnNothingSelected;
            ItemClick += OnItemClick;
        }

        private void OnTouch(object sender, View.TouchEventArgs touchEventArgs)
        {
            // Leaving Handled false lets the view's normal touch handling run as well.
            touchEventArgs.Handled = false;
            var view = this;
            if (view.GetCompoundDrawables()[2] == null)
                return;
            var motionEvent = touchEventArgs.Event;
            // Only the release of a touch counts as a tap.
            if (motionEvent.Action != MotionEventActions.Up)
                return;
            // For example, with a width of 600, right padding of 16 and an icon 48 wide, a release
            // at any X above 536 clears the field.
            if (motionEvent.GetX() > view.Width - view.PaddingRight - _imgClearButton.IntrinsicWidth)
            {
                view.Text = "";
                // Clearing goes through SetSelectedLanguage so that listeners receive null.
                SetSelectedLanguage(null);
                _justCleared = true;
            }
            view.Text = view.Text;
        }

        private void OnItemSelected(object sender, ItemSelectedEventArgs e)
        {
            // The adapter must be a LanguagesListAdapter, whose indexer maps the position to a
            // language.
            var language = (Adapter as LanguagesListAdapter)[e.Position];
            // Unlike a click, a selection only updates the property: the text stays as it is and
            // LanguageSelected is not raised.
            SelectedLanguage = language;
        }

        private void OnNothingSelected(object sender, NothingSelectedEventArgs e)
        {
            SetSelectedLanguage(null);
        }

        private void OnItemClick(object sender, ItemClickEventArgs e)
        {
            var language = (Adapter as LanguagesListAdapter)[e.Position];
            SetSelectedLanguage(language);
            // After a click, the field gives up focus and HideKeyBoard is called.
            ClearFocus();
            this.HideKeyBoard();
        }

        /// <summary>
        /// This is the public way to set or clear the choice from code. The text follows
        /// NativeName, and the event fires even when the value has not changed.
        /// </summary>
        public void SetSelectedLanguage(LanguageInfo languageInfo)
        {
            SelectedLanguage = languageInfo;
            // A null language leaves the field empty.
            Text = languageInfo?.NativeName;
            LanguageSelected?.Invoke(languageInfo);
        }
    }
}
