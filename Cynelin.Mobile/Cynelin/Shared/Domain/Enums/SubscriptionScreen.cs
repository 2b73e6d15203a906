// Written for the build: the enum SubscriptionScreen, with only the members its callers use.
namespace Cynelin.Shared.Domain
{
    public enum SubscriptionScreen
    {
    }
}
