/*
 * Fixes the plug-in's assembly and manager type names, so a caller chooses only the domain name
 * and the folder to load from.
 */
namespace GARVOLIX.TaskServer.Domains.Plugins
{
    /// <summary>
    /// Dahua cameras: assembly GARVOLIX.Plugin1.Dahua, type GARVOLIX.Plugin1.PluginManager.
    /// </summary>
    public class PluginWorkerDahua : PluginWorkerBase
    {
        /// <summary>
        /// Both arguments pass unchanged to PluginWorkerBase, which builds its PluginsDomain from
        /// them.
        /// </summary>
        public PluginWorkerDahua(string domainName, string pathToAssemblies)
            : base(domainName, pathToAssemblies, "GARVOLIX.Plugin1.Dahua", "GARVOLIX.Plugin1.PluginManager")
        {
        }
    }
}
