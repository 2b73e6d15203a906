/*
 * Keeps the device owner's sign-in state in one local user record and rewrites it after every
 * server call that registers, signs in, signs out or deactivates. Each sign-in path collects
 * device details (unique id, device type, locale, app version, platform user id and sometimes
 * receipt data) from the device feature provider and sends them through the session client. On
 * success it swaps the stored record for one carrying the server's id, token and profile, then
 * asks the user service to reload settings. Dependencies are resolved once from the global
 * container, so they must be registered before this class is first touched.
 */
using System;
using System.Net;
using System.Threading;
using Cynelin.Mobile.Business.Interfaces;
using Cynelin.Mobile.Business.Interfaces.PlatformSpecific;
using Cynelin.Mobile.Domain.Data.Interfaces;
using BelneVik.Mobile.Infrastructure;
using BelneVik.Mobile.Infrastructure.Exceptions;
using Cynelin.Mobile.WebClient;
using Cynelin.Shared.Domain;
using Cynelin.Mobile.Domain;
using Cynelin.Shared.Domain.DTO.Responses;
using System.Threading.Tasks;
using Cynelin.Shared.Domain.DTO;

namespace Cynelin.Mobile.Business
{
    /// <summary>
    /// Everything is static and no user data is cached in fields; the repository row is the only
    /// shared state, so every method sees what the previous one stored.
    /// </summary>
    public static class SessionService
    {
        private static IUserRepository _userRepository;
        private static IUserService _userService;

        private static ISessionClient _sessionClient;
        private static IToastService _toastService;
        private static ILogger _logger;
        private static IAnalyticsService _analyticsService;
        private static IDeviceFeatureProvider _deviceFeatureProvider;
        /// <summary>
        /// Initial and maximum count are both one, so only one InitializeUserStatus call runs its
        /// body at a time; later callers wait asynchronously instead of blocking a thread.
        /// </summary>
        private static SemaphoreSlim _initializeUserStatusSemaphoreSlim;

        /// <summary>
        /// Runs once, before the first member access. If any Resolve call throws, the type
        /// initializer fails and every later use of the class throws TypeInitializationException.
        /// </summary>
        static SessionService()
        {
            _userRepository = GlobalContext.Container.Resolve<IUserRepository>();
            _userService = GlobalContext.Container.Resolve<IUserService>();
            _sessionClient = GlobalContext.Container.Resolve<ISessionClient>();
            _toastService = GlobalContext.Container.Resolve<IToastService>();
            _logger = GlobalContext.Container.Resolve<ILogger>();
            _analyticsService = GlobalContext.Container.Resolve<IAnalyticsService>();

            _deviceFeatureProvider = GlobalContext.Container.Resolve<IDeviceFeatureProvider>();
            _initializeUserStatusSemaphoreSlim = new SemaphoreSlim(1, 1);
        }

        /// <summary>
        /// Not cached: each access queries the repository again, so IsAuthenticated and
        /// IsAuthenticatedOrEmpty each make up to three repository reads.
        /// </summary>
        public static UserInfo CurrentUser
        {
            get { return _userRepository.GetMySelf(); }
        }

        /// <summary>
        /// True only for EmptyAccountAuthenticated and UserAuthenticated. A missing record,
        /// NotReceived, NotAuthenticated, UserDeactivated and WaitingForUserEmailValidation all
        /// give false.
        /// </summary>
        public static bool IsAuthenticated
        {
            get
            {
                if (CurrentUser == null)
                    return false;

                return CurrentUser.LoginStatus == LoginStatus.EmptyAccountAuthenticated || CurrentUser.LoginStatus == LoginStatus.UserAuthenticated;
            }
        }

        /// <summary>
        /// Also accepts NotReceived, which is the status RegisterEmptyAccount stores. A device
        /// holding only an empty-account registration therefore passes here but fails
        /// IsAuthenticated.
        /// </summary>
        public static bool IsAuthenticatedOrEmpty
        {
            get
            {
                if (CurrentUser == null)
                    return false;

                return CurrentUser.LoginStatus == LoginStatus.EmptyAccountAuthenticated || CurrentUser.LoginStatus == LoginStatus.UserAuthenticated || CurrentUser.LoginStatus == LoginStatus.NotReceived;
            }
        }

