/*
 * Copies one device record description from the SDK structure into a serializable object exposed
 * as IMarshalNetRecordFileInfo. Times, size, channel, drive, cluster and flag bytes are copied as
 * they are. The file name is built from the character array, and the record type byte is mapped to
 * MarshalRecordEventType. All values are set in the constructor and are read-only from outside.
 */
namespace GARVOLIX.SdkEntities.DeviceOriented.Dahua
{
    #region Using Directives

    using System;

    using GARVOLIX.MarshalObjects.Marshal.Archive;
    using GARVOLIX.MarshalObjects.Marshal.Device;
    using GARVOLIX.SdkWrapper.Dahua;

    #endregion

    /// <summary>
    /// Serializable so the record description can be copied by value, for example across process
    /// boundaries.
    /// </summary>
    [Serializable]
    public class DahuaNetRecordFileInfo : IMarshalNetRecordFileInfo
    {
        private byte _importantRecId;

        private uint _startCluster;

        private uint _driveNo;

        private uint _channelId;

        private byte _hint;

        private string _recordFileName;

        private DateTime _startTime;

        private DateTime _endTime;

        private uint _size;

        private MarshalRecordEventType _recordEventType;

        private MarshalStreamTypes _stream;

        private byte _streamType;

        public DahuaNetRecordFileInfo(DhNetRecordFileInfo dhNetRecordFileInfo)
        {
            _startTime = dhNetRecordFileInfo.startTime;
            _endTime = dhNetRecordFileInfo.endTime;
            _size = dhNetRecordFileInfo.size;

            // The whole array is copied, so the string is as long as the array and keeps any
            // trailing '\0' characters: a 128-element array holding a 20-character name gives a
            // 128-character string.
            var filePath = new char[dhNetRecordFileInfo.filename.Length];
            Array.Copy(dhNetRecordFileInfo.filename, filePath, dhNetRecordFileInfo.filename.Length);

            _recordFileName = new string(filePath);
            // The same byte is also kept unconverted in _streamType.
            _stream = (MarshalStreamTypes)dhNetRecordFileInfo.streamType;
            _recordEventType = GetRecordEventType(dhNetRecordFileInfo.recordFileType);
            // The private setters are used only here, so these values never change after
            // construction.
            ChannelId = dhNetRecordFileInfo.channelId;
            DriveNo = dhNetRecordFileInfo.driveNo;
            StartCluster = dhNetRecordFileInfo.startСluster;
            ImportantRecId = dhNetRecordFileInfo.importantRecId;
            _hint = dhNetRecordFileInfo.hint;
            _streamType = dhNetRecordFileInfo.streamType;
        }

        public uint ChannelId
        {
            get
            {
                return _channelId;
            }

            private set
            {
                _channelId = value;
            }
        }

        public uint DriveNo
        {
            get
            {
                return _driveNo;
            }

            private set
            {
                _driveNo = value;
            }
        }

        public uint StartCluster
        {
            get
            {
                return _startCluster;
            }

            private set
            {
                _startCluster = value;
            }
        }

        public byte ImportantRecId
        {
            get
            {
                return _importantRecId;
            }

            private set
            {
                _importantRecId = value;
            }
        }

        public byte Hint
        {
            get
            {
                return _hint;
            }
        }

        public string RecordFileName
        {
            get
            {
                return _recordFileName;
            }
        }

        public DateTime StartTime
        {
            get
            {
                return _startTime;
            }
        }

        public DateTime EndTime
        {
            get
            {
                return _endTime;
            }
        }

        public uint Size
        {
            get
            {
                return _size;
            }
        }

        public string Description
        {
            get
            {
                // Both times use the current culture's default DateTime format.
                return string.Format("{0} - {1}", StartTime, EndTime);
            }
        }

        public MarshalRecordEventType RecordEventType
        {
            get
            {
                return _recordEventType;
            }
        }

        public MarshalStreamTypes Stream
        {
            get
            {
                return _stream;
            }
        }

        public byte StreamType
        {
            get
            {
                return _streamType;
            }
        }

        /// <summary>
        /// Определяет тип записи.
        /// </summary>
        /// <param name="recordFileType">Тип записи с устройства
        /// (0 - ручная по тревоге (в оригинальном SDK - RECORD_TYPE_ALARM),
        /// 1 - видеозапись по расписанию (RECORD_TYPE_TIMING),
        /// 2 - видеозапись по тревоге (RECORD_TYPE_ALARM)).</param>
        private MarshalRecordEventType GetRecordEventType(byte recordFileType)
        {
            // Unknown codes map to Another rather than throwing.
            switch (recordFileType)
            {
                // Examples: code 0 gives ManualRecord and code 2 gives Alarm.
                case 0:
                    return MarshalRecordEventType.ManualRecord;

                case 1:
                    return MarshalRecordEventType.Ordinary;

                case 2:
                    return MarshalRecordEventType.Alarm;

                default:
                    return MarshalRecordEventType.Another;
            }
        }
    }
}
