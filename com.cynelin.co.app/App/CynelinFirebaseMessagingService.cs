/*
 * Handles Firebase Cloud Messaging events for the app. A new device token is passed to the user
 * service, and any exception from that call is logged. Each incoming message goes to
 * SendNotification, which reads the TargetActivity and NotificationType strings from the data
 * payload and turns them into enums through InitializePushData. It then switches on the type: file
 * messages update or delete state through the job status checker, while purchase and generic
 * messages become status-bar notifications. Services come from GlobalContext.Container, some
 * lazily and some at construction, so the container must be configured before Android creates this
 * service.
 */
using System;
using Android.App;
using Android.Gms.Tasks;
using Android.Runtime;
using Firebase.Messaging;
using Plugin.Settings;
using BelneVik.Mobile.Business.Interfaces.PlatformSpecific;
using BelneVik.Mobile.Infrastructure;
using Cynelin.Mobile.Business.Interfaces;
using Cynelin.Mobile.Business.Interfaces.PlatformSpecific;
using Cynelin.Shared.Domain;
using Cynelin.Shared.Domain.DTO;

namespace com.cynelin.co.app.App
{
    /// <summary>
    /// It is exported with the Firebase messaging event filter so that Firebase can deliver
    /// messages and new tokens to this service.
    /// </summary>
    [Service(Exported = true)]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class CynelinFirebaseMessagingService : FirebaseMessagingService
    {
        public override void OnMessageReceived(RemoteMessage message)
        {
            // SendNotification is async void, so this override returns as soon as that method
            // reaches its first await, and the status updates finish later.
            SendNotification(message);
        }

        public override void OnNewToken(string p0)
        {
            // The token is registered with the user service before the base implementation runs.
            SendRegistrationToServer(p0);
            base.OnNewToken(p0);
        }

        private void SendRegistrationToServer(string token)
        {
            // An exception thrown by RegisterDeviceToken is logged and not rethrown.
            try
            {
               _userService.RegisterDeviceToken(DeviceType.Android, token);
            }
            catch (Exception e)
            {
                _logger.LogException(e);
            }
        }

        // These three resolve from the global container on their first Value access, not when the
        // service object is built.
        private Lazy<IJobStatusChecker> _jobStatusChecker
            = new Lazy<IJobStatusChecker>(() => {return GlobalContext.Container.Resolve<IJobStatusChecker>();});

        private Lazy<IToastService> _toastService
            = new Lazy<IToastService>(() => { return GlobalContext.Container.Resolve<IToastService>(); });

        private Lazy<IDeviceFeatureProvider> _deviceFeatureProvider 
            = new Lazy<IDeviceFeatureProvider>(() => { return GlobalContext.Container.Resolve<IDeviceFeatureProvider>(); });

        // Unlike the lazy fields, these resolve during construction, so the container must already
        // hold both services.
        private IUserService _userService = GlobalContext.Container.Resolve<IUserService>();
        private ILogger _logger = GlobalContext.Container.Resolve<ILogger>();

        private async void SendNotification(RemoteMessage messageObject)
        {
            // A payload without TargetActivity or NotificationType leaves that value null.
            messageObject.Data.TryGetValue("TargetActivity", out var targetActivityString);
            // This is null when the message has no notification payload, and only the
            // FileProcessed branch checks for that.
            var notification = messageObject.GetNotification();
            messageObject.Data.TryGetValue("NotificationType", out var notificationTypeString);
            DeviceNotificationTargetActivity targetActivity;
            DeviceNotificationType notificationType;
            // Missing or empty strings keep the defaults Generic and MainActivity. For example, a
            // payload with only NotificationType "FileDeleted" gives FileDeleted with
            // MainActivity.
            InitializePushData(targetActivityString, notificationTypeString, out targetActivity, out notificationType);
            // The notifier is resolved anew for each message rather than held in a field.
            var statusBarNotifier = GlobalContext.Container.Resolve<IStatusBarNotificationService>();
            switch (notificationType)
            {
                case DeviceNotificationType.FileProcessed:
                    {
                        // This branch needs FileName, FileId, UserId and FileStatus in the data
                        // payload, and FileId must be a Guid string.
                        var fileName = messageObject.Data["FileName"];
                        var fileId = messageObject.Data["FileId"];
                        var userId = messageObject.Data["UserId"];

                        string title;
                        string text;
                        if (notification != null)
                        {
                            title = notification.Title;
                            text = notification.Body;
                        }
                        else
                        {
                            // Without a notification payload, the title comes from a resource
                            // format whose placeholder receives the file name, and the body text
                            // is used unformatted.
                            var titleFormat = GetString(Resource.String.Cynelin_Esq_FirebaseMsg_FileProcessed_Title);
                            var textFormat = GetString(Resource.String.Cynelin_Esq_FirebaseMsg_FileProcessed_Text);

                            title = string.Format(titleFormat, fileName);
                            text = textFormat;
                        }
                        
                        //only show if the notification does not arrive to currently run application to avoid duplicity
                        if (!_deviceFeatureProvider.Value.IsAppInForeground())
                            statusBarNotifier.ShowFileProcessedNotification(title, text, userId, fileId, fileName);

                        //notify the system that the message has been delivered to device (show that file is ready on UI)
                        var fileStatus = Enum.Parse<FileStatus>(messageObject.Data["FileStatus"]);
                        // Guid.Parse and Enum.Parse throw on a malformed id or on a status that is
                        // not a FileStatus name or number, and the update does not happen then.
                        await _jobStatusChecker.Value.UpdateFileStatus(Guid.Parse(fileId), fileStatus);

                        //show the toast message only if the app is open
                        if (_deviceFeatureProvider.Value.IsAppInForeground())
                            _toastService.Value.ShowToastMessage(GetString(Resource.String.Cynelin_Esq_JobStatus_FileNowAvailable));

                        break;
                    }
                case DeviceNotificationType.FileStatusChanged:
                    // While the app is in the background, this type is dropped and no status
                    // update is made.
                    if(_deviceFeatureProvider.Value.IsAppInForeground())
                    {
                        var fileId = messageObject.Data["FileId"];
                        var fileStatus = Enum.Parse<FileStatus>(messageObject.Data["FileStatus"]);
                        //this status notification must be handled in silent mode now.
                        //there is another notification on file processed (Cynelin_Esq_FirebaseMsg_FileProcessed_Title)
                        //the usual alert can be generated in this notification as well (would generate duplicity)
                        await _jobStatusChecker.Value.UpdateFileStatus(Guid.Parse(fileId), fileStatus);
                    }
                    break;
                case DeviceNotificationType.FileDeleted:
                    // The deletion is processed whether or not the app is in the foreground.
                    var fileIdToDelete = messageObject.Data["FileId"];
                    await _jobStatusChecker.Value.ProcessFileDeletion(Guid.Parse(fileIdToDelete));
                    break;
                case DeviceNotificationType.TrialExpired:
                    // The target activity chooses between the registration purchase notification
                    // and the plain one, and both take their title and body from the notification
                    // payload.
                    if(targetActivity == DeviceNotificationTargetActivity.RegisterInsufficitentFilesActivity)
                    {
                        statusBarNotifier.ShowPurchaseMoreByRegistrationNotification(notification.Title, notification.Body);
                    }
                    else
                    {
                        statusBarNotifier.ShowPurchaseMoreNotification(notification.Title, notification.Body);
                    }
                    break;
                case DeviceNotificationType.Generic:
                    // A message with no NotificationType also lands here, and the parsed target
                    // activity is passed along.
                    statusBarNotifier.ShowGenericMessage(notification.Title, notification.Body, targetActivity);
                    break;
                // Any other notification type is ignored.
                default:
                    break;
            }                        
        }

        // Turns payload strings into enums. Enum.TryParse writes the type's default value when it
        // fails, so a non-empty string that does not parse yields the enum's zero value rather
        // than Generic or MainActivity. Parsing is case-sensitive and also accepts numeric
        // strings.
        public static void InitializePushData(string targetActivityString, string notificationTypeString, out DeviceNotificationTargetActivity targetActivity, out DeviceNotificationType notificationType)
        {
            notificationType = DeviceNotificationType.Generic;
            targetActivity = DeviceNotificationTargetActivity.MainActivity;

            if (!string.IsNullOrEmpty(targetActivityString))
                Enum.TryParse(targetActivityString, out targetActivity);

            if (!string.IsNullOrEmpty(notificationTypeString))
                Enum.TryParse(notificationTypeString, out notificationType);
        }
    }
}
