/*
 * Device node of a per-user channel tree. It carries the user's Guid and takes it into account in
 * equality, so the same device under two users gives two distinct nodes.
 */
using System;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.DataBase;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.SecurityOperations.User.Data
{
    /// <summary>
    /// Device node of a user's channel tree; the user is handed on from the server node.
    /// </summary>
    public class DeviceNodeData : DeviceNodeDataBase
    {
        #region constructors

        /// <summary>
        /// The user Guid comes first and has no default; isEnabled defaults to true.
        /// </summary>
        public DeviceNodeData(Guid user, clConfigServer server, clDevice device, bool isEnabled = true)
            : base(server, device, isEnabled)
        {
            User = user;
        }

        #endregion

        #region override

        /// <summary>
        /// Set once in the constructor, with a private setter.
        /// </summary>
        public Guid User { get; private set; }

        public override bool EqualsTo(ItemData obj)
        {
            DeviceNodeData nd = obj as DeviceNodeData;

            if (nd == null)
            {
                return false;
            }

            // Servers are compared by ServerId rather than by reference. Example: device D on
            // server 1 under user A differs from D on server 1 under user B, because the User
            // values differ.
            return User == nd.User && Server.ServerId == nd.Server.ServerId && Device.Equals(nd.Device);
        }

        #endregion
    }
}