        /// <summary>
        /// Works out the current status. With no local record it tries a sign-in by platform user
        /// id. A record without a token returns NotAuthenticated without any server call. Any other
        /// record is refreshed by token. When an exception is caught, the status comes from the
        /// record held at that moment, or NotReceived if there is none.
        /// </summary>
        public static async Task<LoginStatus> InitializeUserStatus()
        {
            UserInfo currentUser = CurrentUser;
            
            try
            {
                await _initializeUserStatusSemaphoreSlim.WaitAsync();

                if (currentUser == null)
                {
                    // Returns null when the platform gives no id or the server refuses, which
                    // leads to NotReceived at the end.
                    currentUser = await TryAuthorizeByUserPlatformId();
                }
                else
                {
                    // Returning from inside the try still runs the finally block, so the semaphore
                    // is released on this path too.
                    if (String.IsNullOrEmpty(currentUser.Token))
                        return LoginStatus.NotAuthenticated;

                    // The AuthorizationResult is ignored here; a rejected token only shows up
                    // through the NotAuthenticated status that AuthorizeUserByToken writes into
                    // the record.
                    await AuthorizeUserByToken();
                    // The sign-in by token stores the status the server gave, so it is read again.
                    currentUser = await _userRepository.GetMySelfAsync();
                }
            }
            catch (Exception e)
            {
                // Connection failures that arrive wrapped as the inner exception raise a toast.
                // Every other failure is logged, and the method still returns a status.
                if (e.InnerException != null
                    && (e.InnerException.GetType() == typeof(NetworkFailureException)
                        || e.InnerException.GetType() == typeof(WebException)))
                {
                    _toastService.ShowConnectionErrorMessage();
                }
                else
                {
                    _logger.LogException(e, false);
                }
            }
            finally
            {
                _initializeUserStatusSemaphoreSlim.Release();
            }


            // Example: no platform id and no record gives currentUser null, so the method returns
            // NotReceived.
            return currentUser?.LoginStatus ?? LoginStatus.NotReceived;
        }

        /// <summary>
        /// Returns true only for PasswordRequestSubmitted. NonExistingUser shows a toast and
        /// returns false. Any other result falls through to false without a message.
        /// </summary>
        public static async Task<bool> SubmitPasswordRecovery(string email)
        {
            try
            {
                var response = await _sessionClient.RequestPasswordRecovery(email);
                switch (response.Result)
                {
             
                    case RenewTokenResult.PasswordRequestSubmitted:

                        return true;
                    case RenewTokenResult.NonExistingUser:
                        _toastService.ShowNoUserWithSuchEmailError();
                        break;
                }
            }
            catch (Exception ex)
            {
                if (ex.InnerException != null)
                {
                    // GetType() compared with typeof matches the exact type only, so subclasses of
                    // these exceptions are logged rather than shown as a connection toast.
                    if (ex.InnerException.GetType() == typeof(NetworkFailureException)
                        || ex.InnerException.GetType() == typeof(WebException))
                    {
                        _toastService.ShowConnectionErrorMessage();
                        return false;
                    }
                }

                _logger.LogException(ex, true);
            }

            return false;
        }

