/*
 * Collects a file name, text language, quote-handling flag and optional credits limit for an image
 * file, then uploads it through the user file service and returns the new file id to the caller.
 * OnCreate wires up the views once, and every OnResume reloads the file from the intent or the
 * temp cache, applies the user's saved defaults and rebuilds the credits options. The upload
 * button stays disabled until the file name and language pass validation. On a successful upload
 * the activity finishes with Result.Ok and a "FileId" extra.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using com.cynelin.co.app.Adapters;
using com.cynelin.co.app.AndroidServices;
using com.cynelin.co.app.CustomControls;
using com.cynelin.co.app.Helpers;
using com.cynelin.co.app.Helpers.Validation;
using BelneVik.Mobile.Infrastructure;
using Cynelin.Mobile.Business;
using Cynelin.Mobile.Business.Helpers;
using Cynelin.Mobile.Business.Interfaces;
using Cynelin.Mobile.Domain;
using Cynelin.Shared.Domain;
using Debug = System.Diagnostics.Debug;

namespace com.cynelin.co.app.Activities
{
    [Activity(Label = "@string/UploadImage_UploadImage", Theme = "@style/XScan.Upload", ScreenOrientation = Android.Content.PM.ScreenOrientation.SensorPortrait)]
    public class UploadImageActivity : BaseImageSelectActivity
    {
        /// <summary>
        /// Both services are resolved from the global container when the activity object is
        /// constructed, before OnCreate runs.
        /// </summary>
        private Cynelin.Mobile.Business.Interfaces.IUserFileService _userFileService = GlobalContext.Container.Resolve<Cynelin.Mobile.Business.Interfaces.IUserFileService>();
        private IUserService _userService = GlobalContext.Container.Resolve<IUserService>();
        private EditText _txtFileName;
        private ClearableAutoCompleteTextView _spTextLanguage;
        private CheckBox _cbIgnoreTextInQuotes;
        private Button _btnUpload;
        private LanguagesListAdapter _languagesAdapter;
        private IList<LanguageInfo> _languages;
        private Spinner _spUploadImageLimitCredits;
        private ArrayAdapter<string> _creditsLimitAdapter;
        /// <summary>
        /// Stays false until InitializeView has finished, so that validation triggered by setting
        /// field text during setup does not toggle the upload button.
        /// </summary>
        private bool _initialized;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.Upload_Image);

            SetSupportToolbar();

            _btnUpload = FindViewById<Button>(Resource.Id.UploadImageActivity_btnUpload);
            _btnUpload.Click += BtnUpload_Click;

            _txtFileName = FindViewById<EditText>(Resource.Id.UploadImageActivity_txt_filename);

            var txtImageTextLanguage = FindViewById<TextView>(Resource.Id.UploadImageActivity_txt_image_text_language);

            _spUploadImageLimitCredits = FindViewById<Spinner>(Resource.Id.UploadImageActivity_sp_limit_credits);

            _cbIgnoreTextInQuotes = FindViewById<CheckBox>(Resource.Id.UploadImageActivity_cbIgnoreTextInQuotes);

            // set up languages autocomplete
            _languages = DocumentLanguages.SupportedLanguages.Select(l => new LanguageInfo(l.TwoSymbolKey, l.NativeName, l.EnglishName)).OrderBy(s => s.EnglishName).ToList();
            // The same _languages list is handed to the language validator in IsValid, so the
            // adapter and the validation check agree on which languages are allowed.
            _languagesAdapter = new LanguagesListAdapter(_languages, this);
            _spTextLanguage = FindViewById<ClearableAutoCompleteTextView>(Resource.Id.UploadImageActivity_sp_language);
            _spTextLanguage.Adapter = _languagesAdapter;
            _spTextLanguage.LanguageSelected += SpTextLanguageOnLanguageSelected;

            // Each edit of the name re-checks validity; RefreshValidStatus ignores these calls
            // until initialization is complete.
            _txtFileName.AfterTextChanged += (sender, args) => RefreshValidStatus();
        }

        protected override async void OnResume()
        {
            base.OnResume();

            // Runs on every resume, so the intent is read again and the credits spinner is rebuilt
            // each time the activity returns to the foreground.
            await InitializeView();
        }

        private async Task InitializeView()
        {
            _fileName = Intent.GetStringExtra("FileName");
            _fileMimeType = Intent.GetStringExtra("FileMimeType");
            _fileExtension = Intent.GetStringExtra("FileExtension");

            var fileDataUri = Intent.GetStringExtra("FileDataUri");
            // A data URI in the intent takes priority; without one, the bytes must already be in
            // TempCache.MediaFile.
            if (fileDataUri != null)
            {
                _fileSize = Intent.GetIntExtra("FileSize", 0);
                //look if it is app to app intent
                InitFileData(Android.Net.Uri.Parse(fileDataUri), true, true);
            }
            else
            {
                //get file from file cache
                _fileBytes = GetFileBytes(TempCache.MediaFile);
                // Without file bytes there is nothing to upload, so the activity fails at once
                // rather than showing an empty form.
                if (_fileBytes == null)
                {
                    //raise major error here
                    throw new Exception("File Stream was not passed to the activity");
                }
            }

            // Puts the file name into the text box and enables the button only when both a name
            // and bytes are present.
            UpdateLayoutValues();

            await InitializeSettings();

            var userInfo = await _userService.GetUserBillingInfo();
            var defaultCreditsLimit = GetString(Resource.String.UploadImage_UploadImage_UnlimitedCreditsLimit);

            //Create adapter with the possible options
            var listCreditsLimit = new List<string> {defaultCreditsLimit};

            // The unlimited label is always the first entry, then options are added in list order
            // until the first one above the user's value. For example, options 10, 50, 100 and a
            // value of 60 give the entries unlimited, "10" and "50".
            for (var i = 0; i < Cynelin.Mobile.Infrastructure.Settings.CreditsLimitOptions.Count && Cynelin.Mobile.Infrastructure.Settings.CreditsLimitOptions[i] <= userInfo; i++)
            {
                listCreditsLimit.Add(Cynelin.Mobile.Infrastructure.Settings.CreditsLimitOptions[i].ToString());
            }
            _creditsLimitAdapter = new ArrayAdapter<string>(BaseContext, Resource.Layout.SimpleSpinnerItem, listCreditsLimit);

            //Add credits adapter
            _spUploadImageLimitCredits.Adapter = _creditsLimitAdapter;

            // Validation only takes effect from here, so the final button state comes from IsValid
            // rather than from UpdateLayoutValues.
            _initialized = true;
            RefreshValidStatus();
        }

        private async void BtnUpload_Click(object sender, EventArgs e)
        {
            if (IsValid())
            {
                var fileName = _txtFileName.Text;
                // These checks return silently with no message, leaving the form unchanged.
                if (string.IsNullOrEmpty(fileName))
                {
                    return;
                }
                if (_fileBytes == null)
                {
                    return;
                }
                //check if the file size does not exceed the limit
                if (_fileSize > Cynelin.Mobile.Infrastructure.Settings.ImageAllowedSize)
                {
                    return;
                }
                this.ShowLoadingMessage();

                // Null when no language is selected.
                var imageTextLanguage = _spTextLanguage.SelectedLanguage?.EnglishName;
                var ignoreTextInQuotes = _cbIgnoreTextInQuotes.Checked;
                
                // The selected spinner text is parsed as a number: "50" gives a limit of 50, while
                // the unlimited label does not parse and gives null.
                int outValue;
                int? creditsLimit;

                //Omit parsing if value is invalid
                if (int.TryParse(_spUploadImageLimitCredits.SelectedItem.ToString(), out outValue))
                {
                    creditsLimit = outValue;
                }
                else
                {
                    creditsLimit = null;
                }

                // The callback hides the loading message whatever the result; only a non-null
                // result writes "FileId" into this activity's own intent, returns it with
                // Result.Ok and closes the activity.
                await _userFileService.UploadNewFile(FileType.Image, fileName, _fileExtension, _fileMimeType, _fileBytes, imageTextLanguage, ignoreTextInQuotes, result =>
                {
                    this.HideLoadingMessage();
                    if (result != null)
                    {
                        this.Intent.PutExtra("FileId", result.Id.ToString());
                        SetResult(Result.Ok, Intent);
                        Finish();
                    }
                }, null, creditsLimit);
            }
        }

        private bool IsValid()
        {
            var uiHelper = new UiValidationHelper(this);

            // Validation short-circuits: the language selector is checked only when the file name
            // passes.
            var isValid = uiHelper.ValidateRequiredField(_txtFileName);
            isValid = isValid && uiHelper.ValidateLanguageSelector(_spTextLanguage, _languages);
            return isValid;
        }

        private void RefreshValidStatus()
        {
            if (_initialized == false)
                return;

            _btnUpload.Enabled = IsValid();
        }

        private async Task InitializeSettings()
        {
            var settings = await _userService.GetUserSettings(false);
            if (settings != null)
            {
                // The saved default language is looked up in the adapter and that entry becomes
                // the selection; the quote checkbox also takes the saved default.
                int position = _languagesAdapter.GetPosition(settings.DefaultLanguage);
                _spTextLanguage.SetSelectedLanguage(_languagesAdapter[position]);
                
                _cbIgnoreTextInQuotes.Checked = settings.DefaultIgnoreTextInQuotes;
            }
        }

        /// <summary>
        /// Update layout based on the selected file
        /// </summary>
        internal override void UpdateLayoutValues()
        {
            _txtFileName.Text = _fileName;
            _btnUpload.Enabled = !string.IsNullOrEmpty(_fileName) && _fileBytes != null;
        }

        private void SpTextLanguageOnLanguageSelected(LanguageInfo language)
        {
            RefreshValidStatus();
        }
    }
}
