/*
 * Collects name, email and password for a new account, checks each field when editing on it ends,
 * and rates password strength on every keystroke. Pressing register validates all three fields. It
 * then runs registration and, on success, token authorization on a worker thread, and returns to
 * the UI thread to navigate or show an error. The Google and LinkedIn buttons are shown only while
 * the current session is Offline, a status refreshed on each resume. Cancel and an
 * unconfirmed-email result both lead to the login screen.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.cynelin.co.app.AndroidServices;
using BelneVik.Mobile.Infrastructure;
using Cynelin.Mobile.Business;
using Cynelin.Mobile.Business.Interfaces.PlatformSpecific;
using Cynelin.Mobile.Services;
using Cynelin.Shared.Domain;

namespace com.cynelin.co.app.Activities
{
    [Activity(Label = "Register", Theme = "@style/XScan.Login", ScreenOrientation = ScreenOrientation.SensorPortrait)]
    public class RegisterActivity : AuthenticationActivity
    {
        private EditText _edName;
        private TextView _tvPasswordComplexity;
        private LinearLayout _layoutPasswordComplexity;
        private LinearLayout _layoutLoginButtons;
        /// <summary>
        /// Login status captured in OnResume; it is used only to decide whether the alternative
        /// login buttons are visible.
        /// </summary>
        private LoginStatus _userStatus;
        private ProgressBar _progressPasswordComplexity;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.activity_register);

            var registerButton = this.FindViewById<Button>(Resource.Id.registerBtnRegister);
            var cancelButton = this.FindViewById<Button>(Resource.Id.registerBtnCancel);

            _edName = this.FindViewById<EditText>(Resource.Id.registerEtName);
            _edEmail = FindViewById<EditText>(Resource.Id.registerEtEmail);
            _edPassword = FindViewById<EditText>(Resource.Id.registerEtPassword);
            _tvPasswordComplexity = this.FindViewById<TextView>(Resource.Id.registerTvComplexity);
            _layoutPasswordComplexity = this.FindViewById<LinearLayout>(Resource.Id.registerLayoutComplexity);
            ImageButton btnLoginViaGoogle = this.FindViewById<ImageButton>(Resource.Id.registerBtnLoginGoogle);
            ImageButton btnLoginViaLinkedIn = this.FindViewById<ImageButton>(Resource.Id.registerBtnLoginLinkedIn);
            _progressPasswordComplexity = this.FindViewById<ProgressBar>(Resource.Id.registerProgressComplexity);
            _layoutLoginButtons = this.FindViewById<LinearLayout>(Resource.Id.registerLayoutLoginButtons);
            registerButton.Click += BtnRegister_Click;
            cancelButton.Click += BtnRegisterCancel_Click;
            btnLoginViaGoogle.Click += BtnLoginViaGoogle_Click;
            btnLoginViaLinkedIn.Click += BtnLoginViaLinkedIn_Click;
            
            _edEmail.SubscribeEditingFinished(ValidateEmail);
            // The strength indicator follows every text change, while the password's own
            // validation runs only when editing finishes.
            _edPassword.TextChanged += (_, __) =>
            {
                CheckPasswordComplexity();
            };
            _edPassword.SubscribeEditingFinished(ValidatePassword);
            _edName.SubscribeEditingFinished(ValidateName);
            // AdjustResize makes the window resize for the soft keyboard instead of the keyboard
            // covering the lower fields.
            this.Window.SetSoftInputMode(SoftInput.AdjustResize);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // A missing current user counts as NotLoggedIn, so LoginStatus is never read from
            // null.
            _userStatus = SessionService.CurrentUser != null ? SessionService.CurrentUser.LoginStatus : LoginStatus.NotLoggedIn;
            // Only an Offline session shows the alternative login buttons; every other status
            // hides them with Gone, which also frees their layout space.
            _layoutLoginButtons.Visibility = (_userStatus == LoginStatus.Offline) ? ViewStates.Visible : ViewStates.Gone;
        }

        private void BtnRegister_Click(object sender, EventArgs e)
        {
            // IsValid stops at the first failing field, so a bad email, for example, leaves
            // password and name unchecked until the next attempt.
            if (IsValid())
            {
                var toastService = GlobalContext.Container.Resolve<IToastService>();

                toastService.ShowLoadingMessage(this, GetString(Resource.String.registeringUser));

                var loginResult = AuthorizationResult.Undefined;
                var result = RegistrationResult.Undefined;
                // The service calls block on Result here, but on a worker thread, so the UI thread
                // stays free while the loading message shows; login by token is tried only after a
                // Success registration.
                Task.Factory.StartNew(() =>
                {
                    var userTask = SessionService.RegisterUser(_edEmail.Text, _edPassword.Text, _edName.Text);
                    result = userTask.Result;
                    if (result == RegistrationResult.Success)
                    {
                        var loginTask = SessionService.AuthorizeUserByToken();
                        loginResult = loginTask.Result;
                    }
                }).ContinueWith(t =>
                {
                    // The continuation runs on the synchronization context captured at the click,
                    // the UI thread, so it may touch views and start activities. A fault is
                    // logged, and result keeps the value it had when the exception struck: if
                    // RegisterUser threw, it is still Undefined, no case matches and only the
                    // loading message is hidden.
                    if (t.IsFaulted)
                        _logger.Value.LogException(t.Exception.GetBaseException(), true);
                    switch (result)
                    {
                        case RegistrationResult.Success:
                            // A registration that succeeds while token login fails or throws
                            // leaves the user on this screen with no message.
                            if (loginResult == AuthorizationResult.Success)
                                this.StartActivity(new Intent(Application.Context, typeof(MainActivity)));
                            break;
                        case RegistrationResult.Error:
                            toastService.ShowToastMessage(GetString(Resource.String.errorRegistration3), false);
                            break;
                        // NotConfirmed shows the confirmation notice and then moves to the login
                        // screen.
                        case RegistrationResult.NotConfirmed:
                            _toastService.Value.ShowEmailNotConfirmedMessage();
                            GoToLoginActivity();
                            break;
                    }
                    // Reached after every branch, including an unmatched Undefined result, so the
                    // loading message never stays up.
                    toastService.HideLoadingMessage(this);
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        private bool IsValid()
        {
            return ValidateEmail() && ValidatePassword() && ValidateName();
        }

        private void BtnRegisterCancel_Click(object sender, EventArgs e)
        {
            GoToLoginActivity();
        }

        private void GoToLoginActivity()
        {
            Intent loginIntent = new Intent(Application.Context, typeof(LoginActivity));
            StartActivity(loginIntent);
        }

        #region Validation

        private bool ValidateEmail()
        {
            return _validationHelper.ValidateEmailField(_edEmail);
        }

        private bool ValidatePassword()
        {
            // Refreshing the indicator here keeps it in step with the final text even if no
            // TextChanged event fired.
            CheckPasswordComplexity();
            return _validationHelper.ValidatePasswordField(_edPassword);
        }

        private bool ValidateName()
        {
            return _validationHelper.ValidateRequiredField(_edName, GetString(Resource.String.name_required));
        }

        /// <summary>
        /// Maps the advisor's score to the indicator. Blank hides the row with Invisible, which
        /// keeps its space, while Weak, Medium and Strong each set their own tint and label and
        /// show the row. The score's numeric value then becomes the bar's progress in every case,
        /// the default one included.
        /// </summary>
        private void CheckPasswordComplexity()
        {
            var score = PasswordAdvisor.CheckStrength(_edPassword.Text);
            switch (score)
            {
                case PasswordScore.Blank:
                    _layoutPasswordComplexity.Visibility = ViewStates.Invisible;
                    break;
                case PasswordScore.Weak:
                    _progressPasswordComplexity.ProgressTintList = Android.Content.Res.ColorStateList.ValueOf(Color.Rgb(218, 90, 90));
                    _layoutPasswordComplexity.Visibility = ViewStates.Visible;
                    _tvPasswordComplexity.Text = GetString(Resource.String.password_strength_4);
                    // Text is reassigned before the emoji is appended, so repeated calls never
                    // stack emojis; the emoji is added only on Android 7.0 (API 24) and later.
                    if (Build.VERSION.SdkInt >= BuildVersionCodes.N)
                        _tvPasswordComplexity.Text += " 🤔";
                    break;
                case PasswordScore.Medium:
                    _progressPasswordComplexity.ProgressTintList = Android.Content.Res.ColorStateList.ValueOf(Color.Rgb(255, 192, 0));
                    _layoutPasswordComplexity.Visibility = ViewStates.Visible;
                    _tvPasswordComplexity.Text = GetString(Resource.String.password_strength_3);
                    break;
                case PasswordScore.Strong:
                    _progressPasswordComplexity.ProgressTintList = Android.Content.Res.ColorStateList.ValueOf(Color.ParseColor("#17BA64"));
                    _layoutPasswordComplexity.Visibility = ViewStates.Visible;
                    _tvPasswordComplexity.Text = GetString(Resource.String.password_strength_2);
                    break;
                default:
                    break;
            }

            // The animated SetProgress overload exists from API 24 on; older versions set Progress
            // directly, without animation.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.N)
                _progressPasswordComplexity.SetProgress((int)score, true);
            else
                _progressPasswordComplexity.Progress = (int)score;

        }

        #endregion
    }
}
