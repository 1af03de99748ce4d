/*
 * Holds one recording found on a device for a channel, built from a transfer object and turned
 * back into one by CreateMarshal. Two records are equal when their channel, start time and end
 * time match, so they can be compared or deduplicated regardless of Guid, type or size.
 */
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using System;

namespace GARVOLIX.Client.Archive
{
    public class clPlayBackDeviceRecord : clObject
    {
        private Guid _guidChannel;
        private clChannel _channel;
        private DateTime _startTime;
        private DateTime _endTime;
        private MarshalRecordEventType _recordEventType;
        private uint _size;

        public Guid GuidChannel
        {
            get { return _guidChannel; }
            set { _guidChannel = value; }
        }

        public clChannel Channel
        {
            get { return _channel; }
            set { _channel = value; }
        }

        public DateTime StartTime
        {
            get { return _startTime; }
            set { _startTime = value; }
        }

        public DateTime EndTime
        {
            get { return _endTime; }
            set { _endTime = value; }
        }

        public MarshalRecordEventType RecordEventType
        {
            get { return _recordEventType; }
            set { _recordEventType = value; }
        }

        public uint Size
        {
            get { return _size; }
            set { _size = value; }
        }

        

        public clPlayBackDeviceRecord(MarshalDeviceRecord record)
        {
            Guid = record.Guid;
            IsCreated = record.IsCreated;
            IsEdited = record.IsEdited;
            IsDeleted = record.IsDeleted;
            // The only constructor always sets Channel, so Equals and GetHashCode can call it
            // without a null check unless a caller later sets it to null.
            Channel = new clChannel(record.Channel);
            StartTime = record.StartTime;
            EndTime = record.EndTime;
            RecordEventType = record.RecordEventType;
            Size = record.Size;
        }

        new public MarshalDeviceRecord CreateMarshal()
        {
            // Copies identity, times, channel, event type and size into the transfer object.
            var mDeviceRecord = new MarshalDeviceRecord
                                     {
                                         Guid = Guid,
                                         EndTime = EndTime,
                                         StartTime = StartTime,
                                         Channel = Channel.CreateMarshal(false),
                RecordEventType=RecordEventType,
                Size = Size
                                     };
            return mDeviceRecord;
        }

        public override string ToString()
        {
            // The start shows date and time but the end shows only the time, so a record that ends
            // on a later day shows no end date.
            return string.Format("{0:yyyy.MM.dd HH:mm:ss} - {1:HH:mm:ss}", StartTime, EndTime);
        }

        public override bool Equals(object obj)
        {
            var record = obj as clPlayBackDeviceRecord;

            if (record == null)
            {
                return false;
            }

            // Guid, RecordEventType and Size are not compared, so two records that differ only in
            // those are equal.
            return Channel.Equals(record.Channel) && StartTime.Equals(record.StartTime) && EndTime.Equals(record.EndTime);
        }

        public override int GetHashCode()
        {
            // The XOR of the same three values that Equals compares keeps equal records on equal
            // hashes. Equal times hash alike, so when StartTime equals EndTime those two terms
            // cancel and the hash is Channel's alone.
            return Channel.GetHashCode() ^ StartTime.GetHashCode() ^ EndTime.GetHashCode();
        }

    }
}