        /// <summary>
        /// Signs the device in anonymously. Exceptions from the session client or the repository
        /// are not caught here and reach the caller. A failed result returns false and leaves the
        /// record unchanged.
        /// </summary>
        public static async Task<bool> PostponeRegistration()
        {
            UserInfo currentUser = await _userRepository.GetMySelfAsync();
            if (currentUser == null)
            {
                // With no stored record, Guid.Empty is sent as the id. Later checks against
                // Guid.Empty keep this unsaved object from being deleted.
                currentUser = new UserInfo { Id = Guid.Empty };
            }

            var applicationVersion = _deviceFeatureProvider.GetApplicationVersion();
            var receiptPayload = _deviceFeatureProvider.GetReceiptData();
            var userPlatformId = await _deviceFeatureProvider.GetUserPlatformId();
            var deviceLocale = GetDeviceLocale();

            var response = await _sessionClient.AuthorizeUserAsAnonymous(currentUser.Id, GetUniqueDeviceId(), GetDeviceType(), deviceLocale, applicationVersion, receiptPayload, userPlatformId);

            if (response.Result == AuthorizationResult.AuthorizedSuccessfully)
            {
                // A record in NotReceived, such as one left by RegisterEmptyAccount, is rekeyed to
                // the server's id and promoted to EmptyAccountAuthenticated. Any other record
                // keeps its id and status and only takes the new token.
                if (currentUser.LoginStatus == LoginStatus.NotReceived)
                {
                    // Same delete-before-rekey order as RegisterEmptyAccount.
                    if (currentUser.Id != Guid.Empty)
                        _userRepository.Delete(currentUser);

                    currentUser.Id = response.Id;
                    currentUser.Token = response.Token;
                    currentUser.IsMe = true;
                    currentUser.LoginStatus = LoginStatus.EmptyAccountAuthenticated;

                    await _userRepository.InsertOrReplaceAsync(currentUser);
                }
                else
                {
                    currentUser.Token = response.Token;
                    // Update is synchronous and keeps the existing id, so no delete is needed on
                    // this branch.
                    _userRepository.Update(currentUser);
                }

                // Settings are fetched only after the record with the new token has been stored.
                await _userService.GetUserSettings(true);
                return true;
            }
            return false;
        }


        /// <summary>
        /// Sends no receipt data and stores NotReceived rather than an authenticated status. Unlike
        /// the other successful sign-ins, it does not reload user settings. A later
        /// PostponeRegistration call promotes this record.
        /// </summary>
        public static async Task<bool> RegisterEmptyAccount()
        {
            UserInfo currentUser = await _userRepository.GetMySelfAsync();
            if (currentUser == null)
            {
                currentUser = new UserInfo { Id = Guid.Empty };
            }

            var applicationVersion = _deviceFeatureProvider.GetApplicationVersion();
            var userPlatformId = await _deviceFeatureProvider.GetUserPlatformId();
            var deviceLocale = GetDeviceLocale();
            UserRegistrationResponse registrationResponse = await _sessionClient.RegisterEmptyAccount(currentUser.Id, GetUniqueDeviceId(), GetDeviceType(), deviceLocale, applicationVersion, userPlatformId);
            if (registrationResponse.Result == RegistrationResult.OperationCompleted)
            {
                // As in the other sign-ins, the old row goes first: the id changes, and
                // InsertOrReplace would leave a second device-owner row behind.
                if (currentUser.Id != Guid.Empty)
                    _userRepository.Delete(currentUser);

                currentUser.Id = registrationResponse.Id;
                currentUser.Token = registrationResponse.Token;
                currentUser.IsMe = true;
                currentUser.LoginStatus = LoginStatus.NotReceived;
                await _userRepository.InsertOrReplaceAsync(currentUser);
                return true;
            }
            return false;
        }

