/*
 * Android application object that wires up the app at process start and follows every activity's
 * lifecycle. OnCreate sets up Xamarin.Essentials, registers this instance for activity callbacks,
 * configures the IoC container with system services, installs .NET, Android and Java exception
 * handlers, starts a session warm-up request and applies the locale. Each handler and callback
 * later resolves services from GlobalContext.Container, so the container must be configured before
 * any of them runs. The lifecycle callbacks keep the current-activity plugin updated, record page
 * views, and run the job status checker only while a secured activity is in the foreground.
 */
using System;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Java.Lang;
using BelneVik.Mobile.Infrastructure;
using Xamarin.Essentials;
using Locale = Java.Util.Locale;
using Thread = System.Threading.Thread;
using com.cynelin.co.app.AndroidServices;
using Plugin.CurrentActivity;
using Cynelin.Mobile.Business.Interfaces;
using Cynelin.Mobile.Business.Interfaces.PlatformSpecific;
using Cynelin.Mobile.WebClient;
using Debug = System.Diagnostics.Debug;
using Android.Locations;
using Cynelin.Mobile.Domain.Data.Interfaces;

namespace com.cynelin.co.app
{
    [Application]
    public class MainApplication : Application, Application.IActivityLifecycleCallbacks, Java.Lang.Thread.IUncaughtExceptionHandler
    {
        private LocationManager locationManager;
        /// <summary>
        /// Resolved once in OnCreate, then started and stopped by the lifecycle callbacks and
        /// stopped again in OnTerminate.
        /// </summary>
        private IJobStatusChecker _jobStatusChecker;
        private LocaleManager localeManager;
        private Context _applicationContext;
        private Context _baseContext;
        private Java.Lang.Thread.IUncaughtExceptionHandler _previousUncaughtExceptionHandler;

        /// <summary>
        /// Matched by exact runtime type through GetType, so a subclass of MainActivity would not
        /// count as secured.
        /// </summary>
        private readonly Type[] securedActivities = { typeof(Activities.MainActivity) };

        /// <summary>
        /// Created on first access from Application.Context, so OnCreate and the container share
        /// the same instance.
        /// </summary>
        public LocaleManager LocaleManager => localeManager ==null ? localeManager = new LocaleManager(Application.Context) : localeManager;

        public MainApplication(System.IntPtr handle, JniHandleOwnership transer)
            :base(handle, transer)
        {
        }
      

        public override void OnCreate()
        {
            base.OnCreate();
            Xamarin.Essentials.Platform.Init(this);
            RegisterActivityLifecycleCallbacks(this);
            locationManager = (LocationManager)GetSystemService(Context.LocationService);

            var connectivityManager = (Android.Net.ConnectivityManager)GetSystemService(ConnectivityService);
            // This must come before any Resolve call, because the exception handlers and the
            // warm-up request below all resolve from the container.
            IoCConfig.IoCConfiguration.Configure(locationManager, connectivityManager, LocaleManager);
                //Установка обработчика непойманных исключений
                AppDomain.CurrentDomain.UnhandledException += HandleExceptions; //.Net
                AndroidEnvironment.UnhandledExceptionRaiser += HandleAndroidException; //Android


            // This instance also receives uncaught Java-thread exceptions; it logs them and hands
            // them on to the previous default handler, which ends the process.
            _previousUncaughtExceptionHandler = Java.Lang.Thread.DefaultUncaughtExceptionHandler;
            Java.Lang.Thread.DefaultUncaughtExceptionHandler = this;

            // Runs on a thread-pool thread, so OnCreate does not wait for the request.
            ThreadPool.QueueUserWorkItem(r =>    GlobalContext.Container.Resolve<ISessionClient>().RunHeatUpRequest());

            if (_jobStatusChecker == null)
            {
                _jobStatusChecker = GlobalContext.Container.Resolve<IJobStatusChecker>();
            }                 

            // The locale is applied after the container is configured, using the same
            // LocaleManager instance that was handed to it.
            LocaleManager.setLocale(this);            
        }

        public override void OnTerminate()
        {
            base.OnTerminate();
            UnregisterActivityLifecycleCallbacks(this);
            _jobStatusChecker.Stop();
        }


        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {
            // Each new activity is passed to the plugin and to Essentials along with its saved
            // state.
            CrossCurrentActivity.Current.Activity = activity;
            CrossCurrentActivity.Current.Init(activity, savedInstanceState);
            Xamarin.Essentials.Platform.Init(activity, savedInstanceState);
        }

        public void OnActivityDestroyed(Activity activity)
        {
        }

        public void OnActivityPaused(Activity activity)
        {
            // Both pause and stop call Stop, so Stop can run twice for one activity leaving the
            // foreground.
            if (securedActivities.Contains(activity.GetType()))
            {
                _jobStatusChecker.Stop();
            }
        }

        public void OnActivityResumed(Activity activity)
        {
            CrossCurrentActivity.Current.Activity = activity;
            if (securedActivities.Contains(activity.GetType()))
            {
                // Together with the pause and stop handlers, this keeps the checker running only
                // while a secured activity is resumed.
                _jobStatusChecker.Start();
            }
        }

        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
        }

        public void OnActivityStarted(Activity activity)
        {
            CrossCurrentActivity.Current.Activity = activity;
            // The activity's title is used as the page name, so untitled activities are tracked
            // with whatever Title returns.
            GlobalContext.Container.Resolve<IAnalyticsService>().TrackPageView(activity.Title);

        }


        public void OnActivityStopped(Activity activity)
        {
            if (securedActivities.Contains(activity.GetType()))
            {
                _jobStatusChecker.Stop();
            }
        }

        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            // The locale is applied again because a configuration change can replace the app's
            // locale settings.
            LocaleManager.setLocale(this);
        }

        private void HandleAndroidException(object sender, RaiseThrowableEventArgs e)
        {                                                
            GlobalContext.Container.Resolve<ILogger>().LogException(e.Exception, true);
            // Marking the exception handled lets the app keep running after it is logged.
            e.Handled = true;
        }

        private void HandleExceptions(object sender, UnhandledExceptionEventArgs e)
        {            
            // This handler only logs the exception text, and it has no way to stop the process
            // from terminating.
            GlobalContext.Container.Resolve<ILogger>().LogError(e.ExceptionObject.ToString(), true);
        }

        public void UncaughtException(Java.Lang.Thread thread, Throwable ex)
        {          
            GlobalContext.Container.Resolve<ILogger>().LogException(ex, true);
            // If no previous handler was set, the exception is only logged.
            _previousUncaughtExceptionHandler?.UncaughtException(thread, ex);
        }
    }
}
