// Written for the build: the enum DeviceNotificationTargetActivity, with only the members its callers use.
namespace Cynelin.Shared.Domain
{
    public enum DeviceNotificationTargetActivity
    {
        MainActivity = 0,
        ManageSubscriptions,
        PurchaseChecks,
        ProfileActivity,
        RegisterInsufficitentFilesActivity
    }
}
