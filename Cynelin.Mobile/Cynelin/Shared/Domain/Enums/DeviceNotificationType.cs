// Written for the build: the enum DeviceNotificationType, with only the members its callers use.
namespace Cynelin.Shared.Domain
{
    public enum DeviceNotificationType
    {
        Generic = 0,
        FileProcessed,
        FileStatusChanged,
        FileDeleted,
        TrialExpired,
        PurchaseMoreExpired,
        PurchaseMoreCreditsLeft,
        CheckFinished,
        AlertsReminder
    }
}
