/*
 * Decides whether the current device should see banner ads by passing the default locale's country
 * and language to the configuration service. User and configuration services are resolved from the
 * global container when the activity object is constructed. Subclasses must supply billing and
 * checks-left initialisation.
 */
using com.cynelin.co.app.AndroidServices;

using BelneVik.Mobile.Infrastructure;

using Cynelin.Mobile.Business.Interfaces;

using System.Threading.Tasks;

namespace com.cynelin.co.app.Activities
{
    public abstract class BaseAdsActivity : BaseAppCompatActivity
    {
        protected IUserService _userService = GlobalContext.Container.Resolve<IUserService>();
        protected IConfigurationService _configurationService = GlobalContext.Container.Resolve<IConfigurationService>();

        protected async Task<bool> ShouldShowBannerForCurrentUser()
        {
            var country = Java.Util.Locale.Default.Country;
            var language = Java.Util.Locale.Default.Language;
            return await _configurationService.ShouldShowBannerForCurrentDevice(country, language);
        }

        protected abstract Task InitBillingInfo();

        protected abstract Task InitChecksLeft();
    }
}
