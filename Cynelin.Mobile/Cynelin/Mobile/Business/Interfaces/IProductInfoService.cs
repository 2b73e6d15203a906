// Written for the build: the products its callers list; ProductInfoService implements it.
using System.Collections.Generic;
using System.Threading.Tasks;
using Cynelin.Shared.Domain;
using Cynelin.Shared.Domain.Subscriptions;

namespace Cynelin.Mobile.Business.Interfaces
{
    public interface IProductInfoService
    {
        Task<IEnumerable<ProductInfo>> GetAllProductInfoList();

        Task<IEnumerable<SubscriptionProductInfo>> GetAllSubscriptionsInfoList();
    }
}
