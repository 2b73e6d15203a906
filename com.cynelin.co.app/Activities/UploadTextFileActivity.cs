/*
 * Lets the user review a picked document, set its name, language, pages and a credit cap, and then
 * start its processing job. On every resume the file is read into memory, either from a content
 * URI passed in the intent or from TempCache, and then pre-uploaded with this activity passed as
 * the presenter. InitFileValues then takes the file id, page count, size and credit estimate,
 * shows or hides page selection, and fills the credit-limit spinner. Page edits and mode changes
 * keep the radio group and the text field in step through a reentrancy flag, and they start a
 * delayed credit recalculation through a timer. The upload button follows IsValid, and a
 * successful job returns the new file id to the caller.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using com.cynelin.co.app.Adapters;
using com.cynelin.co.app.AndroidServices;
using com.cynelin.co.app.CustomControls;
using BelneVik.Mobile.Business.Interfaces.PlatformSpecific;
using BelneVik.Mobile.Infrastructure;
using Cynelin.Mobile.Business.Helpers;
using Cynelin.Mobile.Business.Interfaces;
using Cynelin.Mobile.Business.Interfaces.Presenters;
using Cynelin.Mobile.Business.Interfaces.PlatformSpecific;
using Cynelin.Mobile.Domain;
using Cynelin.Mobile.Infrastructure;
using Cynelin.Shared.Domain;
using Cynelin.Shared.Domain.DTO;
using Cynelin.Shared.Domain.Exceptions;
using System.Timers;
using com.cynelin.co.app.Helpers.Validation;
using Android.Content.PM;

namespace com.cynelin.co.app.Activities
{
    [Activity(Label = "@string/UploadTextFile_UploadTextFile", Theme = "@style/XScan.Upload",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class UploadTextFileActivity : BaseAppCompatActivity, IDocumentUploadPresenter
    {
        /// <summary>
        /// Each service is resolved from the global container on first use rather than when the
        /// activity is built.
        /// </summary>
        private readonly Lazy<IUserFileService> _userFileService = new Lazy<IUserFileService>(() => GlobalContext.Container.Resolve<IUserFileService>());
        private readonly Lazy<IUserService> _userService = new Lazy<IUserService>(() => GlobalContext.Container.Resolve<IUserService>());
        private readonly Lazy<IToastService> _toastService = new Lazy<IToastService>(() => GlobalContext.Container.Resolve<IToastService>());
        private readonly Lazy<IJobService> _jobService = new Lazy<IJobService>(() => GlobalContext.Container.Resolve<IJobService>());
        private readonly Lazy<IUIThreadInvoker> _uiThreadInvoker = new Lazy<IUIThreadInvoker>(() => GlobalContext.Container.Resolve<IUIThreadInvoker>());

        private Stream _fileStream;
        private string _fileName;
        private string _fileExtension;
        private string _fileMimeType;

        private EditText _txtFileName;
        private Button _btnUpload;
        private EditText _txtPageNumbers;
        private TextView _tvSelectPages;
        private LinearLayout _layPagesSelection;
        /// <summary>
        /// First read from the intent, then replaced by the stream length or by the size passed to
        /// InitFileValues.
        /// </summary>
        protected int _fileSize;
        private ClearableAutoCompleteTextView _spTextLanguage;
        private LinearLayout _layoutDocumentFileLanguage;

        private LanguagesListAdapter _languagesAdapter;

        private TextView _tvUploadTextFileContentLengthDisclaimer;

        private RadioButton _radioSelectAllPages;
        private RadioButton _radioSelectSpecificPages;
        private RadioGroup _radioGroupPages;

        private List<LanguageInfo> _documentLanguages;
        private Guid _fileId;
        private int? _pagesCount;
        /// <summary>
        /// Set while this class changes the radio group or the page field itself, so the change
        /// handlers do not react to their own updates.
        /// </summary>
        private bool isManualModeChange;
        private LinearLayout _layoutUploadTextCreditsLimit;
        private TextView _tvCreditsWillBeUsed;

        private CheckBox _cbUploadDocumentIgnoreTextInQuotes;

        //for "RefreshCreditsNeeded" delay
        private System.Timers.Timer _timer;

        private Spinner _spUploadTextLimitCredits;
        private ArrayAdapter<string> _creditsLimitAdapter;
        private int _creditsWillBeUsed;
        private int _creditsLeftForUser;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_upload_text_file);
            SetSupportToolbar();
            _btnUpload = FindViewById<Button>(Resource.Id.UploadTextFile_XBtnUpload);
            _btnUpload.Click += BtnUpload_Click;

            _spTextLanguage = FindViewById<ClearableAutoCompleteTextView>(Resource.Id.UploadTextFile_SpTextLanguage);

            _documentLanguages = DocumentLanguages.SupportedLanguages.Select(l => new LanguageInfo(l.TwoSymbolKey, l.NativeName, l.EnglishName))
                .OrderBy(s => s.EnglishName).ToList();

            _languagesAdapter = new LanguagesListAdapter(_documentLanguages, this);
            _spTextLanguage.Adapter = _languagesAdapter;

            _layoutDocumentFileLanguage = FindViewById<LinearLayout>(Resource.Id.XtLayoutDocumentFileLanguage);
            _layPagesSelection = FindViewById<LinearLayout>(Resource.Id.XtLayoutPagesSelection);

            _layoutUploadTextCreditsLimit = FindViewById<LinearLayout>(Resource.Id.UploadText_Layout_Limit_Credits);

            _txtFileName = FindViewById<EditText>(Resource.Id.UploadTextFile_XTxtFileName);
            _txtPageNumbers = FindViewById<EditText>(Resource.Id.UploadTextFile_XTxtNumberOfPages);
            _tvSelectPages = FindViewById<TextView>(Resource.Id.UploadTextFile_TvSelectPagesText);
            _tvCreditsWillBeUsed = FindViewById<TextView>(Resource.Id.UploadTextFile_CreditsWillBe);

            _cbUploadDocumentIgnoreTextInQuotes = FindViewById<CheckBox>(Resource.Id.Upload_Text_Ignore_InQuotes);

            _spUploadTextLimitCredits = FindViewById<Spinner>(Resource.Id.spUploadTextLimitCredits);

            _txtPageNumbers.AfterTextChanged += TxtPageNumbersOnTextChanged;
            _txtFileName.AfterTextChanged += (sender, args) => RefreshValidStatus();
            _radioSelectAllPages = FindViewById<RadioButton>(Resource.Id.UploadTextFile_RbAllPages);
            _radioSelectSpecificPages = FindViewById<RadioButton>(Resource.Id.UploadTextFile_RbSpecificPages);
            _radioGroupPages = FindViewById<RadioGroup>(Resource.Id.UploadTextFile_RbGroupPagesOptions);
            _radioGroupPages.CheckedChange += (sender, args) => HandleModeChange(args.CheckedId);

            _tvUploadTextFileContentLengthDisclaimer = FindViewById<TextView>(Resource.Id.upload_text_file_disclaimer);
            // The disclaimer's layout text is a format string; its placeholder receives the split
            // symbol count.
            _tvUploadTextFileContentLengthDisclaimer.Text = string.Format(_tvUploadTextFileContentLengthDisclaimer.Text, Settings.DocumentSplitSymbolsCount);
        }

        /// <summary>
        /// This runs on every resume, so the file is read and pre-uploaded again each time. The
        /// loading message shown here is hidden in InitFileValues, or where opening the file fails.
        /// </summary>
        protected override async void OnPostResume()
        {
            base.OnPostResume();
            this.ShowLoadingMessage(null, OnCancelLoading);
            await InitializeUserLanguage();
            await InitializeView();
        }

        public async void InitFileValues(Guid fileId, int wordsCount, int? pagesCount, int fileSize, int creditsWillBeUsed)
        {
            _creditsWillBeUsed = creditsWillBeUsed;
            _fileId = fileId;
            _pagesCount = pagesCount;
            _fileSize = fileSize;

            var creditsNeededFormat = GetString(Resource.String.credits_needed_formatter);
            _tvCreditsWillBeUsed.Text = string.Format(creditsNeededFormat, creditsWillBeUsed);
            // A page count above one shows page selection and hides the credit limit. One page, or
            // no count at all (null is taken as 0), shows the credit limit instead.
            if (_pagesCount.GetValueOrDefault(0) > 1)
            {
                _layPagesSelection.Visibility = ViewStates.Visible;
                // The label's current text serves as the format and receives the page count.
                _tvSelectPages.Text = string.Format(_tvSelectPages.Text, _pagesCount.GetValueOrDefault(0));

                _layoutUploadTextCreditsLimit.Visibility = ViewStates.Gone;
            }
            else
            {
                _layPagesSelection.Visibility = ViewStates.Gone;
                _layoutUploadTextCreditsLimit.Visibility = ViewStates.Visible;
            }

            _creditsLeftForUser = await _userService.Value.GetUserBillingInfo();
            var selectLimitItem = GetString(Resource.String.creditsLimitSpinnerItemSelect);
            // The first entry is a non-numeric prompt, which BtnUpload_Click reads as "no limit".
            var list = new List<String> {selectLimitItem};
            // Options are added in list order until one exceeds the smaller of the credits left
            // and the credits needed. For example, options 10, 50 and 100 with 80 credits left and
            // 60 needed add 10 and 50, and the loop stops at 100.
            for (int i = 0; i < Settings.CreditsLimitOptions.Count && Settings.CreditsLimitOptions[i] <= Math.Min(_creditsLeftForUser, _creditsWillBeUsed); i++)
            {
                list.Add(Settings.CreditsLimitOptions[i].ToString());
            }

            _creditsLimitAdapter = new ArrayAdapter<string>(BaseContext, Resource.Layout.support_simple_spinner_dropdown_item, list);
            _spUploadTextLimitCredits.Adapter = _creditsLimitAdapter;
            this.HideLoadingMessage();
        }

        private async Task InitializeView()
        {
            string uri = string.Empty;
            try
            {
                _fileName = Intent.GetStringExtra("FileName");
                _fileSize = Intent.GetIntExtra("FileSize", 0);
                _fileMimeType = Intent.GetStringExtra("FileMimeType");
                _fileExtension = Intent.GetStringExtra("FileExtension");
                uri = Intent.GetStringExtra("FileDataUri");

                // With a URI, the content is copied into a MemoryStream so its length is known and
                // it can be read again later. The copy leaves the position at the end, which
                // GetFileBytes resets.
                if (uri != null)
                {
                    _fileSize = Intent.GetIntExtra("FileSize", 0);
                    using (var stream = BaseContext.ContentResolver.OpenInputStream(Android.Net.Uri.Parse(uri)))
                    {
                        _fileStream = new MemoryStream();
                        stream.CopyTo(_fileStream);
                    }
                }
                else
                {
                    // Without a URI, the cached stream is used and the size comes from its length.
                    _fileStream = TempCache.MediaFile;
                    _fileSize = (int) _fileStream.Length;
                }

                UpdateLayoutValues();
            }
            catch (UnsupportedFileFormatException)
            {
                _toastService.Value.ShowWarningMessage(_fileExtension + " files are not support by application. Use doc, docx, txt, pdf");
                this.HideLoadingMessage();

                return;
            }
            catch (Exception ex)
            {
                var error = "Unable to open file from the location. Try to download it and open using Standard File Manager";

                _logger.Value.LogError("Unable to open file from the location: " + uri + " - " + ex, false);

                _toastService.Value.ShowWarningMessage(error);
                this.HideLoadingMessage();

                return;
            }

            // The whole file goes to the pre-upload as one byte array, with this activity passed
            // as the presenter.
            await _userFileService.Value.PreUploadNewFile(FileType.Document, _fileName, _fileExtension, GetFileBytes(), _fileMimeType, this);

        }

        private void BtnUpload_Click(object sender, EventArgs e)
        {
            // Validity is checked again on click. The guards below return without any message on
            // an empty name, no stream, or a size above the allowed size.
            if (IsValid())
            {
                var newName = _txtFileName.Text;

                if (string.IsNullOrEmpty(newName))
                    return;

                if (_fileStream == null)
                    return;

                if (_fileSize > Settings.DocumentAllowedSize)
                    return;

                var ignoreTextInQuotes = _cbUploadDocumentIgnoreTextInQuotes.Checked;
                var language = _spTextLanguage.SelectedLanguage?.EnglishName;

                int? creditsLimitForPages = null;
                // The prompt entry fails to parse, so no limit is sent; any numeric entry becomes
                // the credit cap.
                if (Int32.TryParse(_spUploadTextLimitCredits.SelectedItem.ToString(), out int limitValue))
                {
                    creditsLimitForPages = limitValue;
                }

                var allPages = _radioGroupPages.CheckedRadioButtonId == Resource.Id.UploadTextFile_RbAllPages;
                var pages = PageParser.GetPageNumbers(allPages, _txtPageNumbers.Text);
                var pagesList = pages.ToList();

                this.ShowLoadingMessage();
                // The callback always hides the loading message. Only a non-null result writes the
                // new id into the activity's own Intent, returns Ok and closes; a null result
                // leaves the screen open.
                _jobService.Value.StartDocumentProcessingTask(_fileId, newName, _fileMimeType, pagesList, language, ignoreTextInQuotes, creditsLimitForPages, result =>
                {
                    this.HideLoadingMessage();
                    if (result != null)
                    {
                        Intent.PutExtra("FileId", result.Id.ToString());
                        SetResult(Result.Ok, Intent);
                        Finish();
                    }
                });
            }
        }

        private byte[] GetFileBytes()
        {
            // The array is sized to the whole stream, and the position is rewound first because
            // copying into the stream left it at the end.
            var fileBytes = new byte[_fileStream.Length];
            _fileStream.Position = 0;
            _fileStream.Read(fileBytes, 0, fileBytes.Length);
            return fileBytes;
        }

        private void UpdateLayoutValues()
        {
            _txtFileName.Text = _fileName;

            if (!string.IsNullOrEmpty(_fileName))
            {
                // The language picker is shown only for pdf files, and IsValid checks the language
                // only while the picker is visible.
                DocumentFormat format = ExtensionParser.GetFormatFromExtension(_fileName);
                _layoutDocumentFileLanguage.Visibility = format == DocumentFormat.pdf
                    ? ViewStates.Visible
                    : ViewStates.Gone;
            }

            RefreshValidStatus();
        }

        private void RefreshValidStatus()
        {
            _btnUpload.Enabled = IsValid();
        }

        private bool IsValidPagesSelection()
        {
            bool isSelectedAllPages = _radioGroupPages.CheckedRadioButtonId == Resource.Id.UploadTextFile_RbAllPages;
            var pages = PageParser.GetPageNumbers(isSelectedAllPages, _txtPageNumbers.Text);

            // With no page count yet, such as before InitFileValues has run, any page selection
            // passes.
            if (!_pagesCount.HasValue)
            {
                return true;
            }

            if (isSelectedAllPages)
            {
                return true;
            }

            var helper = new UiValidationHelper(this);
            return helper.ValidatePagesSelection(pages, _pagesCount.Value, _txtPageNumbers);
        }

        private bool IsValid()
        {
            var helper = new UiValidationHelper(this);

            // Language selection is required only while its layout is visible.
            var isValidLang = _layoutDocumentFileLanguage.Visibility != ViewStates.Visible ||
                              helper.ValidateLanguageSelector(_spTextLanguage, _documentLanguages);

            return isValidLang && helper.ValidateRequiredField(_txtFileName) &&
                   IsValidPagesSelection();
        }

        private async Task InitializeUserLanguage()
        {
            var settings = await _userService.Value.GetUserSettings();
            if (settings != null)
            {
                // Selects the user's default language and sets the quotes checkbox from the
                // settings; with no settings both keep their current values.
                var position = _languagesAdapter.GetPosition(settings.DefaultLanguage);
                _spTextLanguage.SetSelectedLanguage(_languagesAdapter[position]);
                _cbUploadDocumentIgnoreTextInQuotes.Checked = settings.DefaultIgnoreTextInQuotes;
            }
        }

        private void TxtPageNumbersOnTextChanged(object o, AfterTextChangedEventArgs afterTextChangedEventArgs)
        {
            // A non-empty page list switches the mode to specific pages. The flag stops
            // HandleModeChange from reacting to that switch, so the field is not refocused and the
            // button is not disabled.
            if (!isManualModeChange && !string.IsNullOrEmpty(_txtPageNumbers.Text))
            {
                isManualModeChange = true;
                _radioGroupPages.Check(Resource.Id.UploadTextFile_RbSpecificPages);
                isManualModeChange = false;
                // The recalculation runs only here, after a non-empty entry made outside the flag;
                // the validity refresh below runs for every edit.
                RefreshCreditsNeeded();
            }

            RefreshValidStatus();
        }

        private void HandleModeChange(int argsCheckedId)
        {
            if (!isManualModeChange)
            {
                if (argsCheckedId == Resource.Id.UploadTextFile_RbAllPages)
                {
                    // Clearing the field under the flag stops the text handler from switching the
                    // mode back to specific pages.
                    isManualModeChange = true;
                    _txtPageNumbers.Text = String.Empty;
                    isManualModeChange = false;
                    RefreshCreditsNeeded();
                    RefreshValidStatus();
                    _txtPageNumbers.Enabled = false;
                }
                else
                {
                    _txtPageNumbers.Enabled = true;
                    _txtPageNumbers.RequestFocusFromTouch();
                    _txtPageNumbers.ShowKeyBoard();
                    // Upload stays disabled until pages are typed, because each edit re-runs
                    // validation through the text handler.
                    _btnUpload.Enabled = false;
                }
            }
        }

        private void OnCancelLoading()
        {
            // Cancelling the loading message hands Canceled back to the caller and closes the
            // activity.
            this.HideLoadingMessage();
            SetResult(Result.Canceled, Intent);
            Finish();
        }

        private void RefreshCreditsNeeded()
        {
            // The one-shot timer is created on first use. Each later call restarts the 1200 ms
            // countdown, so only the last change in a burst reaches the service. For example,
            // changes at 0, 500 and 1000 ms give one recalculation at about 2200 ms.
            if (_timer == null)
            {
                _timer = new System.Timers.Timer(1200) {AutoReset = false};
                _timer.Elapsed += TimerOnElapsed;
            }
            else
            {
                _timer.Stop();
            }

            _timer.Start();
        }

        private void TimerOnElapsed(object sender, ElapsedEventArgs e)
        {
            // Elapsed fires on a thread-pool thread, so reading and updating the views is sent to
            // the UI thread.
            _uiThreadInvoker.Value.InvokeOnUIThread(async () =>
            {
                var allPages = _radioGroupPages.CheckedRadioButtonId == Resource.Id.UploadTextFile_RbAllPages;
                var pages = PageParser.GetPageNumbers(allPages, _txtPageNumbers.Text);
                var pagesList = pages.ToList();
                var ignoreTextInQuotes = _cbUploadDocumentIgnoreTextInQuotes.Checked;

                var creditsNeededFormat = GetString(Resource.String.credits_needed_formatter);
                // Shows "..." while the recalculation is pending, then the credit count the
                // service returns.
                _tvCreditsWillBeUsed.Text = string.Format(creditsNeededFormat, "...");
                var credits = await _userFileService.Value.RecalculateCreditsForPages(_fileId, pagesList, ignoreTextInQuotes);
                _tvCreditsWillBeUsed.Text = string.Format(creditsNeededFormat, credits);
            });
        }
    }
}
