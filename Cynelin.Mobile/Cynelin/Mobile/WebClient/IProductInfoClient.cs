/*
 * Declares asynchronous product lookups: a token-free product list for a device type, and a user's
 * packages and subscriptions keyed by token.
 */
using Cynelin.Shared.Domain;
using Cynelin.Shared.Domain.DTO.Responses;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cynelin.Mobile.WebClient
{
    public interface IProductInfoClient
    {
        Task<IEnumerable<ProductInfo>> GetAllProductInfoList(DeviceType type);
        Task<UserPackagesResponse> GetProductsForUser(string token, DeviceType type);
        Task<UserSubscriptionsResponse> GetSubscriptionsForUser(string token, DeviceType type);
    }
}
