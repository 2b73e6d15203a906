/*
 * Lets the user upload either pasted plain text or a URL as a ".txt" file through the user file
 * service and returns the new file id to the caller. A radio group switches between the two modes
 * by showing only the matching input field. When the upload button is pressed, the form is
 * validated for the current mode, the chosen content is encoded into a byte buffer and sent off in
 * a background task. A successful upload finishes the activity with Result.Ok and a "FileId"
 * extra.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using com.cynelin.co.app.AndroidServices;
using com.cynelin.co.app.Helpers.Validation;
using BelneVik.Mobile.Infrastructure;
using Cynelin.Mobile.Business.Interfaces;
using Cynelin.Mobile.Business.Interfaces.PlatformSpecific;
using Cynelin.Mobile.Domain;
using Cynelin.Shared.Domain;

namespace com.cynelin.co.app.Activities
{
    [Activity(Label = "@string/UploadTextFile_UploadTextFile", Theme = "@style/XScan.Upload", ScreenOrientation = Android.Content.PM.ScreenOrientation.SensorPortrait)]
    public class UploadUrlActivity : BaseAppCompatActivity
    {
        private IUserFileService _userFileService = GlobalContext.Container.Resolve<IUserFileService>();
        private IUserService _userService = GlobalContext.Container.Resolve<IUserService>();
        private EditText _txtFileName;
        private Button _btnUpload;
        private string _fileExtension;
        private string _fileMimeType;
        private RadioButton _radioUploadPlain;
        private RadioButton _radioUploadUrl;
        private RadioGroup _radioGroupUrlText;
        private EditText _txtUploadPlainTextToCheck;
        private EditText _txtUploadUrlToCheck;
        private TextView _tvUploadUrlDisclaimer;

        private const int PickDocumentId = 2003;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.Upload_Url);

            SetSupportToolbar();

            _radioGroupUrlText = FindViewById<RadioGroup>(Resource.Id.radioGroupUrlText);
            _radioUploadUrl = FindViewById<RadioButton>(Resource.Id.radio_upload_url_to_check);
            _radioUploadPlain = FindViewById<RadioButton>(Resource.Id.radio_upload_plain_text_to_check);
            _tvUploadUrlDisclaimer = FindViewById<TextView>(Resource.Id.upload_url_disclaimer);
            _txtUploadPlainTextToCheck = FindViewById<EditText>(Resource.Id.et_upload_plain_text_to_check);
            _txtUploadUrlToCheck = FindViewById<EditText>(Resource.Id.et_upload_url_to_check);
            // Visibility of the mode-specific fields follows the radio selection whenever it
            // changes.
            _radioGroupUrlText.CheckedChange += (sender, args) => HandleModeChange(args.CheckedId);

            _btnUpload = FindViewById<Button>(Resource.Id.UploadUrlActivity_btnUpload);
            _btnUpload.Click += BtnUpload_Click;

            _txtFileName = FindViewById<EditText>(Resource.Id.UploadUrlActivity_txt_filename);
            // The disclaimer text from the layout is used as a format string, so its placeholder
            // receives the document split symbol count.
            _tvUploadUrlDisclaimer.Text = string.Format(_tvUploadUrlDisclaimer.Text, Cynelin.Mobile.Infrastructure.Settings.DocumentSplitSymbolsCount);
        }

        protected override async void OnResume()
        {
            base.OnResume();

            // Runs on every resume; the button is enabled only after the user settings request
            // completes.
            await InitializeView();
        }

        private async Task InitializeView()
        {
            // The settings result is discarded and only the awaited request itself matters here.
            await _userService.GetUserSettings(false);

            _btnUpload.Enabled = true;
        }

        /// <summary>
        /// Raised when radio buttons for modes change
        /// </summary>
        private void HandleModeChange(int argsCheckedId)
        {
            // The URL field and its disclaimer are visible only in URL mode, and the plain text
            // field only in plain text mode; any other id hides all three.
            _txtUploadUrlToCheck.Visibility = argsCheckedId == Resource.Id.radio_upload_url_to_check ? ViewStates.Visible : ViewStates.Gone;
            _tvUploadUrlDisclaimer.Visibility = argsCheckedId == Resource.Id.radio_upload_url_to_check ? ViewStates.Visible : ViewStates.Gone;
            _txtUploadPlainTextToCheck.Visibility = argsCheckedId == Resource.Id.radio_upload_plain_text_to_check ? ViewStates.Visible : ViewStates.Gone;
        }

        private void BtnUpload_Click(object sender, EventArgs e)
        {
            if (IsValid())
            {
                var fileName = _txtFileName.Text;
                if (string.IsNullOrEmpty(fileName))
                {
                    return;
                }

                // The loading message is shown before the content is read and stays up until the
                // upload callback hides it.
                var toastService = GlobalContext.Container.Resolve<IToastService>();
                toastService.ShowLoadingMessage(this, GetString(Resource.String.UrlFileService_Uploading_Message), null);

                FileType fileType;
                string saveContent;

                //check the mode and upload based on it
                if (_radioUploadPlain.Checked)
                {
                    // Plain text mode uploads the typed text; otherwise the URL text is uploaded
                    // as the content with the Url file type.
                    fileType = FileType.PlainText;
                    saveContent = _txtUploadPlainTextToCheck.Text;
                }
                else
                {
                    fileType = FileType.Url;
                    saveContent = _txtUploadUrlToCheck.Text;
                }

                byte[] txtBuffer;

                //generate buffer based on the content
                using (var txtStream = new MemoryStream())
                {
                    // StreamWriter encodes as UTF-8 by default, and Flush pushes the written text
                    // into the memory stream before its bytes are copied.
                    using (var writer = new StreamWriter(txtStream))
                    {
                        writer.Write(saveContent);
                        writer.Flush();
                        txtStream.Position = 0;
                    }

                    // MemoryStream.ToArray copies the whole buffer regardless of position and
                    // still works after the writer has closed the stream.
                    txtBuffer = txtStream.ToArray();
                }

                _fileExtension = ".txt";
                // Both modes are stored as ".txt", so the MIME type is always looked up from that
                // extension.
                _fileMimeType = Cynelin.Shared.Domain.MimeTypeMap.GetMimeTypeFromFileName(_fileExtension);

                // The upload call runs inside a Task started with Start, so the click handler
                // returns without waiting for it.
                new Task(() =>
                {
                    // No text language, no quote ignoring and no credits limit are sent for text
                    // and URL uploads.
                    _userFileService.UploadNewFile(fileType, fileName, _fileExtension, _fileMimeType, txtBuffer, null, false, result =>
                    {
                        toastService.HideLoadingMessage(this);
                        // Only a non-null result returns "FileId" to the caller and closes the
                        // activity; otherwise it stays open.
                        if (result != null)
                        {
                            this.Intent.PutExtra("FileId", result.Id.ToString());
                            SetResult(Result.Ok, Intent);
                            Finish();
                        }
                    }, null, null).RunSynchronously();
                }).Start();
            }
        }

        private bool IsValid()
        {
            var uiHelper = new UiValidationHelper(this);
            // Checks stop at the first failure: the file name comes first, then the field
            // belonging to the checked mode.
            var isValid = uiHelper.ValidateRequiredField(_txtFileName);


            if (!isValid)
            {
                return false;
            }

            // A URL must pass URL validation, not just be non-empty.
            if (_radioUploadUrl.Checked)
            {
                isValid = uiHelper.ValidateUrlField(_txtUploadUrlToCheck);
            }

            if (!isValid)
            {
                return false;
            }

            // If neither radio button is checked, only the file name has been validated when this
            // method returns true.
            if (_radioUploadPlain.Checked)
            {
                isValid = uiHelper.ValidateRequiredField(_txtUploadPlainTextToCheck);
            }

            if (!isValid)
            {
                return false;
            }

            return true;
        }
    }
}
