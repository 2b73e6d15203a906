// Written for the build: runs work on the UI thread; the app's UIThreadInvoker implements it.
using System;

namespace BelneVik.Mobile.Business.Interfaces.PlatformSpecific
{
    public interface IUIThreadInvoker
    {
        void InvokeOnUIThread(Action action);
    }
}
