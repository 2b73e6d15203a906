// Written for the build: the enum DownloadType, with only the members its callers use.
namespace Cynelin.Shared.Domain
{
    public enum DownloadType
    {
        // The file as it was uploaded.
        Original = 0,
        // The file as the server converted it for checking.
        Converted = 1
    }
}
