// Written for the build: the account services its callers use; UserService implements it.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Cynelin.Mobile.Domain;
using Cynelin.Shared.Domain;
using Cynelin.Shared.Domain.DTO;
using Cynelin.Shared.Domain.DTO.Responses;

namespace Cynelin.Mobile.Business.Interfaces
{
    /// <summary>
    /// Account, billing, survey and profile calls, mostly answering with a bool, an id or a result
    /// enum the caller has to check.
    /// </summary>
    public interface IUserService
    {
        Task<bool> SaveUserSettings(UserSettings userSettings);

        /// <summary>
        /// refreshFromServer defaults to false, so a plain call does not ask for fresh settings
        /// from the server.
        /// </summary>
        Task<UserSettings> GetUserSettings(bool refreshFromServer = false);

        Task<int> GetUserBillingInfo();

        /// <summary>
        /// The store's purchase fields are passed one by one: order id, token, time, state, package
        /// name and developer payload.
        /// </summary>
        Task<bool> PurchaseProduct(string productId, string orderId, string purchaseToken, DateTime purchaseTime,
            int purchaseState, string packageName, string developerPayload);

        /// <summary>
        /// Same fields as PurchaseProduct plus the expiry date and the trial and intro-offer flags
        /// a subscription carries.
        /// </summary>
        Task<bool> PurchaseSubscription(string productId, string orderId, string purchaseToken
            , DateTime purchaseTime, int purchaseState, string packageName, DateTime expirationDate
            , bool isTrialPeriod, bool isInIntroOfferPeriod, string developerPayload);

        Task<bool> RefundPurchase(string productId, string orderId, string purchaseToken, DateTime purchaseTime,
            int purchaseState, string packageName, string developerPayload);

        Task RegisterDeviceToken(DeviceType deviceType, string deviceToken);

        /// <summary>
        /// Sends all profile fields in one call, usn and ein included; UpdateProfileResult has
        /// EmailAlreadyExist and MustConfirmEmail besides Success.
        /// </summary>
        Task<UserProfileUpdateResponse> SaveUserProfile(string name, string title, string email, string password, TitleKind titleKind,
            string usn, string ein, bool showEducationalInfo);

        Task<bool> UpdateUserTitle(string customTitle, TitleKind titleKind);

        Task<bool> CheckSurveyPermit(SurveyType surveyType);

        /// <summary>
        /// RewardResponseStatus has Saved and AlreadySet, so a repeated answer can be told apart
        /// from a stored one.
        /// </summary>
        Task<RewardResponseStatus> SaveSurveyAnswer(SurveyType surveyType, IList<SurveyAnswerItem> answers);

        Task<string> GetInviteAFriendLink();

        Task<UserInvitationsInfo> GetUserInvitationsInfo();

        /// <summary>
        /// complainFileId defaults to null; FeedbackType includes ComplainResults, the kind tied to
        /// one checked file.
        /// </summary>
        Task<bool> SendFeedback(string name, string email, string subject, string text, FeedbackType feedbackType, Guid? complainFileId = null);

        Task<string> UploadNewAvatar(string fileName, byte[] bytes);

        Task<bool> DeactivateUser();
    }
}
