/*
 * Integer codes for activity requests and results, each with a distinct value so handlers can tell
 * them apart.
 */
namespace com.cynelin.co.app.App
{
    public class ActivityResultCodes
    {
        public const int ACTIVITY_UPLOAD_IMAGE = 1100;
        public const int ACTIVITY_UPLOAD_FILE = 1200;
        public const int ACTIVITY_UPLOAD_URL = 1300;
        public const int ACTIVITY_DETAILS = 1900;
        public const int SETTINGS_UPDATED = 2100;
    }
}
