/*
 * Handles sign-in, registration and related session calls against the SessionApi endpoints. Most
 * methods build a UserAuthorizationRequest, or a UserSocialNetworkAuthorizationRequest for social
 * sign-up, and post it with PostRequestObjectAsync. The shared daoMapper then turns the reply into
 * a UserAuthorizationResponse or a UserRegistrationResponse. Calls made without a token use a new
 * HttpClient, and calls with a token use GetReusableHttpClient(token). Password recovery, the
 * heat-up call and device-token registration read the reply directly with ToObject or Value.
 */
using Cynelin.Shared.Domain.DTO;
using Newtonsoft.Json.Linq;
using Cynelin.Shared.Domain.DTO.Responses;
using BelneVik.Mobile.WebClient;
using Cynelin.Shared.Domain;
using Cynelin.Shared.Domain.DTO.Requests;
using System.Threading.Tasks;
using System.Net.Http;
using Cynelin.Mobile.Domain.Data.Interfaces;
using BelneVik.Mobile.Infrastructure;

namespace Cynelin.Mobile.WebClient
{
    public class SessionClient : BaseApiClient, ISessionClient
    {
        /// <summary>
        /// Resolved from GlobalContext.Container when the instance is constructed, so an IDaoMapper
        /// must be registered there before a SessionClient is created. Every authorization and
        /// registration method reads its reply through it.
        /// </summary>
        private readonly IDaoMapper daoMapper = GlobalContext.Container.Resolve<IDaoMapper>();

        /// <summary>
        /// Signs in with email and password. Request fields that are not set, such as Token, Id and
        /// Name, keep their default values.
        /// </summary>
        public async Task<UserAuthorizationResponse> AuthorizeUserOnServer(string email, string password,
            string deviceId, DeviceType deviceType, string deviceLocale, string appVersion, string userPlatformId)
        {
            var methodName = "api/SessionApi/AuthorizeUser";
            var client = new HttpClient();
            var request = new UserAuthorizationRequest
            {
                Email = email,
                Password = password,
                DeviceId = deviceId,
                DeviceType = deviceType,
                DeviceLocale = deviceLocale,
                AppVersion = appVersion,
                UserPlatformId = userPlatformId
            };

            var response = await PostRequestObjectAsync(client, request, methodName);
            return daoMapper.GetUserAuthInfoFromJObject(response);
        }

        /// <summary>
        /// The token is used twice: to get the client from GetReusableHttpClient and as the
        /// request's Token field. Unlike the email sign-in, no locale is sent.
        /// </summary>
        public async Task<UserAuthorizationResponse> AuthorizeUserOnServerByToken(string token,
            string deviceId, DeviceType deviceType, string appVersion, string userPlatFormId)
        {
            var methodName = "api/SessionApi/AuthorizeUserByToken";

            var client = GetReusableHttpClient(token);

            var request = new UserAuthorizationRequest
            {
                Token=token,            
                DeviceId = deviceId,
                DeviceType = deviceType,
                AppVersion = appVersion,
                UserPlatformId = userPlatFormId,
                
            };

            var response = await PostRequestObjectAsync(client, request, methodName);
            return daoMapper.GetUserAuthInfoFromJObject(response);
        }

        /// <summary>
        /// Signs in by user Id without email or password. ReceiptPayload is passed through as
        /// given, alongside the device details.
        /// </summary>
        public async Task<UserAuthorizationResponse> AuthorizeUserAsAnonymous(System.Guid id,
            string deviceId, DeviceType deviceType, string deviceLocale, string appVersion, byte[] receiptPayload, string userPlatformId)
        {
            var methodName = "api/SessionApi/AuthorizeUserAsAnonymous";

            var client = new HttpClient();
            var request = new UserAuthorizationRequest
            {
                Id = id,
                DeviceId = deviceId,
                DeviceType = deviceType,
                AppVersion = appVersion,
                ReceiptPayload = receiptPayload,
                UserPlatformId = userPlatformId,
                DeviceLocale = deviceLocale
            };

            var response = await PostRequestObjectAsync(client, request, methodName);
            return daoMapper.GetUserAuthInfoFromJObject(response);
        }

        /// <summary>
        /// Creates an account from only the user Id and device details, reusing
        /// UserAuthorizationRequest. The reply goes through GetUserRegistrationInfoFromJObject
        /// instead of the authorization mapper, so the method returns a UserRegistrationResponse.
        /// </summary>
        public async Task<UserRegistrationResponse> RegisterEmptyAccount(System.Guid userId, string uniqueDeviceId, DeviceType deviceType,
            string deviceLocale, string appVersion, string userPlatformId)
        {
            var methodName = "api/SessionApi/RegisterEmptyAccount";
            var client = new HttpClient();

            var request = new UserAuthorizationRequest
            {
                Id = userId,
                DeviceType = deviceType,
                DeviceId = uniqueDeviceId,
                DeviceLocale = deviceLocale,
                AppVersion = appVersion,
                UserPlatformId = userPlatformId
            };

            var response = await PostRequestObjectAsync(client, request, methodName);
            return daoMapper.GetUserRegistrationInfoFromJObject(response);
        }

