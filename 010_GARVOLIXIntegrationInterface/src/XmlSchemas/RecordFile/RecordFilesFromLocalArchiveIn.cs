/*
 * Archive listing requests: the abstract base names a device channel and a TimeStart to TimeStop
 * window. The empty device and local subclasses only choose, by their type, which archive is
 * searched.
 */
using System;
using System.Runtime.Serialization;
using GARVOLIX.IntegrationInterface.XmlSchemas.Common;

namespace GARVOLIX.IntegrationInterface.XmlSchemas.RecordFile
{
    [DataContract]
    public abstract class RecordFilesFromArchiveBaseIn : DocumentInBase
    {
        [DataMember]
        public Guid DeviceGuid;

        [DataMember]
        public int ChannelNumber;

        [DataMember]
        public DateTime TimeStart;

        [DataMember]
        public DateTime TimeStop;
    }

    [DataContract]
    public class RecordFilesFromDeviceArchiveIn : RecordFilesFromArchiveBaseIn { }

    [DataContract]
    public class RecordFilesFromLocalArchiveIn : RecordFilesFromArchiveBaseIn { } 
}
