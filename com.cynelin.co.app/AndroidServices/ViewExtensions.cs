// Written for the build: field validation when editing ends, and the soft keyboard.
using System;
using Android.Content;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

namespace com.cynelin.co.app.AndroidServices
{
    public static class ViewExtensions
    {
        /// <summary>
        /// Runs the check when the field loses focus or the keyboard's done action fires.
        /// </summary>
        public static void SubscribeEditingFinished(this EditText editText, Func<bool> check)
        {
            editText.FocusChange += (sender, args) =>
            {
                if (!args.HasFocus)
                {
                    check();
                }
            };
            editText.EditorAction += (sender, args) =>
            {
                if (args.ActionId == ImeAction.Done)
                {
                    check();
                }

                // The keyboard still handles the action, so it closes as usual.
                args.Handled = false;
            };
        }

        public static void ShowKeyBoard(this View view)
        {
            view.RequestFocus();
            GetInputMethodManager(view).ShowSoftInput(view, ShowFlags.Implicit);
        }

        public static void HideKeyBoard(this View view)
        {
            GetInputMethodManager(view).HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
        }

        private static InputMethodManager GetInputMethodManager(View view)
        {
            return (InputMethodManager)view.Context.GetSystemService(Context.InputMethodService);
        }
    }
}
