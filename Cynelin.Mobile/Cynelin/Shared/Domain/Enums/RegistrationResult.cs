// Written for the build: the enum RegistrationResult, with only the members its callers use.
namespace Cynelin.Shared.Domain
{
    public enum RegistrationResult
    {
        Undefined = 0,
        OperationCompleted,
        Success = OperationCompleted,
        WaitingConfirmationEmail,
        NotConfirmed = WaitingConfirmationEmail,
        Error
    }
}
