using GARVOLIX.PluginCore;

namespace GARVOLIX.Plugin3
{
    /// <summary>
    /// Entry type of the Sunell plug-in; the server loads it through AssemblyManager.
    /// </summary>
    class PluginManager : BasePluginManager
    {
        /// <summary>
        /// Gives the base manager this plugin's container.
        /// </summary>
        protected override IoCPluginCore GetIoc()
        {
            return new IoCPlugin();
        }
    }
}
