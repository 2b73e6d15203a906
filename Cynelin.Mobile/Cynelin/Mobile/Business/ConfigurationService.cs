/*
 * Wraps the configuration API: ad visibility, client version checks, reward credit sizes and the
 * privacy policy address. The two ad queries share one server call. Its results are cached in the
 * nullable SessionData flags, so whichever ad query runs first fills both flags and later calls
 * only read them. Device type, app version and culture come from the device feature provider, and
 * the user token comes from the current session.
 */
using System;
using System.Threading.Tasks;
using Cynelin.Mobile.Infrastructure;
using BelneVik.Mobile.Infrastructure;
using Cynelin.Mobile.WebClient;
using System.Linq;
using Cynelin.Shared.Domain;
using Cynelin.Mobile.Business.Interfaces.PlatformSpecific;
using Cynelin.Shared.Domain.DTO;
using Cynelin.Shared.Domain.DTO.Requests;
using Cynelin.Shared.Domain.DTO.Responses;
using Cynelin.Mobile.Business.Interfaces;

namespace Cynelin.Mobile.Business
{
    public class ConfigurationService : IConfigurationService
    {
        private IConfigurationApiClient _configurationApiClient = GlobalContext.Container.Resolve<IConfigurationApiClient>();
        private readonly IDeviceFeatureProvider _deviceFeatureProvider =
            GlobalContext.Container.Resolve<IDeviceFeatureProvider>();
        private readonly IToastService _toastService =
            GlobalContext.Container.Resolve<IToastService>();

        public async Task<bool> ShouldShowBannerForCurrentDevice(string countryCode, string language)
        {
            // The country and language only matter on the first call in a session. Once the flag
            // is set, later calls with other values get the cached answer.
            if (!SessionData.ShouldShowAdd.HasValue)
            {
                await InitAdSessionData(countryCode, language);
            }
            // GetValueOrDefault turns a flag that is still null into false.
            return SessionData.ShouldShowAdd.GetValueOrDefault();
        }

        public async Task<bool> IsAdSystemEnabled(string countryCode, string language)
        {
            if (!SessionData.AdsEnabled.HasValue)
            {
                await InitAdSessionData(countryCode, language);
            }
            return SessionData.AdsEnabled.GetValueOrDefault();
        }

        public async Task<bool> CheckClientVersionRequirements()
        {
            DeviceType deviceType = _deviceFeatureProvider.GetCurrentDeviceType();
            MinimumVersionInfoResponse minimumVersionInfo =
                await _configurationApiClient.GetMinimumClientVersion(deviceType, _deviceFeatureProvider.GetApplicationVersion());

            // The server receives the device type and app version. Whether the client passes is
            // decided by the response's own check for that device type.
            return minimumVersionInfo.ClientIsCompatible(deviceType);
        }

        public string GetPrivacyPolicyLink()
        {
            string deviceCulture = _deviceFeatureProvider.GetDeviceCulture();
            // Picks the one supported language that starts with the device culture, ignoring case,
            // and otherwise falls back to the first supported language. For example, with the list
            // [en, de], culture "de" gives "de" and culture "fr" gives "en". SingleOrDefault
            // throws if two entries match.
            string language = Settings.SupportedPrivacyPolicyLanguages.SingleOrDefault(
                                  l => l.StartsWith(deviceCulture, StringComparison.InvariantCultureIgnoreCase)) ??
                              Settings.SupportedPrivacyPolicyLanguages.First();

            return $"https://static-content.example/Policies/Privacy_Policy_mobile_{language}.htm";
        }

        public async Task<int> GetRewardAnswerCreditsSize(SurveyType surveyType)
        {
            DeviceType deviceType = _deviceFeatureProvider.GetCurrentDeviceType();

            return await _configurationApiClient.GetRewardAnswerCreditsSize(deviceType, surveyType);
        }

        private async Task InitAdSessionData(string countryCode, string language)
        {
            AdShowingConfigurationDTO adShowingConfigData =
                await _configurationApiClient.GetAdShowingConfiguration(SessionService.CurrentUser.Token, countryCode, language);
            
            SessionData.AdsEnabled = adShowingConfigData.AdsEnabled;
            // An ad is shown only when ads are enabled and the server also allows them for this
            // user. AdsEnabled false with ShowAdForCurrentUser true still gives false.
            SessionData.ShouldShowAdd = adShowingConfigData.AdsEnabled && adShowingConfigData.ShowAdForCurrentUser;
        }
    }
}
