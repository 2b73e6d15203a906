// Written for the build: the enum RewardType, with only the members its callers use.
namespace Cynelin.Shared.Domain
{
    public enum RewardType
    {
    }
}
