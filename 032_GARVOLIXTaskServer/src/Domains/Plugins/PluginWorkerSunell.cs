/*
 * Gives the base worker the Sunell plug-in's assembly and manager type names, together with the
 * domain name and assembly path supplied by the caller.
 */
namespace GARVOLIX.TaskServer.Domains.Plugins
{
    /// <summary>
    /// Sunell cameras: assembly GARVOLIX.Plugin3.Sunell, type GARVOLIX.Plugin3.PluginManager.
    /// </summary>
    public class PluginWorkerSunell : PluginWorkerBase
    {
        public PluginWorkerSunell(string domainName, string pathToAssemblies)
            : base(domainName, pathToAssemblies, "GARVOLIX.Plugin3.Sunell", "GARVOLIX.Plugin3.PluginManager")
        {
        }
    }
}
