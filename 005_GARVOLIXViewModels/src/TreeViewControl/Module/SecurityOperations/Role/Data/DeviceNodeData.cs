/*
 * Role-tree node data for one device; the constructor only forwards to DeviceNodeDataBase.
 */
using System;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.DataBase;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.SecurityOperations.Role.Data
{
    public class DeviceNodeData:DeviceNodeDataBase
    {

        #region constructors

        public DeviceNodeData(clConfigServer server,clDevice device, bool isEnabled = true)
            :base(server,device,isEnabled)
        {
            
        }

        #endregion

        #region override

        public override bool EqualsTo(ItemData obj)
        {
            DeviceNodeData nd = obj as DeviceNodeData;

            if (nd == null)
            {
                return false;
            }

            // Equal when both nodes have the same ServerId and Device.Equals holds; another node
            // type or null gives false.
            return Server.ServerId == nd.Server.ServerId && Device.Equals(nd.Device);

        }

        #endregion
}
}
