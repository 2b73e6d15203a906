// Written for the build: the enum TaskStatus, with only the members its callers use.
namespace Cynelin.Shared.Domain
{
    public enum TaskStatus
    {
        Starting = 0,
        Error
    }
}
