/*
 * Leaf tree node for one archive event on a channel. The constructor builds the caption from the
 * event's start and stop times. Play and export consumers read the device:channel file name, the
 * first record file's path, the event times and the channel. Server and vendor id are copied from
 * the channel once, at construction.
 */
using System;
using System.IO;
using System.Linq;
using GARVOLIX.Client.Archive;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystemTime.Data
{
    /// <summary>
    /// Класс редставляет событие (группу записей), содержащее файлы записей с одного канала.
    /// </summary>
    public class RecordFileNodeData : NodeDataBase, INodeDataPlay, INodeSelectCtrl, INodeExportChannel, INodeLeaf
    {
        private readonly string _name;
        private string _path = string.Empty;
        private readonly clChannel _channel;
        private readonly clArchiveEvent _joinedRfEvent;
        
        #region Constructors
        public RecordFileNodeData(clChannel channel, clArchiveEvent joinedRecordFileEvent)
        {
            _channel = channel;
            _joinedRfEvent = joinedRecordFileEvent;
            Server = _channel.Server;
            VendorType = _channel.Vendor.Id;
            // A missing StopTime is compared as default(DateTime), whose day is 1. Only the
            // day-of-month values are compared.
            if (_joinedRfEvent.StartTime.Day != (_joinedRfEvent.StopTime ?? new DateTime()).Day)
            {
                // With no record files, the stop time becomes default(DateTime). Otherwise it is
                // the latest StopRecord among them.
                var maxRfStopTime = (_joinedRfEvent.RecordFiles == null || !_joinedRfEvent.RecordFiles.Any()) ? new DateTime() : _joinedRfEvent.RecordFiles.Max(rf => rf.StopRecord);
                var stopTime = maxRfStopTime;
                // The latest file stop is capped at the event's stop time, and only when that stop
                // time exists, so the cast below cannot fail.
                if ((stopTime > _joinedRfEvent.StopTime) && (_joinedRfEvent.StopTime != null))
                {
                    stopTime = (DateTime)_joinedRfEvent.StopTime;
                }
                // Both ends carry the full date, for example "start date and time - stop date and
                // time" in yyyy.MM.dd HH:mm:ss form.
                _name = String.Format("{0:yyyy.MM.dd   HH:mm:ss} - {1:yyyy.MM.dd   HH:mm:ss}", _joinedRfEvent.StartTime, stopTime);
            }
            else
            {
                // When the days match, only the stop time of day is shown. A missing stop time
                // prints as 00:00:00.
                _name = String.Format("{0:yyyy.MM.dd   HH:mm:ss} - {1:HH:mm:ss}", _joinedRfEvent.StartTime, _joinedRfEvent.StopTime ?? new DateTime());
            }
        }
        #endregion
        #region Properties
        public override string NodeImageKey
        {
            get
            {
                return "ArchiveSystemTimeModule.IconTime";
            }
        }

        public override string NodeCaption
        {
            get
            {
                return _name;
            }            
        }
        #endregion        
        #region Implements Interfaces
        #region INodeDataPlay
        /// <summary>
        /// Always false for this node type.
        /// </summary>
        public bool IsExplorer { get { return false; } }

        public string FileName
        {
            get
            {
                // Gives "device:channel" followed by the event start date in the current culture's
                // short date format.
                return string.Format("{0}:{1}  {2}", _channel.CoupledDevice.Name,
                                                     _channel.Name,
                                                     StartTime.ToShortDateString());
            }
        }

        public string Path
        {
            get
            {
                // Computed lazily from the first record file. An empty result is not cached, so it
                // is looked up again on each read until a path appears.
                if (string.IsNullOrWhiteSpace(_path))
                {
                    _path = (Event.RecordFiles != null && Event.RecordFiles.Any()) ? Event.RecordFiles.First().FilePath : string.Empty;
                }
                return _path;
            }
        }

        public DateTime StartTime
        {
            get { return _joinedRfEvent.StartTime; }
        }

        public DateTime? StopTime
        {
            get { return _joinedRfEvent.StopTime; }
        }

        public clArchiveEvent Event
        {
            get { return _joinedRfEvent; }
        }

        public string DeviceChannelName
        {
            // Same device and channel names as FileName, joined by an underscore and without the
            // date.
            get { return string.Format("{0}_{1}", _channel.CoupledDevice.Name, _channel.Name); }
        }
        #endregion
        #region INodeExportChannel 
        public int VendorType { get; private set; }
        public clConfigServer Server { get; private set; }

        public clChannel Channel
        {
            get
            {
                return _channel;
            }
        }
        #endregion
        #endregion
    }
}
