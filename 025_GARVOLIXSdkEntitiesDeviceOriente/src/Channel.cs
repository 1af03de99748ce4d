using System;
using System.Collections.Generic;
using System.Linq;

namespace GARVOLIX.SdkEntities.DeviceOriented
{
    /// <summary>
    /// Channel of a device; the vendor subclasses read and write its settings through the vendor
    /// SDK. The streams of the channel are made by the device's factory, one for each video stream
    /// the device announces in ExtraStreamNum.
    /// </summary>
    public abstract class Channel : IChannel
    {
        private readonly Device _device;
        private readonly int _channelNumber;
        private readonly Guid _guid;
        private readonly StreamTypes _recordStreamType;
        private readonly List<IStream> _streams = new List<IStream>();
        private readonly object _streamsLockObject = new object();
        private string _name;

        /// <summary>
        /// Streams of one channel take their free device connection under this lock, so that two
        /// of them never pick the same one.
        /// </summary>
        internal readonly object FreeConnectionSelectorLocker = new object();

        protected Channel(Device device, int channelNumber, Guid guid, string nameStoredInDatabase, StreamTypes recordStreamType)
        {
            _device = device;
            _channelNumber = channelNumber;
            // As for devices, a channel without a stored identity gets a new one.
            _guid = guid == Guid.Empty ? Guid.NewGuid() : guid;
            _name = nameStoredInDatabase;
            _recordStreamType = recordStreamType;
        }

        #region Abstract members

        protected abstract SdkImplementor Imp { get; }

        protected abstract string GetName();

        protected abstract void SetName(string newName);

        public abstract bool WatermarkEnabled { get; set; }

        public abstract string WatermarkText { get; set; }

        public abstract bool WatermarkAbility { get; }

        public abstract bool IsQuickMonthQueryCheckRecordsSupported { get; }

        public abstract IEnumerable<byte> QuickMonthQueryCheckRecords(DateTime dateTime);

        public abstract bool QueryCheckRecords(DateTime dateTime);

        public abstract IEnumerable<byte> SlowMonthQueryCheckRecords(DateTime dateTime);

        protected abstract void GetSdkCoordinates(int leftFrameBorderX, int rightFrameBorederX, int topFrameBorderY,
                                                  int bottomFrameBorderY, int wpfPointX1, int wpfPointY1, int wpfPointX2,
                                                  int wpfPointY2, out int xCenter, out int yCenter, out int zoom);

        public abstract byte MinPtzSpeed { get; }

        public abstract byte MaxPtzSpeed { get; }

        public abstract int MinPesetIndex { get; }

        public abstract int MaxPresetIndex { get; }

        public abstract int MinTourIndex { get; }

        public abstract int MaxTourIndex { get; }

        #endregion

        #region Properties

        public Device CoupledDevice
        {
            get { return _device; }
        }

        IDevice IChannel.CoupledDevice
        {
            get { return _device; }
        }

        public int ChannelNumber
        {
            get { return _channelNumber; }
        }

        public Guid ChannelGuid
        {
            get { return _guid; }
        }

        public StreamTypes RecordStreamType
        {
            get { return _recordStreamType; }
        }

        public IEnumerable<IStream> Streams
        {
            get
            {
                lock (_streamsLockObject)
                {
                    return _streams.ToList();
                }
            }
        }

        /// <summary>
        /// The name is read from the device; while the device cannot answer, the name last known
        /// (from the database or the device's channel list) is returned. Setting writes it to the
        /// device first, so a refused name leaves the known one unchanged.
        /// </summary>
        public string Name
        {
            get
            {
                try
                {
                    return GetName();
                }
                catch (Exception)
                {
                    return _name;
                }
            }
            set
            {
                SetName(value);
                _name = value;
            }
        }

        /// <summary>
        /// Channels that cannot be steered themselves follow their device.
        /// </summary>
        public virtual bool PtzEnabled
        {
            get { return CoupledDevice.PtzEnabled; }
        }

        public virtual bool PtzMouseControlEnbled
        {
            get { return false; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Called on a new channel and again after every reconnection of the device: a stream is
        /// made for each video stream flag of the device that has none yet, so streams already
        /// subscribed to survive a reconnection. The snapshot flag gives no video stream.
        /// </summary>
        internal void Init()
        {
            var streamTypes = CoupledDevice.ExtraStreamNum;
            lock (_streamsLockObject)
            {
                foreach (StreamTypes streamType in Enum.GetValues(typeof(StreamTypes)))
                {
                    if (streamType == StreamTypes.JpgSnapshot || !streamTypes.HasFlag(streamType))
                        continue;
                    if (_streams.Any(stream => stream.StreamType == streamType))
                        continue;
                    _streams.Add(CoupledDevice.Factory.CreateStream(this, streamType));
                }
            }
        }

        /// <summary>
        /// Stores the name from the device's channel list, read for all channels at once.
        /// </summary>
        internal void InitializeChannelNameFromDevice(string name)
        {
            _name = name;
        }

        #endregion
    }
}
