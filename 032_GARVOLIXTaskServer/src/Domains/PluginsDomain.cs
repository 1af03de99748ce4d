using System;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using GARVOLIX.PluginCore;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.Domains
{
    /// <summary>
    /// Домен с запущенным плагином
    /// </summary>
    [CrossDomainContext]
    public class PluginsDomain : ContextBoundObject, IDisposable
    {
        #region Constructor

        /// <summary>
        /// Конструктор домена с плагином
        /// </summary>
        /// <param name="domainName">Имя домена</param>
        /// <param name="pathToAssemblies">Путь к плагину</param>
        /// <param name="assemblyName">Имя сборки</param>
        /// <param name="typeName">Тип плагина</param>
        public PluginsDomain(string domainName, string pathToAssemblies, string assemblyName, string typeName)
        {
            _domainName = domainName;
            _pathToAssemblies = pathToAssemblies;
            _assemblyName = assemblyName;
            _typeName = typeName;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Домен, в котором загрузжен плагин
        /// </summary>
        public AppDomain Domain 
        { 
            get 
            { 
                // Creation is serialized on the same lock that UnloadDomain takes, so a domain is
                // never created while an unload is in progress.
                lock(_lockCreateDomain)
                    return _domain ?? (_domain = CreateDomain());
            }
        }

        #endregion

        #region Public methods
        public IPluginManager PluginManager
        {
            get
            {
                // This getter takes no lock; LoadPlugin stores the manager under its own lock, so
                // concurrent first calls receive the same manager.
                return _pluginManager ?? (_pluginManager = LoadPlugin());
            }
        }

        /// <summary>
        /// Метод создания домена
        /// </summary>
        /// <returns>Новый домен</returns>
        private AppDomain CreateDomain()
        {
            lock (_lockCreateDomain)
            {
                //Если домен был создан, то возвращаемся
                if (_domain != null)
                {
                    return _domain;
                }
                AppDomain domain = null;

                // When separate domains are off, null is returned, and the getter keeps returning
                // null and calls CreateDomain again on each access.
                if (ServerNodeParameters.Instance.IsUseSeparateDomain)
                {
                    //Создаем новый домен, set up as the domain that loads the plug-in (its folder and config file, where the
                    // plug-in's references are found); without a setup it would take the process's default domain's, another
                    // folder when the server runs in a domain of its own (as in a test host)
                    domain = AppDomain.CreateDomain(_domainName, null, AppDomain.CurrentDomain.SetupInformation);

                    // The return value is discarded; the call itself does not change how long the
                    // domain stays alive.
                    domain.InitializeLifetimeService();

                    //Подписываеся на необработанное исключение
                    domain.UnhandledException += Domain_UnhandledException;
                }
                return domain;
            }
        }

        /// <summary>
        /// Метод загрузки плагина
        /// </summary>
        /// <returns>Интерфейс плагина</returns>
        public IPluginManager LoadPlugin()
        {
            // The check and the load run under their own lock, separate from the domain lock, so
            // loading the plugin does not block Domain callers beyond the domain creation itself.
            lock (_lockPluginManager)
            {
                if (_pluginManager != null)
                    return _pluginManager;
            
                try
                {
                    AssemblyManager assemblyManger;
                    if (ServerNodeParameters.Instance.IsUseSeparateDomain)
                    {
                        var assemblyManagerType = typeof(AssemblyManager);
                        //Createt AssemblyManager object in plugins domain context
                        assemblyManger =
                            (AssemblyManager)(Domain.CreateInstanceAndUnwrap(assemblyManagerType.Assembly.FullName,
                                                                             assemblyManagerType.FullName));
                    }
                    else
                    {
                        assemblyManger = new AssemblyManager();
                    }
                        

                    var pluginManager = assemblyManger.GetPluginManager<IPluginManager>(_typeName, _pathToAssemblies, _assemblyName);

                    // A failure in Initialization is logged and rethrown, and no manager is
                    // returned.
                    pluginManager.Initialization();

                    _pluginManager = pluginManager;
                    return pluginManager;
                }
                catch (Exception exception)
                {
                    Logger.Error(exception.Message);
                    throw;
                }
            }
        }
        #endregion

        #region External properties
        /// <summary>
        /// Выгрузка всех сборок, связанных с останавливаемым плагином
        /// </summary>
        public void UnloadDomain()
        {
            lock (_lockCreateDomain)
            {
                try
                {
                    // The plugin is disposed before its domain is unloaded, while its objects can
                    // still be reached.
                    if (_pluginManager != null)
                        _pluginManager.Dispose();

                    // Nothing to unload when no separate domain was created or the domain is the
                    // current one.
                    if (_domain == null || _domain == AppDomain.CurrentDomain)
                        return;

                    //Выгрузка домена
                    AppDomain.Unload(_domain);
                }
                finally
                {
                    // The fields are cleared even if dispose or unload throws, so the next access
                    // creates a new domain and loads the plugin again.
                    _domain = null;
                    _pluginManager = null;
                }
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Обработчик необработанного исключения в домене
        /// </summary>
        private void Domain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // This handler only logs; it does not stop the process from ending after the unhandled
            // exception.
            var message = string.Format(PluginCoreResources.DomainUnhandledException, _domainName, e.ExceptionObject.ToString());
            Logger.Error(message);
        }
        #endregion

        #region Private properties

        //Объект для блокировки загрузки домена
        private readonly object _lockCreateDomain = new object();
        //Объект для блокировки создания объекта IPluginManager
        private readonly object _lockPluginManager = new object();
        //Путь к сборкам с плагином
        private readonly string _pathToAssemblies;
        //Имя сборки с плагином
        private readonly string _assemblyName;
        //Имя типа плагина
        private readonly string _typeName;
        //Имя домена
        private readonly string _domainName;
        //Домен с плагином
        private AppDomain _domain;
        //Центр работы с плагином
        private IPluginManager _pluginManager;
        
        #endregion
        #region IDisposable Members
        /// <summary>
        /// Освободить ресурсы
        /// </summary>
        public void Dispose()
        {
            // Dispose only unloads the domain, so calling it more than once does no harm.
            UnloadDomain();
        }
        #endregion
    }
}
