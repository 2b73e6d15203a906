// Written for the build: the enum PaymentProvider, with only the members its callers use.
namespace Cynelin.Shared.Domain
{
    public enum PaymentProvider
    {
    }
}
