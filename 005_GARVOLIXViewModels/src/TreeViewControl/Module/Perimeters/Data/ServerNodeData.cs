/*
 * Tree node data for one configured server in the perimeter tree, built on ServerNodeDataBase and
 * exposed to tree code through INodeServer. The constructor counts the server's perimeter devices,
 * and node equality is decided by server ID alone.
 */
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Perimeter;
using GARVOLIX.MarshalObjects;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.DataBase;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.Data
{
    public class ServerNodeData : ServerNodeDataBase,INodeServer
    {
        #region fileds

        /// <summary>
        /// Set only in the constructor, so later changes to the server's devices do not update it.
        /// </summary>
        private int _serverDevicesCount;

        #endregion


        #region constructors

        public ServerNodeData(clConfigServer server,bool isEnabled = true)
            : base(server,isEnabled)
        {
            SetPerimeterDeviceCount(Server);
        }

        #endregion

        #region private

        private void SetPerimeterDeviceCount(clConfigServer configServer)
        {
            _serverDevicesCount = clPerimeter.GetDevices(configServer).Count;

        }

        #endregion


        #region public

        public override bool EqualsTo(ItemData obj)
        {
            ServerNodeData nd = obj as ServerNodeData;

            if (nd == null)
            {
                return false;
            }

            // Nodes match when their ServerId values are equal, even if the clConfigServer
            // instances differ; another node type, or null, gives false.
            return Server.ServerId == nd.Server.ServerId;
        }

        #endregion

        #region INodeServer

        /// <summary>
        /// Explicit interface member, so INodeServer callers get the same Server object the base
        /// class holds.
        /// </summary>
        clConfigServer INodeServer.Server
        {
            get { return Server; }
        }

        #endregion
    }
}
