// Written for the build: the enum DeviceType, with only the members its callers use.
namespace Cynelin.Shared.Domain
{
    public enum DeviceType
    {
        Android
    }
}
