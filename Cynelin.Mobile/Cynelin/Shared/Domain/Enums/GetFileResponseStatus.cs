// Written for the build: the enum GetFileResponseStatus, with only the members its callers use.
namespace Cynelin.Shared.Domain
{
    public enum GetFileResponseStatus
    {
        Success = 0,
        // No file found, or the caller is not authorized.
        NotFound = 1
    }
}
