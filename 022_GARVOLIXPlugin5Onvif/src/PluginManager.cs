/*
 * Gives the base plug-in manager this plug-in's container, a new IoCPlugin on each call.
 */
using GARVOLIX.PluginCore;

namespace GARVOLIX.Plugin5
{
    class PluginManager : BasePluginManager
    {
        protected override IoCPluginCore GetIoc()
        {
            return new IoCPlugin();
        }
    }
}
