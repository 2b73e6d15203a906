// Written for the build: the enum FileStatus, with only the members its callers use.
namespace Cynelin.Shared.Domain
{
    public enum FileStatus
    {
        // A file whose check waits for an overdue payment; it is the one that can be retried.
        PaymentRequired = -1,
        UploadFailed = PaymentRequired,
        // A row the server has not reported yet.
        Unknown = 0,
        Uploading = Unknown,
        PreUploaded = 1,
        Uploaded = PreUploaded,
        Starting,
        Pending = Starting,
        Sending,
        Processing,
        Available,
        Success = 20,
        Complete = Success,
        Cancelled,
        NoReport = Cancelled,
        Error = 30
    }
}
