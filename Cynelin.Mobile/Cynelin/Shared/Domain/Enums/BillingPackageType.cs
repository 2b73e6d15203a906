// Written for the build: the enum BillingPackageType, with only the members its callers use.
namespace Cynelin.Shared.Domain
{
    public enum BillingPackageType
    {
        // Credits every new account starts with.
        Free = 0,
        // Credits bought in the store.
        Purchase,
        // Credits given for a survey answer.
        Reward
    }
}
