/*
 * Leaf node data for a single playback record on a channel, created by BasicScenario for each
 * record held by a channel node. Playback reads the record's start and end times, plus the server
 * and vendor taken from the channel at construction. The icon and hint come from the record's
 * event type, and export reaches the record and channel through explicit interface members.
 */
using GARVOLIX.Client.Archive;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.ViewModels.Holders;
using GARVOLIX.ViewModels.TreeViewControl.Controller;
using GARVOLIX.ViewModels.TreeViewControl.Helpers;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.DataBase;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;
using System;
using GARVOLIX.ViewModels.TreeViewControl.Module.DriversDeviceTime;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.DriversDeviceTime.Data
{
    public class TimeNodeData : NodeDataBase, INodeDataPlay, INodeSelectCtrl,
        INodeExportRecord,
        INodeExportChannel,
        INodeLeaf
    {
        public readonly string Name;
        private readonly clChannel _channel;
        /// <summary>
        /// The record this leaf represents; it is the same object as the one in the parent channel
        /// node's Records list.
        /// </summary>
        public readonly clPlayBackDeviceRecord Data;

        #region Конструкторы

        /// <summary>
        /// The vendor id and server are read from the channel here, and the caption is the record's
        /// ToString text.
        /// </summary>
        public TimeNodeData(clChannel channel, clPlayBackDeviceRecord data)
        {
            _channel = channel;
            VendorType = channel.Vendor.Id;
            Server = channel.Server;
            Data = data;
            Name = data.ToString();
        }

        #endregion Конструкторы

        public override string NodeImageKey
        {
            get { return null; }
        }

        public override string NodeImageKey2
        {
            get
            {
                // Each of the five listed event types maps to its icon key from
                // DriversDeviceTimeModule.Icons; any other type gets an empty key.
                switch (Data.RecordEventType)
                {
                    case MarshalRecordEventType.Alarm:
                        return DriversDeviceTimeModule.Icons.AlarmIconTime;

                    case MarshalRecordEventType.MoveDetection:
                        return DriversDeviceTimeModule.Icons.MoveIconTime;

                    case MarshalRecordEventType.Ordinary:
                        return DriversDeviceTimeModule.Icons.OrdinaryIconTime;

                    case MarshalRecordEventType.ManualRecord:
                        return DriversDeviceTimeModule.Icons.ManualIconTime;

                    case MarshalRecordEventType.ExternalClient:
                        return DriversDeviceTimeModule.Icons.ExternalIconTime;
                }

                return String.Empty;
            }
        }

        public override string NodeCaption
        {
            get { return Name; }
        }

        public override string NodeHint
        {
            // The hint is the display name registered in VideoTypeHolder for the record's event
            // type.
            get { return VideoTypeHolder.Instance.VideoTypes[Data.RecordEventType].Name; }
        }

        public override bool EqualsTo(ItemData obj)
        {
            var eNode = obj as TimeNodeData;
            if (eNode == null) return false;
            // Equality compares the records with == and the captions; the channel is not compared.
            return Data == eNode.Data && Name == eNode.Name;
        }

        public override int GetHashCodeDict()
        {
            // A null Name contributes 0 to the hash.
            return (Name == null ? 0 : Name.GetHashCode()) ^ GetType().GetHashCode();
        }

        #region INodeDataPlay

        /// <summary>
        /// Playback is driven by times rather than a file: no explorer, empty file name and path,
        /// and no archive event.
        /// </summary>
        public bool IsExplorer
        {
            get { return false; }
        }

        public string FileName
        {
            get { return string.Empty; }
        }

        public string Path
        {
            get { return string.Empty; }
        }

        public DateTime StartTime
        {
            get { return Data.StartTime; }
        }

        public DateTime? StopTime
        {
            get { return Data.EndTime; }
        }

        public clArchiveEvent Event
        {
            get { return null; }
        }

        public string DeviceChannelName { get; private set; }

        public int VendorType { get; private set; }

        public clConfigServer Server { get; private set; }
        #endregion INodeDataPlay

        #region INodeExportRecord
        /// <summary>
        /// Export reaches the record and its channel only through these explicit members.
        /// </summary>
        clPlayBackDeviceRecord INodeExportRecord.Record
        {
            get { return Data; }
        }

        #endregion

        #region INodeExportChannel
        clChannel INodeExportChannel.Channel
        {
            get { return _channel; }
        }
        #endregion
    }
}