        /// <summary>
        /// OperationCompleted and WaitingConfirmationEmail both store the returned identity. Any
        /// other result is returned with the local record untouched. Exceptions propagate to the
        /// caller.
        /// </summary>
        public static async Task<RegistrationResult> RegisterUser(string email, string password, string name)
        {
            UserInfo currentUser = await _userRepository.GetMySelfAsync();
            if (currentUser == null)
            {
                currentUser = new UserInfo { Id = Guid.Empty };
            }
            string uniqueDeviceId = GetUniqueDeviceId();
            DeviceType deviceType = GetDeviceType();
            string deviceLocale = GetDeviceLocale();
            string applicationVersion = _deviceFeatureProvider.GetApplicationVersion();
            var receiptPayload = _deviceFeatureProvider.GetReceiptData();
            var userPlatformId = await _deviceFeatureProvider.GetUserPlatformId();
            var response = await _sessionClient.RegisterUser(currentUser.Id, email, password, name, uniqueDeviceId, deviceType, deviceLocale, applicationVersion, receiptPayload, userPlatformId);

            switch (response.Result)
            {
                case RegistrationResult.OperationCompleted: 
                case RegistrationResult.WaitingConfirmationEmail:
                    {
                        if (currentUser.Id != Guid.Empty)
                            _userRepository.Delete(currentUser);

                        currentUser.Id = response.Id;
                        currentUser.Email = response.Email;
                        currentUser.Token = response.Token;
                        currentUser.Name = response.Name;
                        currentUser.IsMe = true;
                        // Picks the stored status from the same result. Example:
                        // WaitingConfirmationEmail stores WaitingForUserEmailValidation, which
                        // IsAuthenticated treats as false even though a token is saved and
                        // settings are fetched.
                        switch (response.Result)
                        {
                            case RegistrationResult.OperationCompleted:
                                currentUser.LoginStatus = LoginStatus.UserAuthenticated;
                                break;
                            case RegistrationResult.WaitingConfirmationEmail:
                                currentUser.LoginStatus = LoginStatus.WaitingForUserEmailValidation;
                                break;
                        }

                        await _userRepository.InsertOrReplaceAsync(currentUser);
                        await _userService.GetUserSettings(true);

                        // Tracked for both accepted results, including the one still waiting for
                        // email confirmation.
                        _analyticsService.TrackUserSignup("Basic Registration");
                        break;
                    }
            }

            return response.Result;
        }

        /// <summary>
        /// Only OperationCompleted is stored here. Unlike RegisterUser, WaitingConfirmationEmail is
        /// returned with no local change.
        /// </summary>
        public static async Task<RegistrationResult> RegisterUserUsingSocialProvider(LoginProvider loginProvider, string displayName, string email, string photoUrl, string uid, string title)
        {
            UserInfo currentUser = await _userRepository.GetMySelfAsync();
            if (currentUser == null)
            {
                currentUser = new UserInfo { Id = Guid.Empty };
            }
            string uniqueDeviceId = GetUniqueDeviceId();
            DeviceType deviceType = GetDeviceType();
            string deviceLocale = GetDeviceLocale();
            var receiptPayload = _deviceFeatureProvider.GetReceiptData();
            var userPlatformId = await _deviceFeatureProvider.GetUserPlatformId();
            var applicationVersion = _deviceFeatureProvider.GetApplicationVersion();
            var response = await _sessionClient.RegisterUserUsingSocialProvider(currentUser.Id, loginProvider, displayName, email, photoUrl, uid, title, uniqueDeviceId, deviceType, 
                deviceLocale, receiptPayload, userPlatformId, applicationVersion);
            if (response.Result == RegistrationResult.OperationCompleted)
            {
                if (currentUser.Id != Guid.Empty)
                {
                    _userRepository.Delete(currentUser);
                }

                currentUser.Id = response.Id;
                currentUser.Email = response.Email;
                currentUser.Token = response.Token;
                currentUser.Title = response.Title;
                currentUser.IsMe = true;
                currentUser.Name = response.Name;
                currentUser.PhotoUrl = response.PhotoUrl;
                
                currentUser.LoginStatus = LoginStatus.UserAuthenticated;
                await _userRepository.InsertOrReplaceAsync(currentUser);
                await _userService.GetUserSettings(true);
                // The label carries the enum member's name, for example "Social Network: "
                // followed by the provider value's name.
                _analyticsService.TrackUserSignup($"Social Network: {loginProvider}");
            }
            return response.Result;
        }

