using GARVOLIX.PluginCore;

namespace GARVOLIX.TaskServer.Domains.Plugins
{
    /// <summary>
    /// Holds one vendor's plugin: its assembly and its PluginManager type, loaded in a domain of
    /// its own (or in the current one when separate domains are off).
    /// </summary>
    public abstract class PluginWorkerBase
    {
        private readonly PluginsDomain _pluginsDomain;

        protected PluginWorkerBase(string domainName, string pathToAssemblies, string assemblyName, string typeName)
        {
            _pluginsDomain = new PluginsDomain(domainName, pathToAssemblies, assemblyName, typeName);
        }

        /// <summary>
        /// The vendor's plugin manager, loaded on first use.
        /// </summary>
        public IPluginManager PluginManager
        {
            get { return _pluginsDomain.PluginManager; }
        }

        /// <summary>
        /// The plug-in's application domain; calls returning tasks run inside it (CrossDomainTask).
        /// </summary>
        public System.AppDomain Domain
        {
            get { return _pluginsDomain.Domain; }
        }

        /// <summary>
        /// Loads the plugin now rather than on its first call.
        /// </summary>
        public void LoadAllPlugins()
        {
            var pluginManager = _pluginsDomain.PluginManager;
        }

        /// <summary>
        /// Disposes the plugin and unloads its domain; the next call loads it again.
        /// </summary>
        public void UnloadAllPlugins()
        {
            _pluginsDomain.UnloadDomain();
        }

        public void Reload()
        {
            UnloadAllPlugins();
            LoadAllPlugins();
        }
    }
}
