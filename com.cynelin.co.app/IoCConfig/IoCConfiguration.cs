/*
 * Creates the app's dependency container and fills it with the platform managers passed in,
 * Android implementations of shared service interfaces (several as singletons), the database
 * location and the container itself, followed by the shared registrations. Configure must run
 * before any code resolves from GlobalContext.Container, such as the fields of
 * CynelinFirebaseMessagingService, which resolve during construction. Calling it again replaces
 * the global container with a new one.
 */
using System;
using System.IO;
using Android.Content;
using Android.Locations;
using Android.Media;
using Android.Net;
using com.cynelin.co.app.AndroidServices;
using Plugin.CurrentActivity;
using Plugin.DeviceInfo;
using Plugin.Settings;
using BelneVik.Mobile.Business.Interfaces.PlatformSpecific;
using BelneVik.Mobile.Domain.Data.Interfaces;
using BelneVik.Mobile.Infrastructure;
using Cynelin.Mobile.Business.Interfaces;
using Cynelin.Mobile.Business.Interfaces.PlatformSpecific;
using Cynelin.Mobile.Infrastructure;
using Cynelin.Mobile.IoCRegistrations;

namespace com.cynelin.co.app.IoCConfig
{
    public static class IoCConfiguration
    {
        public static void Configure(LocationManager locationManager, ConnectivityManager connectivityManager, LocaleManager localeManager)
        {
            var container = new IocContainer();
            // The container is published before any registration, so it is reachable globally
            // while the rest of this method and SharedRegistrations run.
            GlobalContext.Container = container;

            container.Register(locationManager);
            container.Register(localeManager);

            // The connectivity manager is wrapped in NetworkManager and registered as a ready
            // instance.
            container.Register<INetworkManager>(new NetworkManager(connectivityManager));
            container.RegisterSingleton<IToastService, ToastService>();
            container.Register<IDownloadService, DownloadService>();
            container.Register<IImageProcessor, AndroidImageProcessor>();
            container.RegisterSingleton<IAnalyticsService, EmptyAnalyticsService>();
            container.RegisterSingleton<IStatusBarNotificationService, AndroidStatusBarNotificationService>();
            container.RegisterSingleton<IJobStatusChecker, AndroidJobStatusChecker>();
            container.RegisterSingleton<IUIThreadInvoker, UIThreadInvoker>();
            container.RegisterSingleton<IDeviceFeatureProvider, AndroidDeviceFeatureProvider>();

            // The database file sits under the MyDocuments special folder, and only its path, held
            // in DBConfig, is registered.
            string dbPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "belnevik.db3");
            var dbConfig = new DBConfig { DBPath = dbPath };
            container.Register(dbConfig);
            // Registering the container as IIocContainer lets resolved components ask it for
            // further services.
            container.Register<IIocContainer>(container);

            // The shared services are added last, after the platform registrations.
            SharedRegistrations.RegisterSharedServices();
        }
    }
}
