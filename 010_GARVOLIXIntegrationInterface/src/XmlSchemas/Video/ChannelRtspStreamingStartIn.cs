/*
 * Request to start RTSP streaming that picks a channel by its own Guid, not by device and number,
 * plus one stream number.
 */
using System;
using System.Runtime.Serialization;
using GARVOLIX.IntegrationInterface.XmlSchemas.Common;

namespace GARVOLIX.IntegrationInterface.XmlSchemas.Video
{
    [DataContract]
    public class ChannelRtspStreamingStartIn : DocumentInBase
    {
        [DataMember]
        public Guid ChannelGuid;

        [DataMember]
        public int StreamNumber;
    }
}
