/*
 * Constant key strings shared by code that stores and reads activity data. The values of FILE_ID,
 * USER_ID, FILE_NAME and FILE_STATUS match the data payload keys that
 * CynelinFirebaseMessagingService reads as literals.
 */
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
    public class ActivityDataKeys
    {
        public const string FILE_ID = "FileId";
        public const string USER_ID = "UserId";
        public const string FILE_NAME = "FileName";
        public const string TAKE_PHOTO = "TakePhoto";
        /// <summary>
        /// The key's value is "RegistrationMode", not the constant's name, so code that reads this
        /// entry must use that string.
        /// </summary>
        public const string ACTUAL_LOGIN_STATUS = "RegistrationMode";
        public const string FILE_EXTENSION = "FileExtension";
        public const string FILE_SIZE = "FileSize";
        public const string FILE_MIME_TYPE = "FileMimeType";
        public const string FILE_DATA_URI = "FileDataUri";
        public const string SETTINGS_LANGUAGE_CHANGED = "LanguageChanged";
        public const string FILE_STATUS = "FileStatus";
    }
}
