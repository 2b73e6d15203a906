// Written for the build: the enum RenewTokenResult, with only the members its callers use.
namespace Cynelin.Shared.Domain
{
    public enum RenewTokenResult
    {
        PasswordRequestSubmitted = 0,
        NonExistingUser
    }
}
