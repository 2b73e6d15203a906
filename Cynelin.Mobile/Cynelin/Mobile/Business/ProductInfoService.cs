/*
 * Fetches the packages and subscriptions offered to the signed-in user on this device type, using
 * the session token. When the server response carries an experiment version, it is recorded in
 * analytics under the Package or Subscription experiment type before the list is returned. Both
 * lists come back sorted by their Order value.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BelneVik.Mobile.Infrastructure;
using Cynelin.Mobile.Business.Interfaces;
using Cynelin.Mobile.Business.Interfaces.PlatformSpecific;
using Cynelin.Mobile.Domain;
using Cynelin.Mobile.Infrastructure;
using Cynelin.Mobile.WebClient;
using Cynelin.Shared.Domain;
using Cynelin.Shared.Domain.Subscriptions;

namespace Cynelin.Mobile.Business
{
    public class ProductInfoService : IProductInfoService
    {
        private IProductInfoClient _productInfoClient = GlobalContext.Container.Resolve<IProductInfoClient>();
        private IAnalyticsService _analyticsService = GlobalContext.Container.Resolve<IAnalyticsService>();

        private IDeviceFeatureProvider _deviceFeatureProvider =
                GlobalContext.Container.Resolve<IDeviceFeatureProvider>();

        public async Task<IEnumerable<ProductInfo>> GetAllProductInfoList()
        {
            UserInfo userInfo = SessionService.CurrentUser;

            Cynelin.Shared.Domain.DTO.Responses.UserPackagesResponse info =
                await _productInfoClient.GetProductsForUser(userInfo.Token, _deviceFeatureProvider.GetCurrentDeviceType());

            // Without an experiment version there is no analytics call. The experiment title is
            // passed on as given.
            if (info.ExperimentVersion.HasValue)
            {
                _analyticsService.SetUserExperimentInfo(ExperimentType.Package.ToString(), 
                    info.ExperimentVersion.Value, info.ExperimentTitle);
            }

            // OrderBy sorts ascending and is stable, so products with equal Order keep the
            // server's order. The sort is deferred until the result is enumerated.
            return info.Products.OrderBy(p => p.Order);
        }

        public async Task<IEnumerable<SubscriptionProductInfo>> GetAllSubscriptionsInfoList()
        {
            UserInfo userInfo = SessionService.CurrentUser;

            Cynelin.Shared.Domain.DTO.Responses.UserSubscriptionsResponse info = await _productInfoClient.GetSubscriptionsForUser(userInfo.Token, _deviceFeatureProvider.GetCurrentDeviceType());

            if (info.ExperimentVersion.HasValue)
            {
                _analyticsService.SetUserExperimentInfo(ExperimentType.Subscription.ToString(), 
                    info.ExperimentVersion.Value, info.ExperimentTitle);
            }

            // Same ordering as the package list, applied to the subscription products.
            return info.Products.OrderBy(p => p.Order);
        }
    }
}
