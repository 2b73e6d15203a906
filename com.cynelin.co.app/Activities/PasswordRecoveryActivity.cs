// Written for the build: asks the server to send a password recovery mail.
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using com.cynelin.co.app.AndroidServices;
using Cynelin.Mobile.Business;

namespace com.cynelin.co.app.Activities
{
    [Activity(Label = "@string/Login_ForgotPassword", Theme = "@style/XScan.Login", ScreenOrientation = ScreenOrientation.SensorPortrait)]
    public class PasswordRecoveryActivity : BaseAppCompatActivity
    {
        private EditText _edEmail;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_password_recovery);
            SetSupportToolbar();

            _edEmail = FindViewById<EditText>(Resource.Id.edPasswordRecoveryEmail);
            FindViewById<Button>(Resource.Id.btnPasswordRecoverySubmit).Click += Submit_Click;
        }

        /// <summary>
        /// Nothing is sent while the email field fails validation.
        /// </summary>
        private async void Submit_Click(object sender, EventArgs e)
        {
            if (!_validationHelper.ValidateEmailField(_edEmail))
            {
                return;
            }

            this.ShowLoadingMessage();
            // The loading message is anchored to this activity and hidden as soon as the call
            // returns.
            bool submitted = await SessionService.SubmitPasswordRecovery(_edEmail.Text);
            this.HideLoadingMessage();

            // On success a toast confirms the mail and the screen closes; on false the screen
            // stays open so the user can try again.
            if (submitted)
            {
                _toastService.Value.ShowToastMessage(GetString(Resource.String.PasswordRecoveryMailSent));
                Finish();
            }
        }
    }
}
