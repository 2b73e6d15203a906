// Written for the build: the enum AuthorizationResult, with only the members its callers use.
namespace Cynelin.Shared.Domain
{
    public enum AuthorizationResult
    {
        Undefined = 0,
        AuthorizedSuccessfully,
        Authorized = AuthorizedSuccessfully,
        Success = AuthorizedSuccessfully,
        IncorrectCredentials,
        EmailNotConfirmed,
        InvalidTokenCredentials,
        PermissionDenied,
        UnexpectedError
    }
}
