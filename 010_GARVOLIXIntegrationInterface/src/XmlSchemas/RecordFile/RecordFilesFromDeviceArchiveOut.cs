/*
 * Archive listing responses: the abstract base names the device Guid and channel number and
 * carries the recordings found. The device and local variants add nothing, so only their type
 * tells device archive results apart from local archive results.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GARVOLIX.IntegrationInterface.Exceptions;
using GARVOLIX.IntegrationInterface.XmlSchemas.Common;

namespace GARVOLIX.IntegrationInterface.XmlSchemas.RecordFile
{
    [DataContract]
    public abstract class RecordFilesFromArchiveBaseOut : DocumentOutBase
    {
        [DataMember]
        public Guid DeviceGuid;

        [DataMember]
        public int ChannelNumber;

        [DataMember]
        public List<RecordFile> RecordFiles;
    }

    [DataContract]
    public class RecordFilesFromDeviceArchiveOut : RecordFilesFromArchiveBaseOut { }

    [DataContract]
    public class RecordFilesFromLocalArchiveOut : RecordFilesFromArchiveBaseOut { }
}
