// Written for the build: shows and hides an activity's loading message through the toast service.
using System;
using Android.App;
using BelneVik.Mobile.Infrastructure;
using Cynelin.Mobile.Business.Interfaces.PlatformSpecific;

namespace com.cynelin.co.app.AndroidServices
{
    public static class ActivityExtensions
    {
        /// <summary>
        /// The activity is the anchor, so HideLoadingMessage on the same activity closes it.
        /// </summary>
        public static void ShowLoadingMessage(this Activity activity, string message = null, Action onCancel = null)
        {
            GlobalContext.Container.Resolve<IToastService>().ShowLoadingMessage(activity, message, onCancel);
        }

        public static void HideLoadingMessage(this Activity activity)
        {
            GlobalContext.Container.Resolve<IToastService>().HideLoadingMessage(activity);
        }
    }
}