        /// <summary>
        /// Device data is sent first, and the local record is read only after a successful answer,
        /// so a failed sign-in leaves the stored user as it was.
        /// </summary>
        public static async Task<AuthorizationResult> AuthorizeUser(string email, string password)
        {
            string deviceLocale = GetDeviceLocale();
            string uniqueDeviceId = GetUniqueDeviceId();
            DeviceType deviceType = GetDeviceType();
            string applicationVersion = _deviceFeatureProvider.GetApplicationVersion();
            var userPlatformId = await _deviceFeatureProvider.GetUserPlatformId();
            UserAuthorizationResponse response = await _sessionClient.AuthorizeUserOnServer(email, password, uniqueDeviceId, deviceType, deviceLocale, applicationVersion, userPlatformId);

            if (response.Result == AuthorizationResult.AuthorizedSuccessfully)
            {
                UserInfo currentUser = _userRepository.GetMySelf();
                if (currentUser == null)
                {
                    currentUser = new UserInfo { Id = Guid.Empty };
                }

                if (currentUser.Id != Guid.Empty)
                {
                    await _userRepository.DeleteAsync(currentUser);
                }

                currentUser.Id = response.Id;
                currentUser.IsMe = true;
                currentUser.Email = response.Email;
                currentUser.Token = response.Token;
                
                currentUser.LoginStatus = LoginStatus.UserAuthenticated;

                // When the response carries no UserInfo, Name, Title, PhotoUrl and the other
                // profile fields keep whatever the previous record held.
                if (response.UserInfo != null)
                {
                    FillUserInfoDataForCurrentUser(currentUser, response);
                }

                await _userRepository.InsertOrReplaceAsync(currentUser);
                await _userService.GetUserSettings(true);
            }
            return response.Result;
        }

        /// <summary>
        /// Expects a stored record, because its Token is read directly. On success, LoginStatus
        /// changes only when the server sends one. Results other than success and
        /// InvalidTokenCredentials leave the record untouched.
        /// </summary>
        public static async Task<AuthorizationResult> AuthorizeUserByToken()
        {
            UserInfo currentUser = await _userRepository.GetMySelfAsync();
            string uniqueDeviceId = GetUniqueDeviceId();
            DeviceType deviceType = GetDeviceType();
            string applicationVersion = _deviceFeatureProvider.GetApplicationVersion();
            var userPlatformId = await _deviceFeatureProvider.GetUserPlatformId();
            UserAuthorizationResponse response = await _sessionClient.AuthorizeUserOnServerByToken(currentUser.Token, uniqueDeviceId, deviceType, applicationVersion, userPlatformId);

            if (response.Result == AuthorizationResult.AuthorizedSuccessfully)
            {
                currentUser.Email = response.Email;

                if (response.UserInfo != null)
                {
                    FillUserInfoDataForCurrentUser(currentUser, response);
                }

                if (response.UserLoginStatus != null)
                {
                    currentUser.LoginStatus = response.UserLoginStatus.Value;
                }
                
                _userRepository.Update(currentUser);
                await _userService.GetUserSettings(true);
            }
            else
                if (response.Result == AuthorizationResult.InvalidTokenCredentials)
            {
                // The token is kept, so the next InitializeUserStatus finds a non-empty token and
                // tries this same token against the server again.
                currentUser.LoginStatus = LoginStatus.NotAuthenticated;
                _userRepository.Update(currentUser);
            }
            return response.Result;
        }

        /// <summary>
        /// Callers must check that response.UserInfo is not null first. A null
        /// ShowEducationInfoInReport is stored as false.
        /// </summary>
        private static void FillUserInfoDataForCurrentUser(UserInfo currentUser, UserAuthorizationResponse response)
        {
            currentUser.Name = response.UserInfo.Name;
  
            currentUser.Title = response.UserInfo.Title;
            currentUser.PhotoUrl = response.UserInfo.PhotoUrl;
            currentUser.USN = response.UserInfo.USN;
            currentUser.InstitutionName = response.UserInfo.InstitutionName;
            currentUser.ShowEducationInfoInReport = response.UserInfo.ShowEducationInfoInReport ?? false;
        }

