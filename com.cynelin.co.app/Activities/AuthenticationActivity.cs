/*
 * Drives social sign-in through Google and LinkedIn for the activities built on it. OnCreate
 * builds the Google client. The Google button uses that client to launch the sign-in screen, and
 * the account comes back through OnActivityResult to LoginWithGoogle. The LinkedIn button runs a
 * browser-based code flow instead. Both paths register the account with SessionService, then
 * authorize by token, and open MainActivity only when that yields Authorized. The loading message
 * is shown when a flow starts, and the login methods hide it in their finally blocks.
 */
using Android.App;
using Android.Content;
using Android.Gms.Auth.Api.SignIn;
using Android.Gms.Common;
using Android.OS;
using Android.Runtime;
using com.cynelin.co.app.AndroidServices;

using EditText = Android.Widget.EditText;

using Cynelin.Mobile.Business;
using Cynelin.Shared.Domain;
using System;
using System.Threading.Tasks;
using Cynelin.Mobile.Auth;
using Xamarin.Essentials;

namespace com.cynelin.co.app.Activities
{
    public class AuthenticationActivity : BaseAppCompatActivity
    {
        /// <summary>
        /// Request code that ties StartActivityForResult to the check in OnActivityResult; results
        /// with any other code go straight to the base class.
        /// </summary>
        protected const int RC_SIGN_IN = 9001;

        protected EditText _edEmail;
        protected EditText _edPassword;

        private LoginProvider? _loginProvider;
        /// <summary>
        /// Built in OnCreate; the Google click handler reads its SignInIntent, so that handler
        /// relies on OnCreate having run first.
        /// </summary>
        GoogleSignInClient _googleApiClient;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Configure sign-in to request the user's ID, email address, and basic
            // profile. ID and basic profile are included in DEFAULT_SIGN_IN.
            // RequestIdToken needs the web client id from resources, or Google will not issue an
            // ID token for the backend.
            GoogleSignInOptions gso = new GoogleSignInOptions.Builder(GoogleSignInOptions.DefaultSignIn)
            .RequestIdToken(GetString(Resource.String.default_web_client_id))
            .RequestEmail()
            .RequestProfile()
            .Build();

            _googleApiClient = GoogleSignIn.GetClient(this, gso);
        }

        #region Privates Methods
        /// <summary>
        /// Only logs the error message; no other reaction to the failure happens here.
        /// </summary>
        public void OnConnectionFailed(ConnectionResult connectionResult)
        {
            _logger.Value.LogError(connectionResult.ErrorMessage, true);
        }

        ///<summery>
        ///Login with Google
        ///</summery>
        protected async void BtnLoginViaGoogle_Click(object sender, System.EventArgs e)
        {
            
            // Only launches Google's sign-in screen; the result comes back later through
            // OnActivityResult, which carries the login on.
            try
            {
                this.ShowLoadingMessage();

                Intent signInIntent = _googleApiClient.SignInIntent;
                StartActivityForResult(signInIntent, RC_SIGN_IN);

            }
            catch (Exception ex)
            {
                _logger.Value.LogException(ex, true);
            }
        }

        #region linkedIn
        /// <summery>
        /// Login with LinkedIn
        /// </summery>
        protected void BtnLoginViaLinkedIn_Click(object sender, System.EventArgs e)
        {
            LoginWithLinkedIn();
        }

