// Written for the build: the user's profile, photo and log out.
using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using BelneVik.Mobile.Infrastructure;
using com.cynelin.co.app.Adapters;
using com.cynelin.co.app.AndroidServices;
using Cynelin.Mobile.Business;
using Cynelin.Mobile.Business.Interfaces;
using Cynelin.Shared.Domain;
using Xamarin.Essentials;

namespace com.cynelin.co.app.Activities
{
    [Activity(Label = "@string/navProfile", Theme = "@style/XScan.Settings", ScreenOrientation = ScreenOrientation.SensorPortrait)]
    public class ProfileActivity : BaseAppCompatActivity
    {
        /// <summary>
        /// Resolved from the global container when Android constructs the activity.
        /// </summary>
        private readonly IUserService _userService = GlobalContext.Container.Resolve<IUserService>();

        private EditText _edName, _edEmail, _edTitle, _edUsn, _edInstitution, _edNewPassword;
        private Spinner _spTitleKind;
        private CheckBox _cbShowEducationInfo;
        /// <summary>
        /// Keys are TitleKind names as strings and values are their localised labels, so the
        /// selected key can be parsed back into the enum on save.
        /// </summary>
        private KeyValueAdapter _titleKindAdapter;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_profile);
            SetSupportToolbar();

            _edName = FindViewById<EditText>(Resource.Id.edProfileName);
            _edEmail = FindViewById<EditText>(Resource.Id.edProfileEmail);
            _edTitle = FindViewById<EditText>(Resource.Id.edProfileTitle);
            _edUsn = FindViewById<EditText>(Resource.Id.edProfileUsn);
            _edInstitution = FindViewById<EditText>(Resource.Id.edProfileInstitution);
            _edNewPassword = FindViewById<EditText>(Resource.Id.edProfileNewPassword);
            _spTitleKind = FindViewById<Spinner>(Resource.Id.spProfileTitleKind);
            _cbShowEducationInfo = FindViewById<CheckBox>(Resource.Id.cbProfileShowEducationInfo);

            // Each mapping entry keeps its key and replaces its string resource id with the
            // localised text from GetString.
            _titleKindAdapter = new KeyValueAdapter(
                TitleKindToResourceMapping.TitleKindsMapping.ToDictionary(m => m.Key, m => GetString(m.Value)), this);
            _spTitleKind.Adapter = _titleKindAdapter;

            // The fields are filled from the session's current user, so a user must be logged in
            // when this screen opens.
            var user = SessionService.CurrentUser;
            _edName.Text = user.Name;
            _edEmail.Text = user.Email;
            _edTitle.Text = user.Title;
            _edUsn.Text = user.USN;
            _edInstitution.Text = user.InstitutionName;
            _cbShowEducationInfo.Checked = user.ShowEducationInfoInReport;
            // When the user's title kind is not among the keys, GetPosition gives a negative
            // position, and Math.Max turns it into 0, the first entry; for example, -1 becomes 0.
            _spTitleKind.SetSelection(Math.Max(0, _titleKindAdapter.GetPosition(user.TitleKind.ToString())));

            FindViewById<Button>(Resource.Id.btnProfileSave).Click += Save_Click;
            FindViewById<Button>(Resource.Id.btnProfileChangePhoto).Click += ChangePhoto_Click;
            FindViewById<Button>(Resource.Id.btnProfileLogout).Click += Logout_Click;
        }

        private async void Save_Click(object sender, EventArgs e)
        {
            // The checks short-circuit in order and stop at the first failing field; the new
            // password is validated only when something was typed, because an empty field means
            // the password stays as it is.
            if (!_validationHelper.ValidateRequiredField(_edName, GetString(Resource.String.Profile_Name))
                || !_validationHelper.ValidateEmailField(_edEmail)
                || !_validationHelper.ValidateTitleKindSpinner(_spTitleKind)
                || (!string.IsNullOrEmpty(_edNewPassword.Text) && !_validationHelper.ValidatePasswordField(_edNewPassword)))
            {
                return;
            }

            // The key at the selected position is an enum name and is parsed back into TitleKind;
            // the spinner check above runs first.
            var titleKind = Enum.Parse<TitleKind>(_titleKindAdapter[_spTitleKind.SelectedItemPosition]);
            try
            {
                this.ShowLoadingMessage(GetString(Resource.String.Profile_Saving));
                // An empty new password is sent as null.
                var response = await _userService.SaveUserProfile(_edName.Text, _edTitle.Text, _edEmail.Text,
                    string.IsNullOrEmpty(_edNewPassword.Text) ? null : _edNewPassword.Text, titleKind,
                    _edUsn.Text, _edInstitution.Text, _cbShowEducationInfo.Checked);

                // A toast appears only for Success; any other result shows no message here.
                if (response.Result == UpdateProfileResult.Success)
                {
                    _toastService.Value.ShowToastMessage(GetString(Resource.String.ProfileUpdated));
                }
            }
            catch (Exception ex)
            {
                _logger.Value.LogException(ex, true);
            }
            finally
            {
                // The finally block hides the loading message after success, failure or an
                // exception.
                this.HideLoadingMessage();
            }
        }

        private async void ChangePhoto_Click(object sender, EventArgs e)
        {
            try
            {
                // A cancelled pick returns null and the method ends without uploading anything;
                // the finally block still calls HideLoadingMessage.
                var photo = await MediaPicker.PickPhotoAsync();
                if (photo == null)
                {
                    return;
                }

                byte[] bytes;
                // The whole photo is read into memory, and both streams are closed before the
                // loading message appears and the upload starts.
                using (var photoStream = await photo.OpenReadAsync())
                using (var memoryStream = new MemoryStream())
                {
                    await photoStream.CopyToAsync(memoryStream);
                    bytes = memoryStream.ToArray();
                }

                this.ShowLoadingMessage();
                // A null or empty URL means no toast is shown.
                var photoUrl = await _userService.UploadNewAvatar(photo.FileName, bytes);
                if (!string.IsNullOrEmpty(photoUrl))
                {
                    _toastService.Value.ShowToastMessage(GetString(Resource.String.ProfileUpdated));
                }
            }
            catch (Exception ex)
            {
                _logger.Value.LogException(ex, true);
            }
            finally
            {
                this.HideLoadingMessage();
            }
        }

        private async void Logout_Click(object sender, EventArgs e)
        {
            // After logout the login screen opens and this screen finishes.
            await SessionService.LogoutAsync();
            StartActivity(new Intent(this, typeof(LoginActivity)));
            Finish();
        }
    }
}
