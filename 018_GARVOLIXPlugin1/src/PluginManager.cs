/*
 * Gives BasePluginManager this plugin's IoCPlugin, creating a new one on each call.
 */
using GARVOLIX.PluginCore;

namespace GARVOLIX.Plugin1
{
    internal class PluginManager : BasePluginManager
    {
        protected override IoCPluginCore GetIoc()
        {
            return new IoCPlugin();
        }
    }
}
