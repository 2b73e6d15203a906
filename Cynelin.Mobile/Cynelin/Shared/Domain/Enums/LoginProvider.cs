// Written for the build: the enum LoginProvider, with only the members its callers use.
namespace Cynelin.Shared.Domain
{
    public enum LoginProvider
    {
        Google,
        LinkedIn
    }
}
