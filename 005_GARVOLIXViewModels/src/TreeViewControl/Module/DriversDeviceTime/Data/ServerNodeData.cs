/*
 * Tree node for a configuration server that carries a list of channel records and the Start and
 * End times it was built with, all fixed in the constructor.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.Client.Configs;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.DataBase;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.DriversDeviceTime.Data
{
    public class ServerNodeData : ServerNodeDataBase, INodeServer
    {
        public readonly List<ChannelRecords> ChannelRecords;
        public readonly DateTime Start;
        public readonly DateTime End;

        public ServerNodeData(clConfigServer server, List<ChannelRecords> channels, DateTime start, DateTime end, bool isEnabled = true) : base(server, isEnabled)
        {
            ChannelRecords = channels;
            End = end;
            Start = start;
        }

        #region INodeServer

        clConfigServer INodeServer.Server
        {
            get { return Server; }
        }

        #endregion

        public override string NodeImageKey
        {
            get { return ""; }
        }

        /// <summary>
        /// Equal only when the other object is also this node class and has the same ServerId; null
        /// or any other type gives false.
        /// </summary>
        public override bool EqualsTo(MarshalObjects.ItemData obj)
        {
            var node = obj as ServerNodeData;
            return node != null && Server.ServerId == node.Server.ServerId;
        }
    }
}
