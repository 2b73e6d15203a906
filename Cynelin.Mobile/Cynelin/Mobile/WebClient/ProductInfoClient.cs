/*
 * Queries the server for available products and for what a user already holds. All three methods
 * pass CreateInstanceOfParams(true) plus the device type, by enum name, to
 * GetRequestResultObjectAsync and convert the result with ToObject.
 */
using Cynelin.Shared.Domain;
using Cynelin.Shared.Domain.DTO.Responses;
using BelneVik.Mobile.WebClient;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net.Http;

namespace Cynelin.Mobile.WebClient
{
    public class ProductInfoClient : BaseApiClient, IProductInfoClient
    {
        /// <summary>
        /// The full list needs no user, so no token is taken and a new HttpClient is created. The
        /// reply is converted straight into a sequence of ProductInfo.
        /// </summary>
        public async Task<IEnumerable<ProductInfo>> GetAllProductInfoList(DeviceType type)
        {
            var methodName = "api/ProductInfo/GetProductInfoList";

            var client = new HttpClient();
            var parameters = CreateInstanceOfParams(true);
            parameters.Add("deviceType", type.ToString());

            var response = (await GetRequestResultObjectAsync(client, parameters, methodName));
            return response.ToObject<IEnumerable<ProductInfo>>();

        }

        /// <summary>
        /// Uses GetReusableHttpClient(token) so the call carries the user's token. Packages come
        /// back in UserPackagesResponse, and GetSubscriptionsForUser below follows the same steps
        /// for subscriptions.
        /// </summary>
        public async Task<UserPackagesResponse> GetProductsForUser(string token, DeviceType type)
        {
            var methodName = "api/UserPackage/GetProductsForUser";

            var client = GetReusableHttpClient(token);
            var parameters = CreateInstanceOfParams(true);
            parameters.Add("deviceType", type.ToString());

            var response = await GetRequestResultObjectAsync(client, parameters, methodName);
            return response.ToObject<UserPackagesResponse>();
        }

        public async Task<UserSubscriptionsResponse> GetSubscriptionsForUser(string token, DeviceType type)
        {
            var methodName = "api/UserSubscription/GetSubscriptionsForUser";

            var client = GetReusableHttpClient(token);
            var parameters = CreateInstanceOfParams(true);
            parameters.Add("deviceType", type.ToString());

            var response = await GetRequestResultObjectAsync(client, parameters, methodName);
            return response.ToObject<UserSubscriptionsResponse>();
        }
    }
}
