/*
 * Node data for a server in the archive tree. It shows no image and exposes its server through
 * INodeServer.
 */
#region using

using GARVOLIX.Client.Configs;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.DataBase;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;
using GARVOLIX.MarshalObjects;

#endregion

namespace GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystem.Data
{
    public class ServerNodeData : ServerNodeDataBase, INodeServer
    {
        #region Constructor
        public ServerNodeData(clConfigServer server, bool isEnabled = true) : base(server, isEnabled)
        {

        }
        #endregion

        #region Overrides of NodeDataBase
        public override string NodeImageKey
        {
            get
            {
                return string.Empty;
            }
        }

        public override bool EqualsTo(ItemData obj)
        {
            ServerNodeData item = obj as ServerNodeData;
            // Equality depends on ServerId alone, so nodes for the same server still match when
            // their enabled states or config objects differ.
            return item != null && Server.ServerId == item.Server.ServerId;
                
        }
        #endregion

        #region Implementation of INodeServer
        /// <summary>
        /// Explicit implementation, reachable only through INodeServer, that returns the base
        /// Server.
        /// </summary>
        clConfigServer INodeServer.Server
        {
            get { return Server; }
        }
        #endregion
    }
}
