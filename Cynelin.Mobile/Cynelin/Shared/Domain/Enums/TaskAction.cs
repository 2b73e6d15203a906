// Written for the build: the enum TaskAction, with only the members its callers use.
namespace Cynelin.Shared.Domain
{
    public enum TaskAction
    {
        CheckTextUniqueness = 1,
        CheckUrlUniqueness = 3
    }
}
