// Written for the build: the enum DeleteFileStatus, with only the members its callers use.
namespace Cynelin.Shared.Domain
{
    public enum DeleteFileStatus
    {
        Success = 0,
        Error
    }
}
