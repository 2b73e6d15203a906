/*
 * Runs the login screen. OnCreate binds the email and password fields and the buttons. OnResume
 * reads the current user's login status, and that cached status decides what Back does and whether
 * the sign-up prompt is shown. Sign-in and "register later" both go through RunAsyncOperation: the
 * work delegate blocks on a session task and stores its result, and the completion delegate then
 * opens MainActivity or shows a message.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using com.cynelin.co.app.AndroidServices;
using Cynelin.Mobile.Business;
using Cynelin.Shared.Domain;

namespace com.cynelin.co.app.Activities
{
    [Activity(Label = "XScan Login", Theme = "@style/XScan.Login", ScreenOrientation = ScreenOrientation.SensorPortrait)]
    public class LoginActivity : AuthenticationActivity
    {
        private Button _btnRegisterLater;
        private LinearLayout _layoutNewToUsRegister;

        /// <summary>
        /// Set on each resume from the session's current user, or Unknown when there is no user.
        /// OnBackPressed then reads it.
        /// </summary>
        private LoginStatus _userStatus;

        public override void OnBackPressed()
        {
            // Only Unknown and CouldRegisterLastime get the normal Back behaviour. Any other
            // unlisted status, such as EmailNotConfirmed or Blocked, sends the user to
            // MainActivity instead of leaving the screen.
            switch (_userStatus)
            {
                case LoginStatus.Registered:
                    // A registered user pressing Back closes every activity in the task, and the
                    // next line then ends the app's own process.
                    FinishAffinity();
                    Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
                    break;
                case LoginStatus.Unknown:
                case LoginStatus.CouldRegisterLastime:
                    base.OnBackPressed();
                    break;
                default:
                    StartActivity(new Intent(Application.Context, typeof(MainActivity)));
                    break;
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_login);
            var loginButton = FindViewById<Button>(Resource.Id.btn_login);
            var registerButton = FindViewById<Button>(Resource.Id.btn_register);
            var forgotPasswordButton = FindViewById<Button>(Resource.Id.btn_forgot_password);
            _btnRegisterLater = FindViewById<Button>(Resource.Id.btn_register_later);
            var btnLoginViaGoogle = FindViewById<ImageButton>(Resource.Id.btn_login_goggle);
            var btnLoginViaLinkedIn = FindViewById<ImageButton>(Resource.Id.btn_login_linkedin);
            _layoutNewToUsRegister = FindViewById<LinearLayout>(Resource.Id.layout_new_to_us_register);

            _edEmail = FindViewById<EditText>(Resource.Id.edEmail);
            _edPassword = FindViewById<EditText>(Resource.Id.edPassword);

            // Each field is checked when editing finishes in it, and both are checked again when
            // Login is clicked.
            _edEmail.SubscribeEditingFinished(ValidateEmail);
            _edPassword.SubscribeEditingFinished(ValidatePassword);

            loginButton.Click += Login_Click;
            btnLoginViaGoogle.Click += BtnLoginViaGoogle_Click;
            btnLoginViaLinkedIn.Click += BtnLoginViaLinkedIn_Click;
            forgotPasswordButton.Click += BtnForgotPassword_Click;
            registerButton.Click += BtnRegister_Click;
            _btnRegisterLater.Click += BtnRegisterLater_Click;

            // AdjustPan shifts the window so the focused field stays visible above the keyboard,
            // rather than resizing the layout.
            Window.SetSoftInputMode(SoftInput.AdjustPan);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // The status is re-read on every resume because it may have changed while another
            // screen, such as registration, was on top.
            _userStatus = SessionService.CurrentUser != null ? SessionService.CurrentUser.LoginStatus : LoginStatus.Unknown;
            // The sign-up prompt is shown only for statuses that are not listed here. Nothing in
            // this screen hides it again, so once shown it stays visible.
            switch (_userStatus)
            {
                case LoginStatus.Registered:
                case LoginStatus.CouldRegisterLastime:
                case LoginStatus.EmailNotConfirmed:
                case LoginStatus.Blocked:
                    break;
                default:
                    _layoutNewToUsRegister.Visibility = ViewStates.Visible;
                    break;
            }
        }

        private void Login_Click(object sender, EventArgs e)
        {
            // The && short-circuits, so an invalid email stops the password check and only the
            // email error appears.
            if (ValidateEmail() && ValidatePassword())
            {
                // This default holds until the work delegate overwrites it. Any result that is not
                // handled below, such as UnexpectedError, ends with no message at all.
                var result = AuthorizationResult.UnexpectedError;
                // The Result property blocks inside the work delegate until authorization
                // finishes. The outcome is read only in the completion delegate.
                RunAsyncOperation(GetString(Resource.String.logining), () => { result = SessionService.AuthorizeUser(_edEmail.Text, _edPassword.Text).Result; },
                    () =>
                    {
                        switch (result)
                        {
                            case AuthorizationResult.Authorized:
                                StartActivity(new Intent(Application.Context, typeof(MainActivity)));
                                break;
                            case AuthorizationResult.IncorrectCredentials:
                                _toastService.Value.ShowToastMessage(GetString(Resource.String.login_incorrect_user_credentials), false);
                                break;
                            case AuthorizationResult.EmailNotConfirmed:
                                _toastService.Value.ShowEmailNotConfirmedMessage();
                                break;
                        }
                    });
            }
        }

        private void BtnRegister_Click(object sender, EventArgs e)
        {
            var registerActivity = typeof(RegisterActivity);
            var intent = new Intent(Application.Context, registerActivity);
            StartActivity(intent);
        }

        private void BtnForgotPassword_Click(object sender, EventArgs e)
        {
            var passwordRecovery = typeof(PasswordRecoveryActivity);
            var intent = new Intent(Application.Context, passwordRecovery);
            StartActivity(intent);
        }

        private void BtnRegisterLater_Click(object sender, EventArgs e)
        {
            // Registration is postponed only from the confirm callback. Cancelling the prompt
            // leaves the user on the login screen.
            ShowPromptDialog(GetString(Resource.String.register_later_confirmation), () =>
            {
                var result = false;
                RunAsyncOperation(GetString(Resource.String.logining), () => { result = SessionService.PostponeRegistration().Result; },
                    () =>
                    {
                        // If the postponement returns false, nothing is tracked or opened, and the
                        // user stays here.
                        if (result)
                        {
                            _analyticsService.TrackUserSkipRegistration();
                            StartActivity(new Intent(Application.Context, typeof(MainActivity)));
                        }
                    });
            }, null, GetString(Resource.String.register_later), GetString(Resource.String.register_later_cancel));
        }

        private bool ValidateEmail()
        {
            // The validation helper decides whether the field is valid and returns that result.
            return _validationHelper.ValidateEmailField(_edEmail);
        }

        private bool ValidatePassword()
        {
            // An empty password fails this check and shows the password_cant_be_empty text.
            return _validationHelper.ValidateRequiredField(_edPassword, GetString(Resource.String.password_cant_be_empty));
        }
    }
}
