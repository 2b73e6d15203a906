// Written for the build: the enum ExperimentType, with only the members its callers use.
namespace Cynelin.Shared.Domain
{
    public enum ExperimentType
    {
        Package,
        Subscription
    }
}