        /// <summary>
        /// Returns null without contacting the server when the platform id is null or empty. It
        /// also returns null when the server does not authorize. Otherwise it stores the user the
        /// same way AuthorizeUser does.
        /// </summary>
        private static async Task<UserInfo> TryAuthorizeByUserPlatformId()
        {
            var userPlatformId = await _deviceFeatureProvider.GetUserPlatformId();
            if (String.IsNullOrEmpty(userPlatformId))
                return null;

            string uniqueDeviceId = GetUniqueDeviceId();
            DeviceType deviceType = GetDeviceType();

            UserInfo currentUser = null;
            UserAuthorizationResponse response = await _sessionClient.TryAuthorizeByUserPlatformId(deviceType, userPlatformId, uniqueDeviceId);
            if (response.Result == AuthorizationResult.AuthorizedSuccessfully)
            {
                 // The record is read again here and any row found is deleted before rekeying,
                 // even though InitializeUserStatus calls this only when its own read found none.
                 currentUser = _userRepository.GetMySelf();
                if (currentUser == null)
                {
                    currentUser = new UserInfo { Id = Guid.Empty };
                }

                if (currentUser.Id != Guid.Empty)
                {
                    await _userRepository.DeleteAsync(currentUser);
                }

                currentUser.Id = response.Id;
                currentUser.IsMe = true;
                currentUser.Email = response.Email;
                currentUser.Token = response.Token;
                
                currentUser.LoginStatus = LoginStatus.UserAuthenticated;

                if (response.UserInfo != null)
                {
                    FillUserInfoDataForCurrentUser(currentUser, response);
                }

                await _userRepository.InsertOrReplaceAsync(currentUser);
                await _userService.GetUserSettings(true);
            }

            return currentUser;
        }

        /// <summary>
        /// Forwards the push registration token to the user service; nothing is stored locally.
        /// </summary>
        public static async Task SendDeviceRegistrationToService(DeviceType deviceType, string token)
        {
            await _userService.RegisterDeviceToken(deviceType, token);
        }

        public static async Task<bool> LogoutAsync()
        {
            return await SetUserNotLogged();
        }

        /// <summary>
        /// Clears the token and profile but keeps Id and IsMe, so the row stays the device owner.
        /// With the token gone, the next InitializeUserStatus returns NotAuthenticated without a
        /// server call. Returns true whenever UpdateAsync does not throw.
        /// </summary>
        private static async Task<bool> SetUserNotLogged()
        {
            UserInfo currentUser = CurrentUser;
            currentUser.Token = null;
            currentUser.Name = null;
            currentUser.Title = null;
            currentUser.Email = null;
            currentUser.PhotoUrl = null;
            currentUser.LoginStatus = LoginStatus.NotAuthenticated;
            await _userRepository.UpdateAsync(currentUser);

            return true;
        }

        /// <summary>
        /// Unlike logout, the token is kept. InitializeUserStatus will still sign in by token, and
        /// that call replaces UserDeactivated if the server sends a login status.
        /// </summary>
        public static async Task<bool> DeactivateUserAsync()
        {
            UserInfo currentUser = CurrentUser;
            currentUser.Name = null;
            currentUser.Title = null;
            currentUser.Email = null;
            currentUser.PhotoUrl = null;
            currentUser.LoginStatus = LoginStatus.UserDeactivated;
            await _userRepository.UpdateAsync(currentUser);
            return true;
        }

        #region device data for registration
        /// <summary>
        /// These helpers read straight from the device feature provider on every call; nothing is
        /// cached between sign-in attempts.
        /// </summary>
        private static string GetUniqueDeviceId()
        {
            return _deviceFeatureProvider.GetUniqueDeviceId();
        }

        private static DeviceType GetDeviceType()
        {
            return _deviceFeatureProvider.GetCurrentDeviceType(); ;
        }

        private static string GetDeviceLocale()
        {
            return _deviceFeatureProvider.GetDeviceCulture();
        }
        #endregion
    }
}
