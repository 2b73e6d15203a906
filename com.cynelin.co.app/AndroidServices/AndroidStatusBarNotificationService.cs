// Written for the build: status bar notifications whose tap opens SplashActivity, which routes by the extras.
using Android.App;
using Android.Content;
using AndroidX.Core.App;
using Cynelin.Mobile.Business.Interfaces.PlatformSpecific;
using Cynelin.Shared.Domain;
using com.cynelin.co.app.Activities;

namespace com.cynelin.co.app.AndroidServices
{
    /// <summary>
    /// Each notification opens SplashActivity with NotificationType and TargetActivity extras
    /// holding enum names; file notifications also carry a FileId.
    /// </summary>
    public class AndroidStatusBarNotificationService : IStatusBarNotificationService
    {
        private const string ChannelId = "cynelin_notifications";
        /// <summary>
        /// Each Show increments this value, so each notification gets its own id and request code,
        /// and a new notification does not replace an earlier one; counting starts again with a new
        /// instance.
        /// </summary>
        private int _lastNotificationId;

        public void ShowFileProcessedNotification(string title, string text, string userId, string fileId, string fileName)
        {
            // The file's id is added as the FileId extra next to the type and target.
            var intent = CreateSplashIntent(DeviceNotificationType.CheckFinished, DeviceNotificationTargetActivity.MainActivity);
            intent.PutExtra("FileId", fileId);
            Show(title, text, intent);
        }

        public void ShowPurchaseMoreNotification(string title, string text)
        {
            Show(title, text, CreateSplashIntent(DeviceNotificationType.PurchaseMoreCreditsLeft, DeviceNotificationTargetActivity.PurchaseChecks));
        }

        public void ShowPurchaseMoreByRegistrationNotification(string title, string text)
        {
            Show(title, text, CreateSplashIntent(DeviceNotificationType.PurchaseMoreExpired, DeviceNotificationTargetActivity.ManageSubscriptions));
        }

        public void ShowGenericMessage(string title, string text, DeviceNotificationTargetActivity targetActivity)
        {
            Show(title, text, CreateSplashIntent(DeviceNotificationType.AlertsReminder, targetActivity));
        }

        private static Intent CreateSplashIntent(DeviceNotificationType notificationType, DeviceNotificationTargetActivity targetActivity)
        {
            var intent = new Intent(Application.Context, typeof(SplashActivity));
            intent.PutExtra("NotificationType", notificationType.ToString());
            intent.PutExtra("TargetActivity", targetActivity.ToString());
            return intent;
        }

        private void Show(string title, string text, Intent intent)
        {
            var context = Application.Context;
            var notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);
            // The channel is created on every show; creating a channel with an existing id does
            // not add a second channel.
            notificationManager.CreateNotificationChannel(new NotificationChannel(ChannelId, context.GetString(Resource.String.app_name), NotificationImportance.Default));

            int notificationId = ++_lastNotificationId;
            // The distinct request code keeps each notification's extras separate, because
            // UpdateCurrent replaces the extras only of a pending intent with the same request
            // code; Immutable sets the mutability flag that newer Android versions require.
            var pendingIntent = PendingIntent.GetActivity(context, notificationId, intent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable);
            var notification = new NotificationCompat.Builder(context, ChannelId)
                .SetContentTitle(title)
                .SetContentText(text)
                .SetSmallIcon(Resource.Drawable.ic_notification)
                .SetAutoCancel(true)
                .SetContentIntent(pendingIntent)
                .Build();

            notificationManager.Notify(notificationId, notification);
        }
    }
}
