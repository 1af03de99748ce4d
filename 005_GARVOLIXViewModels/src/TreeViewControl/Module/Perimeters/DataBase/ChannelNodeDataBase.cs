/*
 * Abstract base for channel nodes. It holds the server, device and channel fixed at construction,
 * an enable flag, and two stream statuses that subclasses set. The statuses map to icon keys, and
 * a disabled node always shows the disconnect icon instead. Identity is server id, device guid and
 * channel guid, and the hash mixes the same values with the runtime type. The channel is also
 * exposed as a one-item list.
 */
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.TaskClient.Perimeters;
using System.Collections.Generic;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.DataBase
{
    public abstract class ChannelNodeDataBase : NodeDataBase, INodeSelectCtrl, INodeSelectShift, INodeChannel, INodeEnabled, INodeChannels
    {
        private bool _isEnabled;
        
        #region public fields
        public readonly clConfigServer Server;
        public readonly clDevice Device;
        public readonly clChannel Channel;
        #endregion public fields

        /// <summary>
        /// Assigned by subclasses. Until then, both hold the default StreamStatus value, which the
        /// icon switch maps like any other value.
        /// </summary>
        protected StreamStatus _mainStatus;
        protected StreamStatus _additionalStatus;

        #region constructors
        protected ChannelNodeDataBase(clConfigServer server, clDevice device, clChannel channel, bool isEnabled = true)
        {
            Server = server;
            Device = device;
            Channel = channel;
            _isEnabled = isEnabled;
        }
        #endregion constructors

        #region properties

        /// <summary>
        /// The main status drives the first icon, and the additional status drives the second.
        /// </summary>
        public override string NodeImageKey
        {
            get
            {
                return GetStatusIcon(_mainStatus);
            }
        }

        public override string NodeImageKey2
        {
            get
            {
                return GetStatusIcon(_additionalStatus);
            }
        }

        public override string NodeCaption
        {
            get { return Channel.Name; }
        }

        /// <summary>
        /// IsEnabled - Aктивность мнойства определет наличие соединения в сервером и активностью канала устройства.   
        /// </summary>
        public override bool IsEnabled
        {
            // Reflects only the flag. GetIsEnable also rejects devices marked NotAvailable.
            get { return _isEnabled; }
        }


        #endregion properties

        public override bool EqualsTo(ItemData obj)
        {
            var nodeData = obj as ChannelNodeDataBase;
            if (nodeData == null)
            {
                return false;
            }

            // The name is ignored here; ChannelNodeData overrides this with its own name-based
            // comparison.
            return Server.ServerId == nodeData.Server.ServerId &&
                Device.Guid == nodeData.Device.Guid &&
                Channel.Guid == nodeData.Channel.Guid;
        }

        public override int GetHashCodeDict()
        {
            // Includes the same three identity values as EqualsTo, plus the runtime type.
            return Server.ServerId.GetHashCode() ^ Device.Guid.GetHashCode() ^ Channel.Guid.GetHashCode() ^ GetType().GetHashCode();
        }

        clChannel INodeChannel.Channel
        {
            get { return Channel; }
        }

        #region  implements Interface INodeSelectShift

        /// <summary>
        /// True only when the flag is set and the device is not marked NotAvailable. SetIsEnable
        /// changes the flag alone.
        /// </summary>
        public bool GetIsEnable()
        {
            return _isEnabled && Device.Status != GARVOLIX.MarshalObjects.Marshal.Device.MarshalDeviceStatuses.NotAvailable;
        }

        public void SetIsEnable(bool isEnable)
        {
            _isEnabled = isEnable;
        }

        #endregion

        #region  implements Interface INodeEnabled

        string INodeEnabled.NodeImageKey
        {
            get { return NodeImageKey; }
        }

        string INodeEnabled.NodeImageKey2
        {
            get { return NodeImageKey2; }
        }

        clConfigServer INodeEnabled.Server
        {
            get { return Server; }
        }

        #endregion

        #region  implements Interface INodeChannels

        public List<clChannel> Channels
        {
            // A new list is built on each read, so changes to it do not affect the node.
            get { return new List<clChannel> { Channel }; }
        }

        #endregion


        #region private

        private string GetStatusIcon(StreamStatus status)
        {
            // The disabled check comes first and overrides any stream status.
            if (!_isEnabled)
            {
                return "RemotePerimeterModule.DisconnectNetwork";
            }

            //Обновляем значки, их цвет соответствует состоянию канала.
            switch (status)
            {
                case StreamStatus.Inactive:
                    return "RemotePerimeterModule.Inactive";
                case StreamStatus.VideoTimeoutFault:
                    return "RemotePerimeterModule.VideoTimeoutFault";
                case StreamStatus.Active:
                    return "RemotePerimeterModule.Active";
                case StreamStatus.TryConnecting:
                    return "RemotePerimeterModule.AttemptingToGetVideo";
                // Any status not listed falls back to the inactive icon.
                default:
                    return "RemotePerimeterModule.Inactive";
            }
        }
        #endregion
    }
}
