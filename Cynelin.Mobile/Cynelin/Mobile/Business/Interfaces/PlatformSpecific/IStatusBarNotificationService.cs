// Written for the build: the notifications the push message service shows.
using Cynelin.Shared.Domain;

namespace Cynelin.Mobile.Business.Interfaces.PlatformSpecific
{
    /// <summary>
    /// Shows device notifications; every method takes the title and text to display.
    /// </summary>
    public interface IStatusBarNotificationService
    {
        void ShowFileProcessedNotification(string title, string text, string userId, string fileId, string fileName);

        void ShowPurchaseMoreNotification(string title, string text);

        void ShowPurchaseMoreByRegistrationNotification(string title, string text);

        /// <summary>
        /// targetActivity is one DeviceNotificationTargetActivity value, such as MainActivity or
        /// ProfileActivity.
        /// </summary>
        void ShowGenericMessage(string title, string text, DeviceNotificationTargetActivity targetActivity);
    }
}
