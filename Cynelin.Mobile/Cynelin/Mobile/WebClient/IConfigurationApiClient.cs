/*
 * Asynchronous server lookups of configuration values, each returning a task; the version and
 * reward-size lookups take no token and depend only on device and survey type.
 */
using System;
using System.Threading.Tasks;
using Cynelin.Shared.Domain;
using Cynelin.Shared.Domain.DTO;
using Cynelin.Shared.Domain.DTO.Responses;

namespace Cynelin.Mobile.WebClient
{
    public interface IConfigurationApiClient
    {
        Task<AdShowingConfigurationDTO> GetAdShowingConfiguration(string token, string countryCode, string language);

        Task<MinimumVersionInfoResponse> GetMinimumClientVersion(DeviceType deviceType, string deviceVersion);

        Task<string> GetPublicFileUrl(string token, Guid fileId);

        Task<string> GetInviteFriendUrl(string token);

        Task<int> GetRewardAnswerCreditsSize(DeviceType deviceType, SurveyType surveyType);
    }
}