        /// <summary>
        /// Signs in through LinkedIn's web page, exchanges its code for an access token, reads the member's profile with it,
        /// registers the account with the backend and authorizes by token, as Google's flow does.
        /// </summary>
        protected async void LoginWithLinkedIn()
        {
            // Stays PermissionDenied unless registration succeeds and token authorization answers
            // Authorized, so a thrown exception or a failed registration never opens MainActivity.
            AuthorizationResult loginResult = AuthorizationResult.PermissionDenied;

            try
            {
                this.ShowLoadingMessage();

                // Builds an authorization-code request; the callback URL is escaped because it is
                // itself a query value, and the scope list is already percent-encoded, with %20
                // for the space.
                var authorizeUrl = $"{AuthConfig.LinkedInAuthrizeUrl}?response_type=code&client_id={AuthConfig.LinkedInClientId}" +
                    $"&redirect_uri={Uri.EscapeDataString(AuthConfig.LinkedInCallbackUrl)}&scope=r_liteprofile%20r_emailaddress";
                // Waits until the browser redirects to the callback URL and returns its query
                // values, from which the code below is read. If the user abandons the page this
                // throws and the catch logs it.
                var authResult = await WebAuthenticator.AuthenticateAsync(new Uri(authorizeUrl), new Uri(AuthConfig.LinkedInCallbackUrl));

                string email = null, firstName = null, lastName = null, id = null, photoUrl = null;
                // The token exchange and the profile requests block, so they run off the UI thread.
                await Task.Run(() => LinkedInOAuth.RetrieveUserInfo(LinkedInOAuth.RetrieveAccessToken(authResult.Get("code")), (mail, first, last, gender, userId, photo) =>
                {
                    email = mail;
                    firstName = first;
                    lastName = last;
                    id = userId;
                    photoUrl = photo;
                }));

                // The name is joined and trimmed, so first name Ann with a null last name is sent
                // as "Ann", and two nulls give an empty string. The gender passed to the callback
                // is dropped.
                var sessionResultCode = await SessionService.RegisterUserUsingSocialProvider(
                    LoginProvider.LinkedIn,
                    $"{firstName} {lastName}".Trim(),
                    email,
                    photoUrl,
                    id,
                    string.Empty);

                if (sessionResultCode == RegistrationResult.Success)
                    loginResult = await SessionService.AuthorizeUserByToken();
            }
            catch (Exception ex)
            {
                _logger.Value.LogException(ex, true);
            }
            finally
            {
                this.HideLoadingMessage();
            }
            // Checked after finally, so the loading message is already hidden when MainActivity
            // starts.
            if (loginResult == AuthorizationResult.Authorized)
                StartActivity(new Intent(Application.Context, typeof(MainActivity)));
        }
        #endregion
        #region Google Aut

        protected async Task LoginWithGoogle(GoogleSignInAccount acct)
        {
            // As in the LinkedIn flow, anything short of an Authorized answer leaves this
            // unchanged and starts no activity.
            AuthorizationResult loginResult = AuthorizationResult.PermissionDenied;

            try
            {
                // PhotoUrl may be null, in which case null is sent.
                var sessionReultCode = await SessionService.RegisterUserUsingSocialProvider(
                    LoginProvider.Google,
                    acct.DisplayName,
                    acct.Email,
                    acct.PhotoUrl?.ToString(),
                    acct.Id,
                    string.Empty);

                if (sessionReultCode == RegistrationResult.Success) /// google authorization
                    loginResult = await SessionService.AuthorizeUserByToken();
            }
            catch (Exception ex)
            {
                _logger.Value.LogException(ex, true);
            }
            finally
            {
                this.HideLoadingMessage();
            }
            if (loginResult == AuthorizationResult.Authorized) ////if authentificauted
                StartActivity(new Intent(Application.Context, typeof(MainActivity)));
        }


        /// <summary>
        /// async void: for RC_SIGN_IN the base call at the end runs only after sign-in and login
        /// have finished, since it follows the awaits.
        /// </summary>
        protected override async void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            if (requestCode == RC_SIGN_IN)
            {
                try
                {
                    // Throws when Google reports a failed or cancelled sign-in; the catch logs it
                    // and hides the loading message the click handler showed.
                    var result = await GoogleSignIn.GetSignedInAccountFromIntentAsync(data);
                    // Login runs only when the returned account carries an Account object;
                    // otherwise nothing more happens here.
                    if(result.Account != null)
                    {
                        await LoginWithGoogle(result);
                    }
                }
                catch(Exception ex)
                {
                    _logger.Value.LogException(ex, true);
                    this.HideLoadingMessage();

                }

            }
            base.OnActivityResult(requestCode, resultCode, data);
        }
        

        #endregion
        #endregion
    }
}
