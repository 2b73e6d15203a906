/*
 * Static configuration: server base addresses, policy page addresses, upload size limits, password
 * patterns and credit limit choices. GetServerApiUrl picks the API base address: a non-empty
 * SERVER_API_URL environment variable wins, otherwise the flag chooses staging or live.
 */
using System.Collections.Generic;

namespace Cynelin.Mobile.Infrastructure
{
    public static class Settings
    {
        public const string STG_SERVER_PATH = "https://api-staging.example";
        public const string LIVE_SERVER_PATH = "https://api.example";

        /// <summary>
        /// {0} takes a language code, e.g. "en" gives Privacy_Policy_mobile_en.htm.
        /// </summary>
        public const string PrivacyPolicyFormatUrl =
            "https://static.example/Policies/Privacy_Policy_mobile_{0}.htm";

        public const string TermsUrl =
            "https://cdn.example/Policies/Terms_and_Conditions_en.htm";
        /// <summary>
        /// 20971520 bytes is 20 MiB (20 × 1024 × 1024).
        /// </summary>
        public const double ImageAllowedSize = 20971520; // bytes actually
        /// <summary>
        /// 10485760 bytes is 10 MiB.
        /// </summary>
        public const double DocumentAllowedSize = 10485760; // bytes actually

        public const double  DocumentSplitSymbolsCount = 2000;
        public static readonly IList<string> SupportedPrivacyPolicyLanguages = new List<string>
        {
            "en",
            "it",
            "fr",
            "de",
            "nl",
            "es"
        };

        /// <summary>
        /// Needs at least 8 characters with a lowercase letter, an uppercase letter, a digit and
        /// one listed symbol, and allows only those characters.
        /// </summary>
        public const string PasswordComplexityRegex =
            "^(?=.*[a-z])(?=.*[A-Z])(?=.*\\d)(?=.*[@$!%*?&_*()])[A-Za-z\\d@$!%*?&_*()]{8,}$";
        public const string PasswordValidationRegex = "/^.{6,}$/";

        public static string GetServerApiUrl(bool isTestEnvironment)
        {
            // A run on this machine points the app at its own server.
            string serverApiUrl = System.Environment.GetEnvironmentVariable("SERVER_API_URL");
            // An empty variable counts as unset and falls through to the flag.
            if (!string.IsNullOrEmpty(serverApiUrl))
                return serverApiUrl;

            if (isTestEnvironment)
                return STG_SERVER_PATH;
            else
                return LIVE_SERVER_PATH;
        }

        public static readonly IList<int> CreditsLimitOptions = new List<int>{1,2,3,5,10,15,20,30,50,100,200,500,1000};
    }
}
