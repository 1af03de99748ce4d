/*
 * Node data for the records of one event type on a channel. It exposes the channel and its records
 * for export and is marked with INodeSelectCtrl. It has no icon or hint of its own.
 */
using GARVOLIX.Client.Archive;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;
using System;
using System.Collections.Generic;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.DriversDeviceTime.Data
{
    public class RecordTypeNodeData : NodeDataBase,
        INodeExportChannel,
        INodeExportRecords,
        INodeSelectCtrl
    {
        public readonly string Name;
        /// <summary>
        /// Public and writable, unlike Name. EqualsTo reads it but GetHashCodeDict does not, so
        /// changing it leaves the hash unchanged.
        /// </summary>
        public MarshalRecordEventType VideoEventType;
        private readonly List<clPlayBackDeviceRecord> _records;

        /// <summary>
        /// Records are stored as the list passed in.
        /// </summary>
        public RecordTypeNodeData(clChannel channel, string name, MarshalRecordEventType videoEventType, List<clPlayBackDeviceRecord> records)
        {
            Channel = channel;
            Name = name;
            VideoEventType = videoEventType;
            _records = records;
        }

        public override string NodeImageKey
        {
            get { return ""; }
        }

        public override string NodeCaption
        {
            get { return Name; }
        }

        public override string NodeHint
        {
            get { return null; }
        }

        public override bool EqualsTo(ItemData obj)
        {
            var rNode = obj as RecordTypeNodeData;
            if (rNode == null) return false;
            // Matches on name, event type, channel Guid and an equal, non-null server.
            return Name == rNode.Name && VideoEventType == rNode.VideoEventType && Channel.Guid == rNode.Channel.Guid && Channel.Server != null && Channel.Server.Equals(rNode.Channel.Server);
        }

        public override int GetHashCodeDict()
        {
            // The hash comes from Name and type only, so nodes that differ only in event type
            // share a hash but still compare unequal.
            return Name.GetHashCode() ^ GetType().GetHashCode();
        }

        #region Свойства

        public clChannel Channel { get; private set; }

        clChannel INodeExportChannel.Channel
        {
            get { return Channel; }
        }

        public List<clPlayBackDeviceRecord> Records
        {
            get { return _records; }
        }
        #endregion Свойства
    }
}
