/*
 * Role-tree node data for one server. Unlike the perimeter server node, which compares only
 * ServerId, equality here relies on clConfigServer.Equals; any other node type or null gives
 * false.
 */
using GARVOLIX.Client.Configs;
using GARVOLIX.MarshalObjects;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.DataBase;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.SecurityOperations.Role.Data
{
    public class ServerNodeData : ServerNodeDataBase
    {
        #region constructors

        public ServerNodeData(clConfigServer server, bool isEnabled = true)
            : base(server, isEnabled)
        {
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

            return Server.Equals(nd.Server);
        }

        #endregion
    }
}
