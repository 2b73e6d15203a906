// Written for the build: the enum RewardResponseStatus, with only the members its callers use.
namespace Cynelin.Shared.Domain
{
    public enum RewardResponseStatus
    {
        Saved = 0,
        AlreadySet
    }
}
