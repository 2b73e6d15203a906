/*
 * Declares the account contract: saving and reading settings and profile, feedback, billing,
 * purchases, refunds, rewards, surveys, invitations, and Apple receipt and subscription handling.
 * Every member returns a Task, and every one except GetAppleReceiptInfo takes the user's token
 * string as its first argument.
 */
using Cynelin.Shared.Domain;
using Cynelin.Shared.Domain.DTO;
using Cynelin.Shared.Domain.DTO.Requests;
using Cynelin.Shared.Domain.DTO.Responses;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cynelin.Mobile.WebClient
{
    public interface IUserInfoClient
    {
        // ************** Send updates from client/app **************
        Task<bool> SaveUserSettings(string token, UserSettingsDTO settings);

        Task<UserProfileUpdateResponse> SaveUserProfile(string token, UserSaveProfileDTO profile);

        // ************** Requests **************
        Task<UserSettingsDTO> GetUserSettings(string token);

        Task<bool> SendFeedback(string token, UserFeedbackDTO userFeedbackDTO);

        Task<bool> SendComplain(string token, UserResultsComplainDTO feedbackDTO);

        Task<UserBillingInfoDTO> GetUserBillingInfo(string token);

        Task<bool> PurchaseSubscription(string token, PurchaseSubscriptionInfo productInfo);

        /// <summary>
        /// Unlike PurchaseSubscription, which yields only a bool, this returns a BillingPackageDTO,
        /// so callers get a package object back.
        /// </summary>
        Task<BillingPackageDTO> PurchaseProduct(string token, PurchaseProductInfo productInfo);

        Task<string> UploadNewAvatar(string token, string fileName, byte[] fileStream, string mimeType);

        /// <summary>
        /// Takes the same PurchaseProductInfo type that PurchaseProduct accepts.
        /// </summary>
        Task<bool> RefundPurchase(string token, PurchaseProductInfo info);

        Task<bool> PurchaseVideoRewardPackage(string token, int creditsAmount);

        Task<bool> DeactivateUser(string token);

        Task<RewardUserResponse> RewardUser(string token, RewardUserRequest request);

        /// <summary>
        /// PermitSurvey and SaveSurveysAnswer each pair a request DTO with its matching response
        /// type.
        /// </summary>
        Task<SurveysPermitResponse> PermitSurvey(string token, SurveysPermitRequest request);
        Task<SaveSurveysAnswerResponse> SaveSurveysAnswer(string token, SaveSurveysAnswerRequest request);

        Task<UserInvitationsInfo> GetUserInvitationsInfo(string token, DeviceType deviceType);

        Task<bool> ProcessAppleReceiptInfo(string token, byte[] receiptData);

        /// <summary>
        /// The only member with no token: it takes the receipt bytes alone, while
        /// ProcessAppleReceiptInfo pairs the same kind of bytes with the user's token.
        /// </summary>
        Task<AppleReceiptResponse> GetAppleReceiptInfo(byte[] receiptData);

        Task<IList<SubscriptionInfoDTO>> GetKnownSubscriptions(string token);

        Task<SubscriptionInfoResponse> GetUserActiveSubscription(string token);

        Task<bool> AcknowledgeSubscription(string token, string orderId);
    }
}
