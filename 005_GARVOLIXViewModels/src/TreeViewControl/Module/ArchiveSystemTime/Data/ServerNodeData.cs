/*
 * Archive-tree server node that carries the channel list and the start and end bounds given at
 * construction. It reports an empty icon key and is identified by ServerId alone. Hashing and
 * enable state come from ServerNodeDataBase.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.DataBase;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystemTime.Data
{
    public class ServerNodeData : ServerNodeDataBase, INodeServer
    {
        #region public fields
        public readonly List<clChannel> Channels;
        public readonly DateTime Start;
        public readonly DateTime End;
        #endregion public fields

        #region constructors
        public ServerNodeData(clConfigServer server, List<clChannel> channels, DateTime start, DateTime end, bool isEnabled = true)
            : base(server, isEnabled)
        {
            Channels = channels;
            End = end;
            Start = start;
        }
        #endregion constructors

        #region properties

        /// <summary>
        /// An empty key replaces the base class's active or timeout icon.
        /// </summary>
        public override string NodeImageKey
        {
            get
            {
                return "";
            }
        }

        #endregion properties

        /// <summary>
        /// Uses a safe cast, so any other node type, or null, gives false instead of throwing as
        /// the base version's direct cast would.
        /// </summary>
        public override bool EqualsTo(ItemData obj)
        {
            var nodeData = obj as ServerNodeData;
            if (nodeData == null)
            {
                return false;
            }

            return Server.ServerId == nodeData.Server.ServerId;
        }

        #region  implements Interface INodeServer

        clConfigServer INodeServer.Server
        {
            get { return Server; }
        }

        #endregion

        
    }
}
