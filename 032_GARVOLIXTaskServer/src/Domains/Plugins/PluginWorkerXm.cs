namespace GARVOLIX.TaskServer.Domains.Plugins
{
    /// <summary>
    /// Xm cameras: assembly GARVOLIX.Plugin4.XM, type GARVOLIX.Plugin4.PluginManager.
    /// </summary>
    public class PluginWorkerXm : PluginWorkerBase
    {
        public PluginWorkerXm(string domainName, string pathToAssemblies)
            : base(domainName, pathToAssemblies, "GARVOLIX.Plugin4.XM", "GARVOLIX.Plugin4.PluginManager")
        {
        }
    }
}
