/*
 * Serializable pair of a device record and a TimeSpan position. Unlike MarshalStartFileInfo, this
 * position is an offset rather than a DateTime, and both values can be reassigned after
 * construction.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Archive;

namespace GARVOLIX.MarshalObjects.Marshal.Retranslator
{
    [Serializable]
    public class MarshalStartRecordInfo
    {
        private MarshalDeviceRecord _record;
        private TimeSpan _positon;

        public MarshalDeviceRecord Record
        {
            get { return _record; }
            set { _record = value; }
        }

        public TimeSpan Positon
        {
            get { return _positon; }
            set { _positon = value; }
        }

        public MarshalStartRecordInfo(MarshalDeviceRecord record, TimeSpan positon)
        {
            _record   = record;
            _positon = positon;
        }
    }
}
