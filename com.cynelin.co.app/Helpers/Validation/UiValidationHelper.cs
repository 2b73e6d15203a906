/*
 * Checks Android input views and shows the result on the view itself. Each Validate method returns
 * true and clears the view's error when the input passes. On failure it focuses the view, sets an
 * error message, mostly taken from the context's string resources, and returns false. Checks run
 * in order, so an empty field is reported before any format, membership or range problem. Email
 * and URL formats use Android's built-in patterns, and passwords use PasswordAdvisor.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Plugin.DeviceInfo;
using Cynelin.Mobile.Business;
using Cynelin.Mobile.Business.Helpers;
using Cynelin.Mobile.Infrastructure;
using Cynelin.Mobile.Services;
using Cynelin.Shared.Domain;

namespace com.cynelin.co.app.Helpers.Validation
{
    public class UiValidationHelper
    {
        /// <summary>
        /// This is the source of every resource error string, and the helper keeps it for its whole
        /// lifetime.
        /// </summary>
        private Context _context;

        public UiValidationHelper(Context context)
        {
            _context = context;
        }

        /// <summary>
        /// A null or empty fieldName becomes the generic field resource, which is inserted into the
        /// incomplete-field message.
        /// </summary>
        public bool ValidateRequiredField(EditText field, string fieldName = null)
        {
            if(string.IsNullOrEmpty(fieldName))
                fieldName = _context.GetString(Resource.String.Cynelin_Esq_Field);

            // Only an empty field fails, so text made of spaces passes.
            if (string.IsNullOrEmpty(field.Text))
            {
                var errorMessage = string.Format(_context.GetString(Resource.String.Cynelin_Esq_IncompleteFieldValidation), fieldName);
                field.RequestFocus();
                field.SetError(errorMessage, null);
                return false;
            }

            // Clearing Error removes a message left by an earlier failed check.
            field.Error = null;
            return true;
        }

        /// <summary>
        /// Emptiness is checked before the policy, so an empty field gets the plain password
        /// message.
        /// </summary>
        public bool ValidatePasswordField(EditText field)
        {
            if (string.IsNullOrEmpty(field.Text))
            {
                field.RequestFocus();
                field.SetError(_context.GetString(Resource.String.Cynelin_Esq_PasswordValidation), null);
                return false;
            }

            // The policy itself is defined in PasswordAdvisor.IsValid.
            if (!IsValidPassword(field.Text))
            {
                field.RequestFocus();
                field.SetError(_context.GetString(Resource.String.Cynelin_Esq_PasswordPolicyValidation), null);
                return false;
            }

            field.Error = null;
            return true;
        }

        public bool ValidateEmailField(EditText field)
        {
            if (string.IsNullOrEmpty(field.Text))
            {
                field.RequestFocus();
                field.SetError(_context.GetString(Resource.String.Cynelin_Esq_EmailIncompleteValidation), null);
                return false;
            }

            // Matches requires the whole text to fit Android's email pattern, not just part of it.
            if (!isValidEmail(field.Text))
            {
                field.RequestFocus();
                field.SetError(_context.GetString(Resource.String.Cynelin_Esq_EmailValidation), null);
                return false;
            }

            field.Error = null;
            return true;
        }

        public bool ValidateUrlField(EditText field, string fieldName = null)
        {
            if (string.IsNullOrEmpty(fieldName))
                fieldName = _context.GetString(Resource.String.Cynelin_Esq_Field);

            if (string.IsNullOrEmpty(field.Text))
            {
                var errorMessage = string.Format(_context.GetString(Resource.String.Cynelin_Esq_IncompleteFieldValidation), fieldName);
                field.RequestFocus();
                field.SetError(errorMessage, null);
                return false;
            }

            // The whole text must match Android's web URL pattern.
            if (!IsValidUrl(field.Text))
            {
                field.RequestFocus();
                field.SetError(_context.GetString(Resource.String.Cynelin_Esq_UrlValidation), null);
                return false;
            }

            field.Error = null;
            return true;
        }

        /// <summary>
        /// The text must equal one of the values exactly, compared case-sensitively.
        /// </summary>
        public bool ValidateLanguageSelector(AutoCompleteTextView textView, IEnumerable<string> values)
        {
            if (string.IsNullOrEmpty(textView.Text) ||
                !values.Contains(textView.Text))
            {
                textView.RequestFocus();
                textView.SetError(_context.GetString(Resource.String.Cynelin_Esq_ImproperLanguageValidation), null);
                return false;
            }

            textView.Error = null;
            return true;
        }

        /// <summary>
        /// This compares against NativeName, the same text that ClearableAutoCompleteTextView
        /// writes when a language is picked.
        /// </summary>
        public bool ValidateLanguageSelector(AutoCompleteTextView textView, IEnumerable<LanguageInfo> values)
        {
            if (string.IsNullOrEmpty(textView.Text) ||
                !values.Any(l => l.NativeName == textView.Text))
            {
                textView.RequestFocus();
                textView.SetError(_context.GetString(Resource.String.Cynelin_Esq_ImproperLanguageValidation), null);
                return false;
            }

            textView.Error = null;
            return true;
        }

        /// <summary>
        /// pageNumbers is enumerated up to three times, by Any, Min and Max. With pagesCount 10,
        /// {2, 5} passes, while {0, 3} and {2, 11} fail the range check.
        /// </summary>
        public bool ValidatePagesSelection(IEnumerable<int> pageNumbers, int pagesCount, EditText textView)
        {
            if (pageNumbers == null || !pageNumbers.Any())
            {
                textView.RequestFocus();
                textView.SetError(_context.GetString(Resource.String.Cynelin_Esq_PagesValidation), null);
                return false;
            }
            var min = pageNumbers.Min();
            var max = pageNumbers.Max();
            if (min < 1 || max > pagesCount)
            {
                textView.RequestFocus();
                // This range message is a different resource from the empty-selection one and
                // receives pagesCount as its placeholder.
                var errorMessage = _context.GetString(Resource.String.Cynelin_esq_PagesValidation);
                textView.SetError(string.Format(errorMessage, pagesCount), null);
                return false;
            }
            textView.Error = null;
            return true;
        }

        private bool isValidEmail(string email)
        {
            return Android.Util.Patterns.EmailAddress.Matcher(email).Matches();
        }

        private bool IsValidUrl(string url)
        {
            return Patterns.WebUrl.Matcher(url).Matches();
        }

        private bool IsValidPassword(string password)
        {
            return PasswordAdvisor.IsValid(password);
        }

        /// <summary>
        /// Index 0 holds the prompt, so only a later position counts as a choice.
        /// </summary>
        public bool ValidateTitleKindSpinner(Spinner spTitleKind)
        {
            var pos = spTitleKind.SelectedItemPosition;
            if (pos > 0) //Position 0 is the helper text (no value)
            {
                return true;
            }

            // The error is shown on the spinner's selected item view, which must be a TextView,
            // and its text is a literal rather than a resource.
            var errorText = (TextView)spTitleKind.SelectedView;

            spTitleKind.RequestFocus();
            //set the error message
            errorText.SetError("* required", null);
            return false;
        }
    }
}
