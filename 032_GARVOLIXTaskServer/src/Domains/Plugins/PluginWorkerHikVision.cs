/*
 * Gives the base worker the HikVision plug-in's assembly and manager type names, together with the
 * domain name and assembly path supplied by the caller.
 */
namespace GARVOLIX.TaskServer.Domains.Plugins
{
    /// <summary>
    /// HikVision cameras: assembly GARVOLIX.Plugin2.HikVision, type GARVOLIX.Plugin2.PluginManager.
    /// </summary>
    public class PluginWorkerHikVision : PluginWorkerBase
    {
        public PluginWorkerHikVision(string domainName, string pathToAssemblies)
            : base(domainName, pathToAssemblies, "GARVOLIX.Plugin2.HikVision", "GARVOLIX.Plugin2.PluginManager")
        {
        }
    }
}
