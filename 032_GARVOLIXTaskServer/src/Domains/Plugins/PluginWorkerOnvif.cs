/*
 * Fixes the plug-in's assembly and manager type names, so a caller gives only the domain name and
 * the assemblies folder.
 */
namespace GARVOLIX.TaskServer.Domains.Plugins
{
    /// <summary>
    /// Onvif cameras: assembly GARVOLIX.Plugin5.Onvif, type GARVOLIX.Plugin5.PluginManager.
    /// </summary>
    public class PluginWorkerOnvif : PluginWorkerBase
    {
        /// <summary>
        /// Both arguments pass unchanged to PluginWorkerBase, which builds its PluginsDomain from
        /// them.
        /// </summary>
        public PluginWorkerOnvif(string domainName, string pathToAssemblies)
            : base(domainName, pathToAssemblies, "GARVOLIX.Plugin5.Onvif", "GARVOLIX.Plugin5.PluginManager")
        {
        }
    }
}
