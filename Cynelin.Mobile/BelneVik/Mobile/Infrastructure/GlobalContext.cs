/*
 * App-wide sign-in identifiers for Facebook and Google, plus a shared container held in static
 * state that any code can read or replace.
 */
using Cynelin.Mobile.Infrastructure;

namespace BelneVik.Mobile.Infrastructure
{
    public static class GlobalContext
    {
        public const string fbAppId = "YOUR_FACEBOOK_APP_ID";
        public const string fbAppName = "DocChecker";
        public const string fbAppClientSecret = "YOUR_FACEBOOK_APP_SECRET";

        public const string GoogleClientId = "YOUR_GOOGLE_CLIENT_ID.apps.googleusercontent.com";

        /// <summary>
        /// Nothing here assigns it, so any read before assignment yields null.
        /// </summary>
        public static IIocContainer Container { get; set; }
    }
}
