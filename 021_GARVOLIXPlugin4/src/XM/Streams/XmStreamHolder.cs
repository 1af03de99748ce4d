/*
 * Adds nothing of its own; BaseStreamHolder holds the XM streams.
 */
using GARVOLIX.PluginCore.Base.Settings.Holders;
using GARVOLIX.PluginCore.Base.Streams;

namespace GARVOLIX.Plugin4.Xm.Streams
{
    internal class XmStreamHolder:BaseStreamHolder<int, IXmStream>, IXmStreamHolder
    {
    }
}
