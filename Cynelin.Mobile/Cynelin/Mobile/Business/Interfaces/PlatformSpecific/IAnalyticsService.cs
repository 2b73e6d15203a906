// Written for the build: the analytics events its callers record; the app's EmptyAnalyticsService implements it.
using System.Collections.Generic;
using Cynelin.Mobile.Domain;
using Cynelin.Shared.Domain;
using Cynelin.Shared.Domain.DTO;

namespace Cynelin.Mobile.Business.Interfaces.PlatformSpecific
{
    /// <summary>
    /// Every member returns void, so callers cannot await or check whether an event was recorded.
    /// </summary>
    public interface IAnalyticsService
    {
        void TrackPageView(string pageName);

        void TrackAppOpen();

        void TrackUserSignup(string loginType);

        /// <summary>
        /// Records the credits spent and the billing package type as a string; the image variant
        /// also takes a language.
        /// </summary>
        void UserUploadedDocumentFile(UserFile file, int creditsUsed, string billingPackageType);

        void UserRefundedPurchase(string packageName);

        void UserUploadedImageFile(UserFile file, string language, int creditsUsed, string billingPackageType);

        void TrackUserSkipRegistration();

        void TrackUserAccountDeleted();

        void TrackResultsShared();

        void TrackResultsDownload();

        /// <summary>
        /// The details screen passes DownloadType.ToString(), so values arrive as enum names such
        /// as Original or Converted.
        /// </summary>
        void TrackFileDownload(string downloadType);

        void TrackSurveyAnswer(SurveyType surveyType, IList<SurveyAnswerItem> answers);

        void TrackUserInvitationSent();

        void TrackComplainResults(string percentageValue, bool allowAccessFile);

        void SetUserTitle(string userTitle);

        /// <summary>
        /// Experiment name, version and title are passed separately; nothing is returned.
        /// </summary>
        void SetUserExperimentInfo(string experimentName, int experimentVersion, string experimentTitle);

        void TrackCreditsAccrual(int creditsAllowed, string packageName, string packageType);
    }
}
