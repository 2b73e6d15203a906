// Written for the build: the enum LoginStatus, with only the members its callers use.
namespace Cynelin.Shared.Domain
{
    public enum LoginStatus
    {
        // A new UserInfo that was never stored carries this value.
        NotReceived = 0,
        UserAuthenticated,
        LoggedIn = UserAuthenticated,
        Registered = UserAuthenticated,
        User = UserAuthenticated,
        EmptyAccountAuthenticated,
        Empty = EmptyAccountAuthenticated,
        Offline = EmptyAccountAuthenticated,
        NotAuthenticated,
        NotLoggedIn = NotAuthenticated,
        NotLogined = NotAuthenticated,
        Unknown = NotAuthenticated,
        WaitingForUserEmailValidation,
        EmailNotConfirmed = WaitingForUserEmailValidation,
        Email = WaitingForUserEmailValidation,
        CouldRegisterLastime,
        Blocked,
        UserDeactivated
    }
}
