/*
 * Wraps one SubscriptionInfoDTO that describes a subscription.
 */
namespace Cynelin.Shared.Domain.DTO.Responses
{
    public class SubscriptionInfoResponse
    {
        public SubscriptionInfoDTO SubscriptionInfo { get; set; }
    }
}
