// Written for the build: the enum UpdateProfileResult, with only the members its callers use.
namespace Cynelin.Shared.Domain
{
    public enum UpdateProfileResult
    {
        Success = 0,
        EmailAlreadyExist,
        MustConfirmEmail
    }
}
