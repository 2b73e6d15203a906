/*
 * General call outcomes; Success is zero, so it is also the enum default.
 */
namespace Cynelin.Shared.Domain.DTO
{
    public enum ResponseStatus
    {
        Success=0,
        Error=1,
        NoInternet=2
    }
}
