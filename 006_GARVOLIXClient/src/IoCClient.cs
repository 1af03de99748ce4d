using GARVOLIX.Client.ConfigClient.ConfigSettings;
using GARVOLIX.Client.DataCaching;
using Ninject;

namespace GARVOLIX.Client
{
    /// <summary>
    /// The IoC container of the client part: the program's starter registers its kernel here once,
    /// and the client's services are bound into it.
    /// </summary>
    public class IoCClient
    {
        public static readonly IoCClient Instance = new IoCClient();

        private IKernel _container;

        private IoCClient()
        {
        }

        /// <summary>
        /// Registration may run only once per process.
        /// </summary>
        public void Register(IKernel container)
        {
            if (_container != null)
            {
                throw new System.ArgumentException(Resource.IoCClient_ContainerRegistered);
            }

            _container = container;

            // One cache for the whole client, so every screen sees what another put there.
            _container.Bind<IClientCache>().To<ClientCache>().InSingletonScope();
            // One set of custom settings, so an update reaches every screen following it.
            _container.Bind<ISettingsSet>().To<SettingsSet>().InSingletonScope();
        }

        public TClass Get<TClass>() where TClass : class
        {
            return _container.Get<TClass>();
        }
    }
}
