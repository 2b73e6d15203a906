// Written for the build: the configuration its callers read; ConfigurationService implements it.
using System.Threading.Tasks;
using Cynelin.Shared.Domain;

namespace Cynelin.Mobile.Business.Interfaces
{
    public interface IConfigurationService
    {
        Task<bool> ShouldShowBannerForCurrentDevice(string countryCode, string language);

        Task<bool> IsAdSystemEnabled(string countryCode, string language);

        Task<bool> CheckClientVersionRequirements();

        string GetPrivacyPolicyLink();

        Task<int> GetRewardAnswerCreditsSize(SurveyType surveyType);
    }
}
