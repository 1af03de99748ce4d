/*
 * Serializable base for server start-up data that carries a server id, which only the constructor
 * assigns.
 */
using System;

namespace GARVOLIX.Task.Core.NodeBase.ServerNetworkingBase
{
    [Serializable]
    public abstract class ServerNetworkingBaseInitData
    {
        public string ServerId { get; private set; }

        protected ServerNetworkingBaseInitData(string serverId)
        {
            ServerId = serverId;
        }
    }
}
