using System;
using GARVOLIX.Client.Configs;
using GARVOLIX.MarshalObjects;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.DataBase;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.SecurityOperations.User.Data
{
    /// <summary>
    /// Server node of a user's channel tree: it carries the user (Guid.Empty for none) whose
    /// devices and channels are listed under it.
    /// </summary>
    public class ServerNodeData : ServerNodeDataBase
    {
        #region constructors

        public ServerNodeData(Guid user, clConfigServer server, bool isEnabled = true)
            : base(server, isEnabled)
        {
            User = user;
        }

        #endregion

        #region public

        public Guid User { get; private set; }

        public override bool EqualsTo(ItemData obj)
        {
            ServerNodeData nd = obj as ServerNodeData;

            if (nd == null)
            {
                return false;
            }

            return User == nd.User && Server.Equals(nd.Server);
        }

        #endregion
    }
}
