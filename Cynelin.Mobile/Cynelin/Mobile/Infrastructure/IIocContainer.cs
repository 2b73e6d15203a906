/*
 * Contract for a dependency container: register a ready instance, a type, an
 * interface-to-implementation mapping or single-instance variants, then resolve by type or name.
 */
namespace Cynelin.Mobile.Infrastructure
{
    public interface IIocContainer
    {
        T Resolve<T>() where T : class;

        T Resolve<T>(string name) where T : class;

        void Register<T>(T obj) where T : class;

        /// <summary>
        /// TDest must implement or derive from TSource.
        /// </summary>
        void Register<TSource, TDest>() where TSource : class where TDest : class, TSource;

        void Register<T>() where T : class;

        void RegisterSingleton<T>() where T : class;

        void RegisterSingleton<TSource, TDest>() where TSource : class where TDest : class, TSource;
    }
}
