// Written for the build: the enum FileProcessingResponseStatus, with only the members its callers use.
namespace Cynelin.Shared.Domain
{
    public enum FileProcessingResponseStatus
    {
        Success = 0,
        PaymentRequired,
        NotEnoughCreditsToProcessWholeFile,
        Error
    }
}
