/*
 * Holds XM session authorizations with Int32 ids; all behaviour comes from BaseSessionHolder.
 */
using System;
using GARVOLIX.PluginCore.Base.SessionAutorization;

namespace GARVOLIX.Plugin4.XM.SessionAutorization
{
    internal sealed class XmSessionHolder: BaseSessionHolder<IXmSessionAutorization, Int32>, IXmSessionHolder
    {
    }
}
