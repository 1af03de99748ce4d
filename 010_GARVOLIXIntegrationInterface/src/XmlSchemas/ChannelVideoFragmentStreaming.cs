/*
 * WCF message contracts for pulling a video fragment out of an archive as a stream. Requests name
 * a device channel and a TimeStart to TimeStop range; responses return the bytes as one streamed
 * body, so every other value, including session, request and error details, travels in SOAP
 * headers marked MustUnderstand. Device and local archive variants share the same shape and differ
 * only by type.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.Xml.Serialization;

namespace GARVOLIX.IntegrationInterface.XmlSchemas
{
    [MessageContract]
    public abstract class ChannelVideoFragmentStreamingFromArchiveBaseOut
    {
        [MessageHeader(MustUnderstand = true)]
        public Guid Session;

        [MessageHeader(MustUnderstand = true)]
        public Guid Request;

        [MessageHeader(MustUnderstand = true)]
        public Int32 ErrorCode;

        [MessageHeader(MustUnderstand = true)]
        public String ErrorInformation;

        /// <summary>
        /// Sole body member: WCF streaming needs the Stream to stand alone in the body, and
        /// XmlIgnore keeps XmlSerializer from trying to serialize it.
        /// </summary>
        [MessageBodyMember]
        [XmlIgnore]
        public System.IO.Stream FileContent;
    }

    [MessageContract]
    public abstract class ChannelVideoFragmentStreamingFromArchiveBaseIn
    {
        [MessageHeader(MustUnderstand = true)]
        public Guid Session;

        [MessageHeader(MustUnderstand = true)]
        public Guid Request;

        [MessageHeader(MustUnderstand = true)]
        public Guid DeviceGuid;

        [MessageHeader(MustUnderstand = true)] 
        public Int32 ChannelNumber;

        [MessageHeader(MustUnderstand = true)]
        public DateTime TimeStart;

        [MessageHeader(MustUnderstand = true)]
        public DateTime TimeStop;
    }

    [MessageContract]
    public class ChannelVideoFragmentStreamingFromDeviceArchiveIn : ChannelVideoFragmentStreamingFromArchiveBaseIn
    { }
   
    [MessageContract]
    public class ChannelVideoFragmentStreamingFromLocalArchiveIn : ChannelVideoFragmentStreamingFromArchiveBaseIn
    { }

    [MessageContract]
    public class ChannelVideoFragmentStreamingFromDeviceArchiveOut : ChannelVideoFragmentStreamingFromArchiveBaseOut
    { }

    [MessageContract]
    public class ChannelVideoFragmentStreamingFromLocalArchiveOut : ChannelVideoFragmentStreamingFromArchiveBaseOut
    { }
}
