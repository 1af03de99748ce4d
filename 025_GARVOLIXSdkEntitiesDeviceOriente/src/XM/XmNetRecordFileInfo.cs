/*
 * Describes one recorded file on an Xm device as a read-only, serializable value built from the
 * SDK's file record. Times are converted from the SDK structures by explicit casts. Size is kept
 * in kilobytes, and the stream is reduced to either main or first extra.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.SdkWrapper.XM;

namespace GARVOLIX.SdkEntities.DeviceOriented.XM
#pragma warning restore 1591
{
    [Serializable]
    public class XmNetRecordFileInfo : IMarshalNetRecordFileInfo
    {
        private string _recordFileName;
        private DateTime _startTime;
        private DateTime _endTime;
        private uint _size;
        private MarshalRecordEventType _recordEventType;
        private MarshalStreamTypes _stream;

        public XmNetRecordFileInfo(H264DvrFileData h264DvrFileData, MarshalRecordEventType eventType)
        {
            _recordEventType = eventType;
            _recordFileName = new string(h264DvrFileData.sFileName);
            _startTime = (DateTime)h264DvrFileData.stBeginTime;
            _endTime = (DateTime)h264DvrFileData.stEndTime;
            // Integer division by 1024 truncates: 5000 bytes become 4, and anything under 1024
            // becomes 0.
            _size = (uint)(h264DvrFileData.size / 1024);
            // The SDK numbers the streams 0 (main) and 1 (extra), as RealPlayStart and playback use them.
            _stream = h264DvrFileData.StreamType == 0 ? MarshalStreamTypes.MainStream : MarshalStreamTypes.ExtraStream1;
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
                // Formats both times with the current culture's default DateTime format.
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
    }
}
