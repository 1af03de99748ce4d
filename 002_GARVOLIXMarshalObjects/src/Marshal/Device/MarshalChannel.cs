/*
 * Describes one channel of a device: the owning device Guid, number, name, vendor, streams,
 * schedule Guid, record and pre-record settings, preset and tour limits, and flags for audio and
 * motion detection. A channel names its record folder only by the nullable
 * AssignedRecordFolderGuid. Record folders keep their own channel lists, and nothing here updates
 * them when this value changes. Clone makes a shallow copy and is offered both typed and through
 * ICloneable.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using GARVOLIX.MarshalObjects.Marshal.Archive;

namespace GARVOLIX.MarshalObjects.Marshal.Device
{
    [Serializable]
    public class MarshalChannel : MarshalObject, ICloneable
    {
        #region fields

        private Guid _deviceGuid;
        private MarshalVendor _vendor;
        private string _name;
        
        /// <summary>
        /// Привязанный к камере датчик тревоги
        /// </summary>
        private MarshalDevice _coupledDevice;
        /// <summary>
        /// Starts as an empty, non-null list; a clone shares this same list.
        /// </summary>
        private List<MarshalStream> _streams = new List<MarshalStream>();
        private Guid _scheduleGuid;

        /// <summary>
        /// No range check is made on the number, preset or tour limits.
        /// </summary>
        private int _channelNumber;
        private int _maxPresetNum;
        private int _maxTourNum;
        private bool _isEnableAudio;
        /// <summary>
        /// No default settings object is created, so these stay null until assigned.
        /// </summary>
        private MarshalChannelRecordSettings _recordSettings;
        private MarshalChannelPreRecordSettings _preRecordSettings;
        /// <summary>
        /// Null means no folder is assigned; a value links to a MarshalRecordFolder only by its
        /// Guid.
        /// </summary>
        private Guid? _assignedRecordFolderGuid;
        private bool _canDetectMotion;        

        #endregion

        #region properties

        public Guid? AssignedRecordFolderGuid
        {
            get { return _assignedRecordFolderGuid; }
            set { _assignedRecordFolderGuid = value; }
        }

        public MarshalDevice CoupledDevice
        {
            get { return _coupledDevice; }
            set { _coupledDevice = value; }
        }

        public Guid DeviceGuid
        {
            get { return _deviceGuid; }
            set { _deviceGuid = value; }
        }
        
        public MarshalVendor Vendor
        {
            get { return _vendor; }
            set { _vendor = value; }
        }
        
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public List<MarshalStream> Streams
        {
            get { return _streams; }
            set { _streams = value; }
        }

        public Guid ScheduleGuid
        {
            get { return _scheduleGuid; }
            set { _scheduleGuid = value; }
        }
        
        public int ChannelNumber
        {
            get { return _channelNumber; }
            set { _channelNumber = value; }
        }

        public MarshalChannelRecordSettings RecordSettings
        {
            get { return _recordSettings; }
            set { _recordSettings = value; }
        }

        public MarshalChannelPreRecordSettings PreRecordSettings
        {
            get { return _preRecordSettings; }
            set { _preRecordSettings = value; }
        }
        
        public int MaxPresetNum
        {
            get { return _maxPresetNum; }
            set { _maxPresetNum = value; }
        }
        
        public int MaxTourNum
        {
            get { return _maxTourNum; }
            set { _maxTourNum = value; }
        }

        public bool IsEnableAudio
        {
            get { return _isEnableAudio; }
            set { _isEnableAudio = value; }
        }

        public bool CanDetectMotion
        {
            get { return _canDetectMotion; }
            set { _canDetectMotion = value; }
        }
   
        #endregion

        /// <summary>
        /// Shallow copy: Streams, RecordSettings, PreRecordSettings, Vendor and CoupledDevice are
        /// shared with the original, so editing them through either object changes both.
        /// </summary>
        public MarshalChannel Clone()
        {
            return ((MarshalChannel) (this.MemberwiseClone()));
        }

        /// <summary>
        /// Explicit interface method that forwards to the typed Clone, so ICloneable callers get
        /// the same shallow copy and direct callers get a MarshalChannel without a cast.
        /// </summary>
        object ICloneable.Clone()
        {
            return this.Clone();
        }

    }
}
