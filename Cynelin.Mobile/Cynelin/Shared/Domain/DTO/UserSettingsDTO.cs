/*
 * User preferences for language, output format, notifications, email reports, news, quote handling
 * and culture. An instance is built either empty or with every value at once.
 */
namespace Cynelin.Shared.Domain.DTO
{
    public class UserSettingsDTO
    {
        public UserSettingsDTO()
        {
        }

        /// <summary>
        /// The arguments are not in property order: sendReportToEmail comes before
        /// showEducationInfoInReport here, so positional callers must follow this signature.
        /// </summary>
        public UserSettingsDTO(string defaultLanguage, TargetDocumentFormat defaultDocumentFormat, bool allowPushNotifications, bool sendReportToEmail, bool showEducationInfoInReport, bool sendMeNews, bool ignoreTextInQuotes, string userCulture)
        {
            DefaultLanguage = defaultLanguage;
            DefaultDocumentFormat = defaultDocumentFormat;
            AllowPushNotifications = allowPushNotifications;
            SendReportToEmail = sendReportToEmail;
            ShowEducationInfoInReport = showEducationInfoInReport;
            SendMeNews = sendMeNews;
            IgnoreTextInQuotes = ignoreTextInQuotes;
            UserCulture = userCulture;
        }

        public string DefaultLanguage { get; set; }

        public TargetDocumentFormat DefaultDocumentFormat { get; set; }

        public bool AllowPushNotifications { get; set; }

        /// <summary>
        /// Unlike the other flags this one is nullable. The full constructor always sets it, while
        /// the parameterless one leaves it null.
        /// </summary>
        public bool? ShowEducationInfoInReport { get; set; }

        public bool SendReportToEmail { get; set; }

        public bool SendMeNews { get; set; }

        public bool IgnoreTextInQuotes { get; set; }

        public string UserCulture { get; set; }
    }
}
