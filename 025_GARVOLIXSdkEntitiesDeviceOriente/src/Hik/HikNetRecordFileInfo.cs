/*
 * Turns one file record from a Hik device search result into IMarshalNetRecordFileInfo. Start and
 * stop time fields become DateTime values, size and name are copied, and the numeric file type is
 * mapped to a record event category. The values are fixed at construction, and the class is marked
 * Serializable.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.SdkWrapper.Hik;

namespace GARVOLIX.SdkEntities.DeviceOriented.Hik
{
    [Serializable]
    public class HikNetRecordFileInfo : IMarshalNetRecordFileInfo
    {
        private readonly string _recordFileName;
        private readonly DateTime _startTime;
        private readonly DateTime _endTime;
        private readonly uint _size;
        private readonly MarshalRecordEventType _recordEventType;
        private readonly MarshalStreamTypes _stream;

        /// <summary>
        /// If a record's time fields do not form a valid date, for example month 0, the DateTime
        /// constructor throws ArgumentOutOfRangeException and no object is created.
        /// </summary>
        public HikNetRecordFileInfo(NetDvrFindDataV30 netDvrFindDataV30)
        {
            _startTime = new DateTime(
                (int)netDvrFindDataV30.struStartTime.dwYear,
                (int)netDvrFindDataV30.struStartTime.dwMonth,
                (int)netDvrFindDataV30.struStartTime.dwDay,
                (int)netDvrFindDataV30.struStartTime.dwHour,
                (int)netDvrFindDataV30.struStartTime.dwMinute,
                (int)netDvrFindDataV30.struStartTime.dwSecond);
            _endTime = new DateTime(
                (int)netDvrFindDataV30.struStopTime.dwYear,
                (int)netDvrFindDataV30.struStopTime.dwMonth,
                (int)netDvrFindDataV30.struStopTime.dwDay,
                (int)netDvrFindDataV30.struStopTime.dwHour,
                (int)netDvrFindDataV30.struStopTime.dwMinute,
                (int)netDvrFindDataV30.struStopTime.dwSecond);
            _size = netDvrFindDataV30.dwFileSize;
            _recordFileName = netDvrFindDataV30.sFileName;
            _recordEventType = GetRecordEventType(netDvrFindDataV30.byFileType);
        }

        public string RecordFileName { get { return _recordFileName; } }
        public DateTime StartTime { get { return _startTime; } }
        public DateTime EndTime { get { return _endTime; } }
        public uint Size { get { return _size; } }
        /// <summary>
        /// Formats both times with the current culture's default DateTime format, so the text
        /// differs between locales.
        /// </summary>
        public string Description { get { return string.Format("{0} - {1}", StartTime, EndTime); } }
        public MarshalRecordEventType RecordEventType { get { return _recordEventType; } }
        public MarshalStreamTypes Stream { get { return _stream; } }

        private MarshalRecordEventType GetRecordEventType(byte fileType)
        {
            switch (fileType)
            {
                // Types 0 and 6 both count as scheduled recording. Any type not listed maps to
                // Another.
                case 0:
                case 6:
                    return MarshalRecordEventType.Ordinary;
                // Types 1 and 2 both map to Alarm.
                case 1:
                    return MarshalRecordEventType.Alarm;
                case 2:
                    return MarshalRecordEventType.Alarm;
                default:
                    return MarshalRecordEventType.Another;
            }
        }
    }
}
