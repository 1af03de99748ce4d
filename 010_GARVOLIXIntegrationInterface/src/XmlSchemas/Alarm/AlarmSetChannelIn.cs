/*
 * Request naming one device channel by its device Guid and channel number.
 */
using System;
using System.Runtime.Serialization;
using GARVOLIX.IntegrationInterface.XmlSchemas.Common;

namespace GARVOLIX.IntegrationInterface.XmlSchemas.Alarm
{
    public class AlarmSetChannelIn : DocumentInBase
    {
        [DataMember]
        public Guid DeviceGuid;

        [DataMember]
        public int ChannelNumber;
    }
}
