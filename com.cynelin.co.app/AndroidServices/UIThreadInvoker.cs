/*
 * Runs a delegate on the UI thread of whichever activity is current; ToastService calls this to
 * marshal its widget work.
 */
using System;
using BelneVik.Mobile.Business.Interfaces.PlatformSpecific;
using com.cynelin.co.app;
using Plugin.CurrentActivity;

namespace com.cynelin.co.app.AndroidServices
{
	public class UIThreadInvoker : IUIThreadInvoker
    {
        public void InvokeOnUIThread(Action action)
        {
            CrossCurrentActivity.Current.Activity.RunOnUiThread(action);
        }
    }
}