        /// <summary>
        /// Uses the same request type as sign-in, with Id, Name and ReceiptPayload also set, and
        /// maps the reply as a registration.
        /// </summary>
        public async Task<UserRegistrationResponse> RegisterUser(System.Guid userId, string email,
            string password, string name, string deviceId, DeviceType deviceType, string deviceLocale, string appVersion, byte[] receiptPayload, string userPlatformId)
        {
            var methodName = "api/SessionApi/RegisterUser";

            var client = new HttpClient();

            var request = new UserAuthorizationRequest
            {
                Id = userId,
                Email = email,
                Name = name,
                DeviceType = deviceType,
                Password = password,
                DeviceId = deviceId,
                DeviceLocale = deviceLocale,
                AppVersion = appVersion,
                ReceiptPayload = receiptPayload,
                UserPlatformId = userPlatformId
            };

            var response = await PostRequestObjectAsync(client, request, methodName);
            return daoMapper.GetUserRegistrationInfoFromJObject(response);
        }

        /// <summary>
        /// Posts the email string itself as the body instead of a request object, and converts the
        /// reply with ToObject rather than the daoMapper.
        /// </summary>
        public async Task<PasswordRecoveryResponse> RequestPasswordRecovery(string email)
        {
            var methodName = "api/SessionApi/RequestPasswordRecovery";

            var client = new HttpClient();
            var response = await PostRequestObjectAsync(client, email, methodName);
            return response.ToObject<PasswordRecoveryResponse>();
        }

        /// <summary>
        /// Posts an empty parameter collection and reads the whole reply as one bool. A reply that
        /// is not a plain boolean value cannot be converted.
        /// </summary>
        public async Task<bool> RunHeatUpRequest()
        {
            var methodName = "api/SessionApi/HeatUp";
            var client = new HttpClient();
            var parameters = CreateInstanceOfParams(true);

            var response = await PostRequestObjectAsync(client, parameters, methodName);
            return response.Value<bool>();
        }

        /// <summary>
        /// Unlike the other calls here, the path has no api/ prefix. The token both selects the
        /// client and is added as a parameter, next to the device token, the device type name and
        /// the app version. The reply is read as a bool.
        /// </summary>
        public async Task<bool> RegisterDeviceToken(DeviceType deviceType, string token, string deviceToken, string appVersion)
        {
            var methodName = "Communication/RegisterGCMToken";

            var client = GetReusableHttpClient(token);

            var parameters = CreateInstanceOfParams(true);
            parameters.Add("deviceType", deviceType.ToString());
            parameters.Add("deviceToken", deviceToken);
            parameters.Add("appVersion", appVersion);
            parameters.Add("token", token);

            var response = await PostRequestObjectAsync(client, parameters, methodName);
            return response.Value<bool>();

        }

        /// <summary>
        /// Social sign-up sends the provider's profile data (display name, email, photo URL, uid
        /// and title), with LoginProvider naming the provider. The reply is mapped as a
        /// registration.
        /// </summary>
        public async Task<UserRegistrationResponse> RegisterUserUsingSocialProvider(System.Guid userId, Cynelin.Shared.Domain.LoginProvider loginProvider, string displayName,
            string email, string photoUrl, string uid, string title, string deviceId, DeviceType deviceType, string deviceLocale, byte[] receiptPayload, string userPlatformId, string appVersion)
        {
            var methodName = "api/SessionApi/RegisterUserUsingSocialProvider";

            var client = new HttpClient();

            var request = new UserSocialNetworkAuthorizationRequest
            {
                DeviceId = deviceId,
                DeviceLocale = deviceLocale,
                DeviceType = deviceType,
                Email = email,
                LoginProvider = loginProvider,
                Name = displayName,
                PhotoUrl = photoUrl,
                Title = title,
                UId = uid,
                Id = userId,
                ReceiptPayload = receiptPayload,
                UserPlatformId = userPlatformId,
                AppVersion = appVersion
            };

            var response = await PostRequestObjectAsync(client, request, methodName);
            return daoMapper.GetUserRegistrationInfoFromJObject(response);
        }

        /// <summary>
        /// The method has no token, so it calls GetReusableHttpClient without one and identifies
        /// the user by platform Id and device Id. The reply is mapped as an authorization.
        /// </summary>
        public async Task<UserAuthorizationResponse> TryAuthorizeByUserPlatformId(DeviceType deviceType, string userPlatformId, string deviceId)
        {
            var methodName = "api/SessionApi/DetectUserByPlatformId";

            var client = GetReusableHttpClient();

            var request = new UserAuthorizationRequest
            {
                DeviceId = deviceId,
                DeviceType = deviceType,
                UserPlatformId = userPlatformId
            };

            var response = await PostRequestObjectAsync(client, request, methodName);
            return daoMapper.GetUserAuthInfoFromJObject(response);
        }
    }
}
