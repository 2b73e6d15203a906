/*
 * Declares the session contract for authorizing or registering a user asynchronously by email and
 * password, token, anonymous Guid, social provider or platform id, plus device-token,
 * password-recovery and connectivity helpers. Authorization calls yield a
 * UserAuthorizationResponse and registration calls a UserRegistrationResponse, so callers can
 * handle each family the same way.
 */
using Cynelin.Shared.Domain;
using Cynelin.Shared.Domain.DTO.Responses;
using System;
using System.Threading.Tasks;

namespace Cynelin.Mobile.WebClient
{
    public interface ISessionClient
    {
        Task<UserAuthorizationResponse> AuthorizeUserOnServer(string email, string password, string deviceId, DeviceType deviceType, string deviceLocale, string appVersion, string userPlatformId);

        Task<UserAuthorizationResponse> AuthorizeUserOnServerByToken(string token, string deviceId, DeviceType deviceType, string appVersion, string userPlatFormId);

        /// <summary>
        /// Takes the caller's Guid and a receipt byte array instead of an email, password or token.
        /// </summary>
        Task<UserAuthorizationResponse> AuthorizeUserAsAnonymous(Guid id, string deviceId, DeviceType deviceType, string deviceLocale, string appVersion, byte[] receiptPayload, string userPlatformId);

        Task<UserRegistrationResponse> RegisterEmptyAccount(Guid currentUserId, string uniqueDeviceId, DeviceType deviceType, string deviceLocale, string applicationVersion, string userPlatformId);

        Task<UserRegistrationResponse> RegisterUser(Guid userId, string email, string password, string name, string deviceId, DeviceType deviceType, string deviceLocale, string appVersion, byte[] receiptPayload, string userPlatformId);

        Task<UserRegistrationResponse> RegisterUserUsingSocialProvider(Guid userId, LoginProvider loginProvider, string displayName, string email, string photoUrl, string uid, string title, string deviceId, DeviceType deviceType, string deviceLocale, byte[] receiptPayload, string userPlatformId, string appVersion);

        Task<UserAuthorizationResponse> TryAuthorizeByUserPlatformId(DeviceType deviceType, string userPlatformId, string deviceId);

        /// <summary>
        /// The only synchronous member: it returns a plain bool rather than a Task, so callers can
        /// check it without awaiting.
        /// </summary>
        bool IsInternetConnectionActive();

        Task<PasswordRecoveryResponse> RequestPasswordRecovery(string email);

        Task<bool> RegisterDeviceToken(DeviceType deviceType, string token, string deviceToken, string appVersion);

        Task<bool> RunHeatUpRequest();
    }
}
