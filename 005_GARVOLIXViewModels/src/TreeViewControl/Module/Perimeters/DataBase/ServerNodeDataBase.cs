/*
 * Abstract base for server nodes, holding the server and an enable flag. The caption is the
 * server's DisplayName. The icon is the active key when enabled and the timeout-fault key
 * otherwise. Identity and hash use ServerId, and the hash also mixes in the runtime type.
 * Interface members forward to the same fields.
 */
using GARVOLIX.Client.Configs;
using GARVOLIX.MarshalObjects;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.DataBase
{
    public abstract class ServerNodeDataBase : NodeDataBase, INodeSelectCtrl, INodeServer, INodeEnabled, INodeMultiSelectFalse
    {
        private bool _isEnabled;

        #region public fields
        public readonly clConfigServer Server;
        #endregion public fields

        #region constructors
        protected ServerNodeDataBase(clConfigServer server, bool isEnabled = true)
        {
            Server = server;
            _isEnabled = isEnabled;
        }
        #endregion constructors

        #region properties

        public override string NodeImageKey
        {
            get
            {
                return GetStatusIcon();
            }
        }

        public override string NodeCaption
        {
            get { return Server.DisplayName; }
        }

        public override bool IsEnabled
        {
            get { return _isEnabled; }
        }

        #endregion properties

        public override bool EqualsTo(ItemData obj)
        {
            // Precondition: obj must be a ServerNodeDataBase. Another type throws
            // InvalidCastException, and null fails when reading Server.
            var nodeData = (ServerNodeDataBase)obj;
            return Server.ServerId == nodeData.Server.ServerId;
        }

        public override int GetHashCodeDict()
        {
            return Server.ServerId.GetHashCode() ^ GetType().GetHashCode();
        }

        #region  implements Interface INodeServer

        clConfigServer INodeServer.Server
        {
            get { return Server; }
        }

        #endregion

        /// <summary>
        /// Returns the flag alone, with no device check, unlike the channel node version.
        /// </summary>
        public bool GetIsEnable()
        {
            return _isEnabled;
        }

        public void SetIsEnable(bool isEnable)
        {
            _isEnabled = isEnable;
        }

        #region  implements Interface INodeEnabled

        string INodeEnabled.NodeImageKey
        {
            get { return NodeImageKey; }
        }

        /// <summary>
        /// Forwards whatever NodeImageKey2 yields for the concrete class, since this base does not
        /// override it.
        /// </summary>
        string INodeEnabled.NodeImageKey2
        {
            get { return NodeImageKey2; }
        }

        clConfigServer INodeEnabled.Server
        {
            get { return Server; }
        }

        #endregion

        #region private

        private string GetStatusIcon()
        {
            // A disabled server shows the timeout-fault icon; the flag is the only input to this
            // choice.
            if (!_isEnabled)
            {
                return "RemotePerimeterModule.ServerTimeoutFault";
            }

            return "RemotePerimeterModule.ServerActive";
        }
        #endregion
    }
}
