/*
 * Fixes the base session holder to Dahua authorization with integer session ids.
 */
using GARVOLIX.PluginCore.Base.SessionAutorization;

namespace GARVOLIX.Plugin1.Dahua.SessionAutorization
{
    internal sealed class DahuaSessionHolder : BaseSessionHolder<IDahuaSessionAutorization,int >,IDahuaSessionHolder
    {
    }
}
