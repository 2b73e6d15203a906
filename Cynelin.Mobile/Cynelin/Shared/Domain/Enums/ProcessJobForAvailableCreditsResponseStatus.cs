// Written for the build: the enum ProcessJobForAvailableCreditsResponseStatus, with only the members its callers use.
namespace Cynelin.Shared.Domain
{
    public enum ProcessJobForAvailableCreditsResponseStatus
    {
        Success = 0,
        Error
    }
}
