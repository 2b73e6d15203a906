/*
 * Stands in for the analytics service while sending no events. The static constructor runs once,
 * on the first use of this type, and turns off Firebase Analytics collection on the instance tied
 * to the current activity, so an activity must be current by then. Some tracking methods write a
 * fixed tag to the console and the rest do nothing, so callers can use the same analytics calls
 * whether or not tracking is wanted.
 */
using System;
using System.Collections.Generic;
using Firebase;
using FirebaseAnalytics = Firebase.Analytics.FirebaseAnalytics;
using Plugin.CurrentActivity;
using Cynelin.Mobile.Business.Interfaces.PlatformSpecific;
using Cynelin.Mobile.Domain;
using Cynelin.Shared.Domain;
using Cynelin.Shared.Domain.DTO;

namespace com.cynelin.co.app.AndroidServices
{
    public class EmptyAnalyticsService : IAnalyticsService
    {
        /// <summary>
        /// Runs before any member of this type is first used, so collection is switched off before
        /// any tracking call goes through this class.
        /// </summary>
        static EmptyAnalyticsService()
        {
            FirebaseAnalytics analytics = FirebaseAnalytics.GetInstance(CrossCurrentActivity.Current.Activity);
            analytics.SetAnalyticsCollectionEnabled(false);
        }
        public void TrackPageView(string pageName)
        {
            // The console line holds only a fixed tag. The page name and the other arguments are
            // never printed.
            Console.WriteLine($"Track page");
        }

        public void TrackAppOpen()
        {
            Console.WriteLine("Track Open");
        }

        public void TrackUserSignup(string loginType)
        {
            Console.WriteLine("Sign UP");
        }

        public void UserUploadedDocumentFile(UserFile file, int creditsUsed, string billingPackageType)
        {
            Console.WriteLine($"UserUploadedFile");
        }

        public void UserRefundedPurchase(string packageName)
        {
            Console.WriteLine($"UserRefundedPurchase");
        }

        public void UserUploadedImageFile(UserFile file, string language, int creditsUsed, string billingPackageType)
        {
            Console.WriteLine($"UserUploadedImageFile");
        }

        public void TrackUserSkipRegistration()
        {
            Console.WriteLine($"TrackUserSkipRegistration");
        }
        public void TrackUserHasNoCredits()
        {
            Console.WriteLine($"TrackUserHasNoCredits");
        }
        public void TrackRatingAction(string value)
        {
            Console.WriteLine($"TrackRatingAction");
        }

        /// <summary>
        /// From here to the end of the class, each method ignores its arguments and has no effect.
        /// </summary>
        public void TrackUserAccountDeleted()
        {
        }

        public void TrackResultsShared()
        {
        }

        public void TrackResultsDownload()
        {
        }

        public void TrackFileDownload(string downloadType)
        {
        }

        public void TrackSurveyAnswer(SurveyType surveyType, IList<SurveyAnswerItem> answers)
        {
        }

        public void TrackUserInvitationSent()
        {
        }

        public void TrackComplainResults(string percentageValue, bool allowAccessFile)
        {
        }

        public void SetUserTitle(string userTitle)
        {
        }

        public void SetUserExperimentInfo(string experimentName, int experimentVersion, string experimentTitle)
        {
        }

        public void TrackCreditsAccrual(int creditsAllowed, string packageName, string packageType)
        {
        }

        public void SubscriptionInitiated(SubscriptionScreen screen)
        {
        }

        public void SubscriptionSucceed(SubscriptionScreen screen)
        {
        }

        public void TrackSubscriptionScreenOpen(string eventSource)
        {
        }

        public void TrackSubscriptionStatusOpened()
        {
        }
    }
}
