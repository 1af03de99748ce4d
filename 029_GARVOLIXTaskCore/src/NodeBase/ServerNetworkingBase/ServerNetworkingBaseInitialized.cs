/*
 * Empty serializable abstract base with no members, for subclasses to extend.
 */
using System;

namespace GARVOLIX.Task.Core.NodeBase.ServerNetworkingBase
{
    [Serializable]
    public abstract class ServerNetworkingBaseInitialized
    {
    }
}
