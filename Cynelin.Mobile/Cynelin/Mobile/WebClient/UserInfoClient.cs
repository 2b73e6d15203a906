/*
 * Client for user account, billing, subscription, survey and avatar endpoints, built on the base
 * class helpers. Almost every method fetches the shared HttpClient with the caller's token. It
 * then POSTs its argument as JSON through PostRequestObjectAsync, or sends a GET with a query
 * string through GetRequestResultObjectAsync, and converts the returned JToken to the declared
 * result type. Errors surface from the base helpers: NetworkFailureException when offline, and a
 * plain Exception with the reason phrase on an error status. Because the client and its Token
 * header are shared, each call resets that header to its own token before sending.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BelneVik.Mobile.WebClient;
using Cynelin.Shared.Domain;
using Cynelin.Shared.Domain.DTO;
using Cynelin.Shared.Domain.DTO.Requests;
using Cynelin.Shared.Domain.DTO.Responses;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Cynelin.Mobile.WebClient
{
    public class UserInfoClient : BaseApiClient, IUserInfoClient
    {
        public async Task<bool> SaveUserSettings(string token, UserSettingsDTO settings)
        {
            string apiCommand = "api/UserInfo/SaveUserSettings";
            HttpClient httpClient = GetReusableHttpClient(token);
            JToken result = await PostRequestObjectAsync(httpClient, settings, apiCommand);
            // Value<bool>() converts a bare JSON value such as true or false, so the whole body is
            // expected to be that value, not an object wrapping it.
            return result.Value<bool>();
        }

        public async Task<UserProfileUpdateResponse> SaveUserProfile(string token, UserSaveProfileDTO profile)
        {
            string apiCommand = "api/UserInfo/SaveUserProfile";
            HttpClient httpClient = GetReusableHttpClient(token);
            JToken result = await PostRequestObjectAsync(httpClient, profile, apiCommand);
            return result.ToObject<UserProfileUpdateResponse>();
        }

        public async Task<UserSettingsDTO> GetUserSettings(string token)
        {
            string apiCommand = "api/UserInfo/GetUserSettings";
            HttpClient httpClient = GetReusableHttpClient(token);
            // An empty dictionary, so the request URL ends in a bare "?" with no parameters.
            Dictionary<string, string> dict = CreateInstanceOfParams(false);
            JToken result = await GetRequestResultObjectAsync(httpClient, dict, apiCommand);
            return result.ToObject<UserSettingsDTO>();
        }

        public async Task<UserBillingInfoDTO> GetUserBillingInfo(string token)
        {
            string apiCommand = "api/UserInfo/GetUserBillingInfo";
            HttpClient httpClient = GetReusableHttpClient(token);
            Dictionary<string, string> dict = CreateInstanceOfParams(false);
            JToken result = await GetRequestResultObjectAsync(httpClient, dict, apiCommand);
            return result.ToObject<UserBillingInfoDTO>();
        }

        public async Task<BillingPackageDTO> PurchaseProduct(string token, PurchaseProductInfo productInfo)
        {
            string apiCommand = "api/UserInfo/PurchaseProductWithPackageInfo";
            HttpClient httpClient = GetReusableHttpClient(token);
            JToken result = await PostRequestObjectAsync(httpClient, productInfo, apiCommand);
            return result.ToObject<BillingPackageDTO>();
        }

        public async Task<bool> PurchaseSubscription(string token, PurchaseSubscriptionInfo productInfo)
        {
            string apiCommand = "api/Subscriptions/PurchaseSubscription";
            HttpClient httpClient = GetReusableHttpClient(token);
            JToken result = await PostRequestObjectAsync(httpClient, productInfo, apiCommand);
            // ToObject<bool> here and Value<bool> in sibling methods both read a bare boolean
            // body.
            return result.ToObject<bool>();
        }

        public async Task<bool> RefundPurchase(string token, PurchaseProductInfo productInfo)
        {
            string apiCommand = "api/UserInfo/RefundPurchase";
            HttpClient httpClient = GetReusableHttpClient(token);
            JToken result = await PostRequestObjectAsync(httpClient, productInfo, apiCommand);
            return result.Value<bool>();
        }

        public async Task<bool> PurchaseVideoRewardPackage(string token, int creditsAmount)
        {
            string apiCommand = "api/UserInfo/PurchaseVideoRewardPackage";
            HttpClient httpClient = GetReusableHttpClient(token);
            // The int is serialized on its own, so a creditsAmount of 50 is sent as the JSON body
            // 50.
            JToken result = await PostRequestObjectAsync(httpClient, creditsAmount, apiCommand);
            return result.Value<bool>();
        }

        public async Task<bool> DeactivateUser(string token)
        {
            string apiCommand = "api/UserInfo/DeactivateUser";
            HttpClient httpClient = GetReusableHttpClient(token);
            Dictionary<string, string> dict = CreateInstanceOfParams(false);
            // The generic JSON overload is called, so this empty dictionary is sent as the JSON
            // body {} rather than as a form.
            JToken result = await PostRequestObjectAsync(httpClient, dict, apiCommand);
            return result.Value<bool>();
        }

        public async Task<RewardUserResponse> RewardUser(string token, RewardUserRequest request)
        {
            string apiCommand = "api/UserInfo/RewardUser";
            HttpClient httpClient = GetReusableHttpClient(token);
            JToken result = await PostRequestObjectAsync(httpClient, request, apiCommand);
            return result.ToObject<RewardUserResponse>();
        }

        public async Task<SurveysPermitResponse> PermitSurvey(string token, SurveysPermitRequest request)
        {
            string apiCommand = "api/UserInfo/PermitSurveys";
            HttpClient httpClient = GetReusableHttpClient(token);
            JToken result = await PostRequestObjectAsync(httpClient, request, apiCommand);
            return result.ToObject<SurveysPermitResponse>();
        }

        public async Task<SaveSurveysAnswerResponse> SaveSurveysAnswer(string token,
            SaveSurveysAnswerRequest request)
        {
            string apiCommand = "api/UserInfo/SaveSurveysAnswer";
            HttpClient httpClient = GetReusableHttpClient(token);
            JToken result = await PostRequestObjectAsync(httpClient, request, apiCommand);
            return result.ToObject<SaveSurveysAnswerResponse>();
        }

        public async Task<UserInvitationsInfo> GetUserInvitationsInfo(string token, DeviceType deviceType)
        {
            string apiCommand = "api/UserInfo/GetUserInvitationsInfo";
            HttpClient httpClient = GetReusableHttpClient(token);
            Dictionary<string, string> dict = CreateInstanceOfParams(false);
            // The enum goes in by its ToString text, so the URL becomes
            // "api/UserInfo/GetUserInvitationsInfo?deviceType=" followed by that text.
            dict.Add("deviceType", deviceType.ToString());
            JToken result = await GetRequestResultObjectAsync(httpClient, dict, apiCommand);
            return result.ToObject<UserInvitationsInfo>();
        }

        /// <summary>
        ///     Send base64 encoded string AppleReceipt bytes to the server for information details
        /// </summary>
        public async Task<AppleReceiptResponse> GetAppleReceiptInfo(byte[] receiptData)
        {
            string apiCommand = "api/ApplePublicServices/GetAppleReceiptData";
            // No token is passed, so whatever Token header the last tokened call set is still sent
            // with this request.
            HttpClient httpClient = GetReusableHttpClient();
            JToken result = await PostRequestObjectAsync(httpClient, new AppleReceiptRequest { ReceiptBytes = receiptData }, apiCommand);
            return result.ToObject<AppleReceiptResponse>();
        }

        /// <summary>
        ///     Send base64 encoded string AppleReceipt bytes to the server for information details
        /// </summary>
        public async Task<bool> ProcessAppleReceiptInfo(string token, byte[] receiptData)
        {
            // Unlike GetAppleReceiptInfo, this method and the next use the tokened client and the
            // AppleServices path rather than ApplePublicServices.
            string apiCommand = "api/AppleServices/ProcessAppleReceiptInfo";
            HttpClient httpClient = GetReusableHttpClient(token);
            JToken result = await PostRequestObjectAsync(httpClient, new AppleReceiptRequest { ReceiptBytes = receiptData }, apiCommand);
            return result.Value<bool>();
        }

        /// <summary>
        ///     Send base64 encoded string AppleReceipt bytes to the server for information details
        /// </summary>
        public async Task<SubscriptionInfoResponse> GetUserAppleActiveSubscription(string token, byte[] receiptData)
        {
            string apiCommand = "api/AppleServices/GetUserActiveSubscription";
            HttpClient httpClient = GetReusableHttpClient(token);
            JToken result = await PostRequestObjectAsync(httpClient, new AppleReceiptRequest { ReceiptBytes = receiptData }, apiCommand);
            return result.ToObject<SubscriptionInfoResponse>();
        }

        public async Task<SubscriptionInfoResponse> GetUserActiveSubscriptionOnlyFromServer(string token)
        {
            string apiCommand = "api/AppleServices/GetUserActiveSubscriptionOnlyFromServer";
            HttpClient httpClient = GetReusableHttpClient(token);
            Dictionary<string, string> dict = CreateInstanceOfParams(false);
            // Unlike the sibling subscription lookups this is a POST, with the empty dictionary
            // sent as the JSON body {}.
            JToken result = await PostRequestObjectAsync(httpClient, dict, apiCommand);
            return result.ToObject<SubscriptionInfoResponse>();
        }

        public async Task<IList<SubscriptionInfoDTO>> GetKnownSubscriptions(string token)
        {
            string apiCommand = "api/Subscriptions/GetAllKnownSubscriptions";
            HttpClient httpClient = GetReusableHttpClient(token);
            Dictionary<string, string> dict = CreateInstanceOfParams(false);
            JToken result = await GetRequestResultObjectAsync(httpClient, dict, apiCommand);
            // The body is an object wrapping the list, and only its Items are returned.
            return result.ToObject<GenericListResponse<SubscriptionInfoDTO>>().Items;
        }

        public async Task<SubscriptionInfoResponse> GetUserActiveSubscription(string token)
        {
            string apiCommand = "api/Subscriptions/GetUserActiveSubscription";
            HttpClient httpClient = GetReusableHttpClient(token);
            Dictionary<string, string> dict = CreateInstanceOfParams(false);
            JToken result = await GetRequestResultObjectAsync(httpClient, dict, apiCommand);
            return result.ToObject<SubscriptionInfoResponse>();
        }

        public async Task<bool> AcknowledgeSubscription(string token, string orderId)
        {
            string apiCommand = "api/Subscriptions/AcknowledgeSubscription";
            HttpClient httpClient = GetReusableHttpClient(token);
            // The order id is serialized as a JSON string, so abc is sent with its quotes as
            // "abc".
            JToken result = await PostRequestObjectAsync(httpClient, orderId, apiCommand);
            return result.ToObject<bool>();
        }

        public async Task<bool> SendFeedback(string token, UserFeedbackDTO userFeedbackDTO)
        {
            var apiCommand = "api/UserInfo/SendFeedback";
            var httpClient = GetReusableHttpClient(token);
            var result = await PostRequestObjectAsync(httpClient, userFeedbackDTO, apiCommand);

            return result.Value<bool>();
        }

        public async Task<bool> SendComplain(string token, UserResultsComplainDTO feedbackDTO)
        {
            var apiCommand = "api/UserInfo/SendComplain";
            var httpClient = GetReusableHttpClient(token);
            var result = await PostRequestObjectAsync(httpClient, feedbackDTO, apiCommand);

            return result.Value<bool>();
        }

        /// <summary>
        /// The three steps must run in order: ask the server for an upload target, PUT the bytes
        /// there, then confirm with the returned relative path; the confirm call's string result is
        /// returned.
        /// </summary>
        public async Task<string> UploadNewAvatar(string token, string fileName, byte[] fileStream, string mimeType)
        {
            var createAvatarChangeRequestCommand = "api/UserAvatar/CreateAvatarChangeRequest";
            var processUploadedCommand = "api/UserAvatar/ChangeAvatar";

            //we request upload URL for the image
            var httpClient = GetReusableHttpClient(token);
            // The response supplies UploadUrl, used for the PUT, and RelativePath, sent back in
            // the final step.
            var result = await PostRequestObjectAsync(httpClient, new CreateAvatarChangeRequest { FileName = fileName, MimeType = mimeType }, createAvatarChangeRequestCommand);
            var response = result.ToObject<AvatarChangeResponse>();

            //then we upload it
            var uploadingClient = new HttpClient();
            // The bytes go as raw content with no content type header; mimeType reached the server
            // only in the first step.
            var uploadResult = await uploadingClient.PutAsync(response.UploadUrl, new ByteArrayContent(fileStream));
            // A failed PUT throws here, so the confirm step never runs for an upload that did not
            // succeed.
            CheckResultStatus(uploadResult);

            //now we need to tell the server that photo was uploaded successfully
            httpClient = GetReusableHttpClient(token);
            result = await PostRequestObjectAsync(httpClient, new AvatarChangeRequest { RelativePath = response.RelativePath }, processUploadedCommand);

            // Value<string>() reads a bare JSON string body.
            return result.Value<string>();
        }
    }
}
