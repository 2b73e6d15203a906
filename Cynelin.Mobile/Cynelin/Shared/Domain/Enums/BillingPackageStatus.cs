// Written for the build: the enum BillingPackageStatus, with only the members its callers use.
namespace Cynelin.Shared.Domain
{
    public enum BillingPackageStatus
    {
        Active = 0,
        Refunded
    }
}
