/*
 * Maps each repository, service, API client and helper interface used by the mobile app to one
 * concrete class in the shared GlobalContext.Container, registering each as a singleton. Code
 * elsewhere resolves these interfaces from that container, so the one static method here has to
 * run before the first resolve of any of them.
 */
using Cynelin.Mobile.Business;
using Cynelin.Mobile.Business.Interfaces;
using Cynelin.Mobile.Domain.Data;
using Cynelin.Mobile.Domain.Data.Interfaces;
using Cynelin.Mobile.WebClient;
using BelneVik.Mobile.Domain.Data;
using BelneVik.Mobile.Domain.Data.Interfaces;
using BelneVik.Mobile.Infrastructure;

namespace Cynelin.Mobile.IoCRegistrations
{
    public static class SharedRegistrations
    {
        /// <summary>
        /// Takes no arguments and returns nothing; its only effect is adding registrations to the
        /// global container, so it belongs in startup setup.
        /// </summary>
        public static void RegisterSharedServices()
        {
            // The database context and data repositories come first, then the business services.
            GlobalContext.Container.RegisterSingleton<IDBContext, DBContext>();
            GlobalContext.Container.RegisterSingleton<IUserSettingsRepository, UserSettingsRepository>();
            GlobalContext.Container.RegisterSingleton<IUserRepository, UserRepository>();
            GlobalContext.Container.RegisterSingleton<IUserFileRepository, UserFileRepository>();
            GlobalContext.Container.RegisterSingleton<ILogItemRepository, LogItemRepository>();
            GlobalContext.Container.RegisterSingleton<IUserFileService, UserFileService>();
            GlobalContext.Container.RegisterSingleton<IConfigurationService, ConfigurationService>();
            GlobalContext.Container.RegisterSingleton<IUserService, UserService>();
            GlobalContext.Container.RegisterSingleton<IJobService, JobService>();

            // Remote API clients, logging and mapping helpers follow.
            GlobalContext.Container.RegisterSingleton<IUserFileApiClient, UserFileApiClient>();
            GlobalContext.Container.RegisterSingleton<ILogger, Logger>();
            GlobalContext.Container.RegisterSingleton<IDaoMapper, DaoMapper>();
            GlobalContext.Container.RegisterSingleton<ISessionClient, SessionClient>();
            GlobalContext.Container.RegisterSingleton<IUserInfoClient, UserInfoClient>();
            GlobalContext.Container.RegisterSingleton<IConfigurationApiClient, ConfigurationApiClient>();
            GlobalContext.Container.RegisterSingleton<IProductInfoClient, ProductInfoClient>();
            GlobalContext.Container.RegisterSingleton<IProductInfoService, ProductInfoService>();
        }

    }
}
