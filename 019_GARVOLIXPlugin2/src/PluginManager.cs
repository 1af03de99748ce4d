/*
 * Supplies the base plugin manager with a new IoCPlugin that holds the HikVision registrations.
 */
using GARVOLIX.PluginCore;

namespace GARVOLIX.Plugin2
{
    class PluginManager : BasePluginManager
    {
        protected override IoCPluginCore GetIoc()
        {
            return new IoCPlugin();
        }
    }
}
