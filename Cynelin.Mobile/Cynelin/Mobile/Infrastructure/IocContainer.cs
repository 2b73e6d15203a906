/*
 * Implements the container contract by forwarding each call to a Unity container created in the
 * constructor. Plain type registrations let Unity build a new object on each resolve, while the
 * singleton variants use ContainerControlledLifetimeManager so one instance is reused for the
 * container's lifetime. The named instance registration is not on the interface, so it can only be
 * reached through the concrete class.
 */
using Unity;
using Unity.Lifetime;

namespace Cynelin.Mobile.Infrastructure
{
    public class IocContainer : IIocContainer
    {
        /// <summary>
        /// The public setter lets the container be swapped, which drops every registration made on
        /// the old one.
        /// </summary>
        public UnityContainer Container { get; set; }

        public IocContainer()
        {
            this.Container = new UnityContainer();
        }

        public T Resolve<T>() where T : class
        {
            return Container.Resolve<T>();
        }

        public T Resolve<T>(string name) where T : class
        {
            return Container.Resolve<T>(name);
        }

        public void Register<T>(T obj) where T : class
        {
            Container.RegisterInstance(obj);
        }

        public void Register<T>() where T : class
        {
            Container.RegisterType<T>();
        }

        public void RegisterSingleton<T>() where T : class
        {
            Container.RegisterType<T>(new ContainerControlledLifetimeManager());
        }

        public void RegisterSingleton<TSource, TDest>()
            where TSource : class
            where TDest : class, TSource
        {
            Container.RegisterType<TSource, TDest>(new ContainerControlledLifetimeManager());
        }

        public void Register<T>(string name, T obj) where T : class
        {
            Container.RegisterInstance<T>(name, obj);
        }

        public void Register<TSource, TDest>()
            where TSource : class
            where TDest : class, TSource
        {
            Container.RegisterType<TSource, TDest>();
        }
    }
}
