/*
 * Fetches configuration values from the server: ad-showing settings, the minimum supported client
 * version, a file's public link, the invite-friend URL and the credits rewarded for an answer.
 * Each method fills a parameter collection from CreateInstanceOfParams with its arguments as
 * strings. It passes that collection and a relative method path to GetRequestResultObjectAsync,
 * then converts the returned token with ToObject into its return type. Only
 * GetAdShowingConfiguration takes its client from GetReusableHttpClient(token); the rest build a
 * new HttpClient, and the two that need the token send it as a parameter.
 */
using Cynelin.Shared.Domain.DTO;
using Cynelin.Shared.Domain.DTO.Responses;
using BelneVik.Mobile.WebClient;
using Cynelin.Shared.Domain;
using System.Threading.Tasks;
using System.Net.Http;
using Cynelin.Shared.Domain.DTO.Requests;

namespace Cynelin.Mobile.WebClient
{
    public class ConfigurationApiClient : BaseApiClient, IConfigurationApiClient
    {
        /// <summary>
        /// The token reaches the server only through the client from GetReusableHttpClient. Country
        /// code and language are sent as given.
        /// </summary>
        public async Task<AdShowingConfigurationDTO> GetAdShowingConfiguration(string token, string countryCode, string language)
        {
            var methodName = "api/Configuration/GetAdShowingConfiguration";

            var client = GetReusableHttpClient(token);

            var parameters = CreateInstanceOfParams();
            parameters.Add("countryCode", countryCode);
            parameters.Add("language", language);

            var response = await GetRequestResultObjectAsync(client, parameters, methodName);
            return response.ToObject<AdShowingConfigurationDTO>();
        }

        /// <summary>
        /// No token is taken, so a new HttpClient is used. For a defined value, ToString sends the
        /// enum member's name rather than its number. The version goes out under the key
        /// deviceVersionString.
        /// </summary>
        public async Task<MinimumVersionInfoResponse> GetMinimumClientVersion(DeviceType deviceType, string deviceVersion)
        {
            var methodName = "api/Configuration/GetMinimumVersion";

            var client = new HttpClient();

            var parameters = CreateInstanceOfParams();
            parameters.Add("deviceType", deviceType.ToString());
            parameters.Add("deviceVersionString", deviceVersion);

            var response = await GetRequestResultObjectAsync(client, parameters, methodName);
            return response.ToObject<MinimumVersionInfoResponse>();
        }

        /// <summary>
        /// The token travels as a parameter named token rather than through the client, and the
        /// Guid is sent in its default hyphenated ToString form.
        /// </summary>
        public async Task<string> GetPublicFileUrl(string token, System.Guid fileId)
        {
            var methodName = "api/Configuration/GetUserFilePublicLink";
            var client = new HttpClient();
            var parameters = CreateInstanceOfParams();
            parameters.Add("token", token);
            parameters.Add("fileId", fileId.ToString());

            var response = await GetRequestResultObjectAsync(client, parameters, methodName);
            return response.ToObject<string>();
        }

        public async Task<string> GetInviteFriendUrl(string token)
        {
            var methodName = "api/Configuration/GetInviteFriendUrl";

            var client = new HttpClient();
            var parameters = CreateInstanceOfParams();
            parameters.Add("token", token);

            var response = await GetRequestResultObjectAsync(client, parameters, methodName);
            return response.ToObject<string>();
        }

        /// <summary>
        /// Both enums are sent by name, and the reply must convert to an int, which is returned as
        /// the credit count.
        /// </summary>
        public async Task<int> GetRewardAnswerCreditsSize(DeviceType deviceType, SurveyType surveyType)
        {
            var methodName = "api/Configuration/GetRewardAnswerCreditsSize";

            var client = new HttpClient();
            var parameters = CreateInstanceOfParams();
            parameters.Add("deviceType", deviceType.ToString());
            parameters.Add("surveyType", surveyType.ToString());

            var response = await GetRequestResultObjectAsync(client, parameters, methodName);
            return response.ToObject<int>();
        }
    }
}
