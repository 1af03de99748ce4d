/*
 * Tree node for one device channel, tied to a date. The constructor builds the display name either
 * as "device:channel" or from a template with <deviceName>, <channelName> and <channelNumber>
 * placeholders. That name becomes the caption and, together with the date, the Caption text. The
 * base channel is exposed through three interfaces. Equality compares name, channel guid,
 * coupled-device guid and channel server, while the hash uses only name and runtime type.
 * ChannelWithRecordFilesNodeData adds no members and differs only by type.
 */
using System;
using System.Linq;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.DataBase;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystemTime.Data
{    
    public class ChannelNodeData : ChannelNodeDataBase, INodeVideoChannel, IExportEventFiles, INodeExportChannel
    {        
        /// <summary>
        /// The server comes from device.Server, and the node always starts enabled.
        /// </summary>
        public ChannelNodeData(clDevice device, clChannel channel, DateTime date, string nameFormat = null)
            : base(device.Server, device, channel, true)
        {
            var name = nameFormat;
            if (string.IsNullOrEmpty(name))
            {
                name = string.Format("{0}:{1}", device.Name, channel.Name);
            }
            else
            {
                var channelNumber = channel.Number;
                // The offset applies only when the device's lowest channel number is 0. With
                // channels 0 to 3, channel 2 shows as 3; if the lowest is 1, numbers show
                // unchanged.
                if ((device.Channels != null) && (device.Channels.Count > 0) && (device.Channels.Min(val => val.Number) == 0))
                {
                    channelNumber += 1; // Нумерация каналов с 0 недопустима, отображаем с 1.
                }
                // Replace is case-sensitive, so only the exact placeholder spellings are filled.
                // For example, "<deviceName> #<channelNumber>" with device "Cam" and 0-based
                // channel 0 gives "Cam #1".
                name = name.Replace("<deviceName>", device.Name).Replace("<channelName>", channel.Name).Replace("<channelNumber>", channelNumber.ToString());
            }

            Name = name;
            _date = date;
        }

        #region properties

        /// <summary>
        /// IPC devices get their own icon key; every other device type shares the default one.
        /// </summary>
        public override string NodeImageKey
        {
            get
            {
                return Device.DeviceTypeId == ((int)GARVOLIX.MarshalObjects.Marshal.Device.MarshalDeviceType.IPC) ? "RemotePerimeterModule.DeviceIpcDefaultColor" : "RemotePerimeterModule.DeviceDefaultColor";
            }
        }

        /// <summary>
        /// Returns an empty key, so the base class's second status icon is not shown for this node.
        /// </summary>
        public override string NodeImageKey2
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Uses the built name rather than the bare channel name that the base class returns.
        /// </summary>
        public override string NodeCaption
        {
            get
            {
                return Name;
            }
        }

        #endregion properties

        public override bool EqualsTo(ItemData obj)
        {
            var nodeData = obj as ChannelNodeData;
            if (nodeData == null)
            {
                return false;
            }

            // All four conditions must hold. A null Channel.Server on this node makes the result
            // false even when the other node's server is also null.
            var equalityResult = Name == nodeData.Name &&
                                 Channel.Guid == nodeData.Channel.Guid &&
                                 Channel.CoupledDevice.Guid == nodeData.Channel.CoupledDevice.Guid &&
                                 Channel.Server != null && Channel.Server.Equals(nodeData.Channel.Server);
            return equalityResult;
        }

        public override int GetHashCodeDict()
        {
            // Nodes of different runtime types with the same name usually get different hashes.
            return Name.GetHashCode() ^ GetType().GetHashCode();
        }

        #region implements  Interface INodeVideoChannel

        /// <summary>
        /// Имя канала
        /// </summary>
        public string Name { get; private set; }

        clChannel INodeVideoChannel.Channel
        {
            get { return Channel; }
        }
        
        #endregion
                
        private readonly DateTime _date;
        public DateTime Date
        {
            get { return _date; }
        }

        /// <summary>
        /// The name is followed by the date in the current culture's short date format.
        /// </summary>
        public string Caption
        {
            get { return string.Format("{0} {1}", Name, _date.ToShortDateString()); }
        }

        #region implements Interface IExportEventFiles

        clChannel IExportEventFiles.Channel
        {
            get { return Channel; }
        }
        #endregion        
        clChannel INodeExportChannel.Channel
        {
            get { return Channel; }
        }
    }

    public class ChannelWithRecordFilesNodeData : ChannelNodeData
    {
        public ChannelWithRecordFilesNodeData(clDevice device, clChannel channel, DateTime date, string nameFormat = null)
            : base(device, channel, date, nameFormat)
        {
        }
    }
}
