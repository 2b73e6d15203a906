/*
 * Carries out the current user's account operations by combining the local user and settings
 * repositories with web clients. Most methods load the current user from the repository and pass
 * its Token to a client call. Settings, credits, profile and avatar results are then written back
 * locally, and some outcomes are reported to analytics or shown as toasts. Only GetUserBillingInfo
 * catches exceptions, falling back to the cached credit count; every other method lets failures
 * reach its caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cynelin.Mobile.Business.Interfaces;
using Cynelin.Mobile.Business.Interfaces.PlatformSpecific;
using Cynelin.Mobile.Domain;
using Cynelin.Mobile.Domain.Data.Interfaces;
using Cynelin.Mobile.WebClient;
using Cynelin.Shared.Domain.DTO;
using Cynelin.Shared.Domain.DTO.Requests;
using Cynelin.Shared.Domain.DTO.Responses;
using BelneVik.Mobile.Domain.Data.Interfaces;
using BelneVik.Mobile.Infrastructure;
using BelneVik.Mobile.Infrastructure.Exceptions;
using Cynelin.Shared.Domain;

namespace Cynelin.Mobile.Business
{
    public class UserService : IUserService
    {
        /// <summary>
        /// The analytics service is resolved from the container on first use of Value, not when the
        /// service is created.
        /// </summary>
        private readonly Lazy<IAnalyticsService> _analyticsService = new Lazy<IAnalyticsService>(() => GlobalContext.Container.Resolve<IAnalyticsService>());
        /// <summary>
        /// The other instance dependencies are resolved from the container as each UserService is
        /// created.
        /// </summary>
        private IUserRepository _userRepository = GlobalContext.Container.Resolve<IUserRepository>();
        private ISessionClient _sessionClient = GlobalContext.Container.Resolve<ISessionClient>();
        private IUserInfoClient _userInfoClient = GlobalContext.Container.Resolve<IUserInfoClient>();
        private IUserSettingsRepository _userSettingsRepository = GlobalContext.Container.Resolve<IUserSettingsRepository>();
        private IToastService _toastService = GlobalContext.Container.Resolve<IToastService>();
        private IConfigurationApiClient _configurationApiClient = GlobalContext.Container.Resolve<IConfigurationApiClient>();
        /// <summary>
        /// These two fields are static, so every instance shares them. The repository is resolved
        /// when the type is initialised, and the device feature provider on first use.
        /// </summary>
        private static IUserFileRepository _userFileRepository = GlobalContext.Container.Resolve<IUserFileRepository>();
        private static readonly Lazy<IDeviceFeatureProvider> _deviceFeatureProvider = new Lazy<IDeviceFeatureProvider>(() => GlobalContext.Container.Resolve<IDeviceFeatureProvider>());
        private ILogger _logger = GlobalContext.Container.Resolve<ILogger>();

        /// <summary>
        /// Saves settings locally first. When the current user has no stored settings record,
        /// userSettings is inserted and the user's SettingsId is pointed at it; otherwise the
        /// stored record is updated. The settings are then sent to the server with the user's token
        /// and the server's answer is returned, so the local copy stays changed even when that call
        /// fails or returns false.
        /// </summary>
        public async Task<bool> SaveUserSettings(UserSettings userSettings)
        {
            var currentUser = _userRepository.GetMySelf();

            var storedUserSettings = _userSettingsRepository.GetById(currentUser.SettingsId);
            if (storedUserSettings == null)
            {
                _userSettingsRepository.InsertOrReplace(userSettings);
                currentUser.SettingsId = userSettings.Id;
                _userRepository.Update(currentUser);
            }
            else
            {
                _userSettingsRepository.Update(userSettings);
            }

            var userSetting = new UserSettingsDTO(userSettings.DefaultLanguage,
                         userSettings.DefaultDocumentFormat,
                         userSettings.AllowPushNotifications,
                         userSettings.SendReportToEmail,
                         userSettings.ShowEducationInfoInReport,
                         userSettings.SendMeNews,
                         userSettings.DefaultIgnoreTextInQuotes,
                         userSettings.UserCulture);
            return await _userInfoClient.SaveUserSettings(currentUser.Token, userSetting);
        }

        public async Task<UserSettings> GetUserSettings(bool refreshFromServer = false)
        {
            var currentUser = _userRepository.GetMySelf();
            var settings = _userSettingsRepository.GetById(currentUser.SettingsId);

            // The server is asked only when no local record exists or refreshFromServer is true;
            // otherwise the stored settings are returned without a network call. Fetched values
            // are stored as a settings record and the user's SettingsId is pointed at it.
            if (settings == null || refreshFromServer)
            {
                var userSetting = await _userInfoClient.GetUserSettings(currentUser.Token);

                // IgnoreTextInQuotes is mapped to DefaultIgnoreTextInQuotes, and a missing
                // ShowEducationInfoInReport value becomes false.
                settings = new UserSettings
                {
                    AllowPushNotifications = userSetting.AllowPushNotifications,
                    DefaultDocumentFormat = userSetting.DefaultDocumentFormat,
                    SendReportToEmail = userSetting.SendReportToEmail,
                    DefaultLanguage = userSetting.DefaultLanguage,
                    DefaultIgnoreTextInQuotes = userSetting.IgnoreTextInQuotes,
                    SendMeNews = userSetting.SendMeNews,
                    UserCulture = userSetting.UserCulture,
                    ShowEducationInfoInReport = userSetting.ShowEducationInfoInReport.GetValueOrDefault()
                };

                await _userSettingsRepository.InsertOrReplaceAsync(settings);

                currentUser.SettingsId = settings.Id;
                _userRepository.Update(currentUser);
            }

            return settings;
        }

        public async Task<int> GetUserBillingInfo()
        {
            // The locally cached credit count is the result whenever the server call fails.
            int defaultResult = 0;
            try
            {
                var currentUser = await _userRepository.GetMySelfAsync();
                defaultResult = currentUser.ChecksLeft;
                var info = await _userInfoClient.GetUserBillingInfo(currentUser.Token);
                // The user is read again after the network call, so the update starts from the
                // record as it is stored now, not the copy loaded before the await. Credits left
                // are allowed minus used, so 10 allowed and 3 used store 7.
                currentUser = await _userRepository.GetMySelfAsync();
                currentUser.ChecksLeft = info.CreditsAllowed - info.CreditsUsed;
                _userRepository.Update(currentUser);
                return currentUser.ChecksLeft;
            }
            catch (NetworkFailureException)
            {
                //skip because it is logged when sessio lost
                return defaultResult;
            }
            catch (Exception ex)
            {
                // Only failures that wrap an inner exception other than NetworkFailureException or
                // WebException are logged, and an exception with no inner exception is not logged.
                // Either way the cached count is returned.
                if (ex.InnerException != null && ex.InnerException.GetType() != typeof(NetworkFailureException)
                        && ex.InnerException.GetType() != typeof(System.Net.WebException))
                {
                    _logger.LogException(ex, true);
                }
                return defaultResult;
            }
        }

        /// <summary>
        /// Sends the store purchase details with the device type. It reports success when the
        /// server returns a created billing package, whose credits, product and type are then
        /// tracked as a credits accrual.
        /// </summary>
        public async Task<bool> PurchaseProduct(string productId, string orderId, string purchaseToken, DateTime purchaseTime,
            int purchaseState, string packageName, string developerPayload)
        {
            var currentUser = _userRepository.GetMySelf();
            var deviceType = _deviceFeatureProvider.Value.GetCurrentDeviceType();
            var purchaseDetails = new PurchaseProductInfo(productId, packageName, deviceType)
            {
                ProductId = productId,
                PurchaseState = purchaseState,
                PurchaseToken = purchaseToken,
                PurchaseTime = purchaseTime,
                OrderId = orderId,
                PackageName = packageName,
                Payload = developerPayload
            };
            var createdBillingPackage = await _userInfoClient.PurchaseProduct(currentUser.Token, purchaseDetails);

            if (createdBillingPackage != null)
            {
                _analyticsService.Value.TrackCreditsAccrual(createdBillingPackage.CreditsAllowed, createdBillingPackage.ProductId, createdBillingPackage.Type.ToString());
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the client's task directly, so the result comes straight from the server call.
        /// Unlike PurchaseProduct, nothing is tracked.
        /// </summary>
        public Task<bool> PurchaseSubscription(string productId, string orderId, string purchaseToken
            , DateTime purchaseTime, int purchaseState, string packageName, DateTime expirationDate
            , bool isTrialPeriod, bool isInIntroOfferPeriod, string developerPayload)
        {
            var currentUser = _userRepository.GetMySelf();
            var deviceType = _deviceFeatureProvider.Value.GetCurrentDeviceType();
            var purchaseDetails = new PurchaseSubscriptionInfo(productId, packageName, deviceType)
            {
                ProductId = productId,
                PurchaseState = purchaseState,
                PurchaseToken = purchaseToken,
                PurchaseTime = purchaseTime,
                OrderId = orderId,
                PackageName = packageName,
                Payload = developerPayload,
                ExpirationDate = expirationDate,
                IsInIntroOfferPeriod = isInIntroOfferPeriod,
                IsInTrial = isTrialPeriod
            };
            return _userInfoClient.PurchaseSubscription(currentUser.Token, purchaseDetails);
        }

        /// <summary>
        /// Refunds reuse the product purchase payload, passed to the client's RefundPurchase
        /// without analytics.
        /// </summary>
        public Task<bool> RefundPurchase(string productId, string orderId, string purchaseToken, DateTime purchaseTime,
            int purchaseState, string packageName, string developerPayload)
        {
            var currentUser = _userRepository.GetMySelf();
            var deviceType = _deviceFeatureProvider.Value.GetCurrentDeviceType();
            var purchaseDetails = new PurchaseProductInfo(productId, packageName, deviceType)
            {
                ProductId = productId,
                PurchaseState = purchaseState,
                PurchaseToken = purchaseToken,
                PurchaseTime = purchaseTime,
                OrderId = orderId,
                PackageName = packageName,
                Payload = developerPayload
            };
            return _userInfoClient.RefundPurchase(currentUser.Token, purchaseDetails);
        }

        /// <summary>
        /// Does nothing when there is no local user or the user has no token. Otherwise the device
        /// token is sent together with the app version.
        /// </summary>
        public async Task RegisterDeviceToken(DeviceType deviceType, string deviceToken)
        {
            var userInfo = _userRepository.GetMySelf();
            if (userInfo != null && !string.IsNullOrEmpty(userInfo.Token))
            {
                string currentAppVersion = _deviceFeatureProvider.Value.GetApplicationVersion();
                await _sessionClient.RegisterDeviceToken(deviceType, userInfo.Token, deviceToken, currentAppVersion);
            }
        }

        /// <summary>
        /// Copies the new profile onto the local user before the server call, but stores it only on
        /// Success or MustConfirmEmail. On EmailAlreadyExist a toast is shown and nothing is
        /// stored, and any other result is returned with no action. The password is sent to the
        /// server but is not set on the local user.
        /// </summary>
        public async Task<UserProfileUpdateResponse> SaveUserProfile(string name, string title, string email, string password, TitleKind titleKind,
            string usn, string ein, bool showEducationalInfo)
        {
            var currentUser = _userRepository.GetMySelf();

            //On edit profile change
            currentUser.Name = name;
            currentUser.Email = email;
            currentUser.USN = usn;
            currentUser.InstitutionName = ein;
            currentUser.TitleKind = titleKind;
            currentUser.ShowEducationInfoInReport = showEducationalInfo;

            // A title is kept only for TitleKind.Self; for any other kind it is cleared both
            // locally and in the request sent to the server.
            if (titleKind != TitleKind.Self)
            {
                title = string.Empty;
            }

            currentUser.Title = title;

            var dto = new UserSaveProfileDTO(name, title, email, password, titleKind, usn, ein, showEducationalInfo);
            var dtoResult = await _userInfoClient.SaveUserProfile(currentUser.Token, dto);

            switch (dtoResult.Result)
            {
                case UpdateProfileResult.Success:
                    _analyticsService.Value.SetUserTitle(titleKind.ToString());
                    _userRepository.Update(currentUser);
                    break;
                case UpdateProfileResult.EmailAlreadyExist:
                    _toastService.ShowSuchEmailAlreadyExists();
                    break;
                case UpdateProfileResult.MustConfirmEmail:
                    _userRepository.Update(currentUser);
                    _toastService.ShowEmailNotConfirmedMessage();
                    break;
            }

            return dtoResult;
        }

        /// <summary>
        /// Sends the stored profile with only the title and title kind changed and a null password.
        /// Unlike SaveUserProfile, the custom title is kept for every title kind.
        /// </summary>
        public async Task<bool> UpdateUserTitle(string customTitle, TitleKind titleKind)
        {
            var currentUser = _userRepository.GetMySelf();
            currentUser.Title = customTitle;
            currentUser.TitleKind = titleKind;
            var dtoResult = await _userInfoClient.SaveUserProfile(currentUser.Token, new UserSaveProfileDTO(currentUser.Name, customTitle, currentUser.Email, null, titleKind, currentUser.USN, currentUser.InstitutionName, currentUser.ShowEducationInfoInReport));
            // The local user is stored and the title tracked only when the server saved it.
            if (dtoResult.Result == UpdateProfileResult.Success)
            {
                _analyticsService.Value.SetUserTitle(titleKind.ToString());
                _userRepository.Update(currentUser);
            }
            return dtoResult.Result == UpdateProfileResult.Success;
        }

        /// <summary>
        /// Only users with LoginStatus.User can take surveys; any other user gets false without a
        /// server call. The server is asked about this one survey, and the answer is true when it
        /// appears among AllowedSurveys.
        /// </summary>
        public async Task<bool> CheckSurveyPermit(SurveyType surveyType)
        {
            var currentUser = _userRepository.GetMySelf();

            if (currentUser.LoginStatus != LoginStatus.User)
            {
                return false;
            }

            var cmd = new SurveysPermitRequest
            {
                AvailableSurveys = new List<SurveyType> { surveyType }
            };

            var response = await _userInfoClient.PermitSurvey(currentUser.Token, cmd);
            return response.AllowedSurveys.Contains(surveyType);
        }

        /// <summary>
        /// The answers are tracked in analytics after the server call returns, whatever reward
        /// status comes back; if the call throws, nothing is tracked.
        /// </summary>
        public async Task<RewardResponseStatus> SaveSurveyAnswer(SurveyType surveyType, IList<SurveyAnswerItem> answers)
        {
            var currentUser = _userRepository.GetMySelf();
            var deviceType = _deviceFeatureProvider.Value.GetCurrentDeviceType();
            var cmd = new SaveSurveysAnswerRequest
            {
                SurveyType = surveyType,
                Answers = answers,
                DeviceType = deviceType
            };
            var response = await _userInfoClient.SaveSurveysAnswer(currentUser.Token, cmd);
            _analyticsService.Value.TrackSurveyAnswer(surveyType, answers);
            return response.RewardStatus;
        }

        /// <summary>
        /// Reads only local data. It returns null when there is no user or no stored settings
        /// record and, unlike GetUserSettings, never asks the server.
        /// </summary>
        public string GetUserCulture()
        {
            var currentUser = _userRepository.GetMySelf();
            if (currentUser != null)
            {
                var userSettings = _userSettingsRepository.GetById(currentUser.SettingsId);
                if (userSettings != null)
                {
                    return userSettings.UserCulture;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets user's invitation url
        /// </summary>
        public async Task<string> GetInviteAFriendLink()
        {
            var currentUser = _userRepository.GetMySelf();
            return await _configurationApiClient.GetInviteFriendUrl(currentUser.Token);
        }

        /// <summary>
        /// Retrieves user's invitation info
        /// </summary>
        public async Task<UserInvitationsInfo> GetUserInvitationsInfo()
        {
            var currentUser = _userRepository.GetMySelf();
            return await _userInfoClient.GetUserInvitationsInfo(currentUser.Token, _deviceFeatureProvider.Value.GetCurrentDeviceType());
        }

        /// <summary>
        /// Adds the app version and device type to the feedback before sending it with the user's
        /// token.
        /// </summary>
        public Task<bool> SendFeedback(string name, string email, string subject, string text, FeedbackType feedbackType, Guid? complainFileId)
        {
            var currentUser = _userRepository.GetMySelf();
            string currentAppVersion = _deviceFeatureProvider.Value.GetApplicationVersion();
            var deviceType = _deviceFeatureProvider.Value.GetCurrentDeviceType();
            var sendFeedbackInfo = new UserFeedbackDTO(name, email, subject, text, currentAppVersion, deviceType);
            return _userInfoClient.SendFeedback(currentUser.Token, sendFeedbackInfo);
        }

        /// <summary>
        /// The complaint's percentage value and file access choice are tracked in analytics only
        /// when the server reports the complaint as sent.
        /// </summary>
        public async Task<bool> SendComplain(string name, string email, string percentageValue, bool allowAccessFile, string details, Guid complainFileId)
        {
            var currentUser = _userRepository.GetMySelf();
            string currentAppVersion = _deviceFeatureProvider.Value.GetApplicationVersion();
            var deviceType = _deviceFeatureProvider.Value.GetCurrentDeviceType();
            var feedbackComplain = new UserResultsComplainDTO(name, email, details, currentAppVersion, complainFileId, deviceType, percentageValue, allowAccessFile);

            var sendResult = await _userInfoClient.SendComplain(currentUser.Token, feedbackComplain);

            if (sendResult)
            {
                _analyticsService.Value.TrackComplainResults(percentageValue, allowAccessFile);
            }

            return sendResult;
        }

        /// <summary>
        /// The content type is looked up from the file name. For a non-empty URL the user is read
        /// again before PhotoUrl is stored, so changes made during the upload are kept; a null or
        /// empty URL leaves the local user untouched and is returned as is.
        /// </summary>
        public async Task<string> UploadNewAvatar(string fileName, byte[] bytes)
        {
            var currentUser = _userRepository.GetMySelf();
            var contentType = MimeTypeMap.GetMimeTypeFromFileName(fileName);
            var newPhotoUrl = await _userInfoClient.UploadNewAvatar(currentUser.Token, fileName, bytes, contentType);

            if (!string.IsNullOrEmpty(newPhotoUrl))
            {
                currentUser = _userRepository.GetMySelf();
                currentUser.PhotoUrl = newPhotoUrl;
                _userRepository.Update(currentUser);
            }

            return newPhotoUrl;
        }

        /// <summary>
        /// Sends only the reward amount with the user's token.
        /// </summary>
        public async Task<bool> PurchaseVideoRewardPackage(int rewardAmount, string rewardType)
        {
            var currentUser = await _userRepository.GetMySelfAsync();
            return await _userInfoClient.PurchaseVideoRewardPackage(currentUser.Token, rewardAmount);
        }

        /// <summary>
        /// Reads the user, and with it the token, before local files are deleted and the session is
        /// deactivated, then sends that token to the server. It returns true whenever no step
        /// throws. A failing step stops the ones after it, so local data can already be gone when
        /// the server call fails.
        /// </summary>
        public async Task<bool> DeactivateUser()
        {
            var currentUser = await _userRepository.GetMySelfAsync();
            await _userFileRepository.DeleteAll();
            await SessionService.DeactivateUserAsync();
            await _userInfoClient.DeactivateUser(currentUser.Token);
            return true;
        }

        /// <summary>
        /// Checks connectivity synchronously and shows a connection error toast when offline, so
        /// callers get that message without showing it themselves.
        /// </summary>
        public bool CheckConnectionIsActive()
        {
            var isConnectionActive = _sessionClient.IsInternetConnectionActive();
            if (!isConnectionActive)
            {
                _toastService.ShowConnectionErrorMessage();
            }

            return isConnectionActive;
        }
    }
}
