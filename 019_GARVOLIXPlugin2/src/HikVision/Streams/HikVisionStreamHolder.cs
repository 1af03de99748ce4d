/*
 * Stream holder for this vendor; its storage and lookup come from BaseStreamHolder.
 */
using GARVOLIX.Plugin2.HikVision.SessionAutorization;
using GARVOLIX.PluginCore.Base.Streams;

namespace GARVOLIX.Plugin2.HikVision.Streams
{
    class HikVisionStreamHolder : BaseStreamHolder<HikSessionId, IHikVisionStream>, IHikVisionStreamHolder
    {
   }
}
