// Written for the build: the enum GetFilesStatus, with only the members its callers use.
namespace Cynelin.Shared.Domain
{
    public enum GetFilesStatus
    {
        Success = 0,
        // No file found, or the caller is not authorized.
        NotFound = 1
    }
}
