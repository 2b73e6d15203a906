// Written for the build: a subscription the store sells, with the members its callers read.
namespace Cynelin.Shared.Domain.Subscriptions
{
    public class SubscriptionProductInfo : ProductInfo
    {
        public bool HasTrial { get; set; }
        public bool IsAlternative { get; set; }
    }
}
