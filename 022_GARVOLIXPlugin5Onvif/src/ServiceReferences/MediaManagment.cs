/*
 * Gives a WCF client for a camera's media service and the XML types it exchanges. The Media
 * contract declares four SOAP operations, and MediaClient hands each one to the channel that
 * ClientBase opens from the caller's binding and address. GetProfiles uses a wrapped
 * request/response message pair, and its public overload turns the reply into a plain array. The
 * other operations send their parameters as bare body elements. Each schema class fixes its
 * element order for XmlSerializer. The encoder configurations read inside a Profile are the same
 * types the two Set operations take, so a read configuration can be edited and passed back.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml.Serialization;

// WCF client for the ONVIF media service (media.wsdl). Only the operations and schema types the
// plug-in calls are declared; names and namespaces follow the ONVIF WSDL/XSD.
namespace GARVOLIX.Plugin5.MediaManagment
{
    /// <summary>
    /// ConfigurationName is the contract name WCF matches in configuration. Namespace is the
    /// namespace of each operation's wrapper elements.
    /// </summary>
    [ServiceContract(Namespace = "http://www.onvif.org/ver10/media/wsdl", ConfigurationName = "GARVOLIX.Plugin5.MediaManagment.Media")]
    public interface Media
    {
        /// <summary>
        /// ReplyAction "*" is the WCF wildcard, so the reply is not checked against a fixed action.
        /// SupportFaults makes fault details go through the XmlSerializer as well.
        /// </summary>
        [OperationContract(Action = "http://www.onvif.org/ver10/media/wsdl/GetProfiles", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        GetProfilesResponse GetProfiles(GetProfilesRequest request);

        /// <summary>
        /// The parameter names StreamSetup and ProfileToken become element names inside the
        /// GetStreamUri wrapper, so renaming either one changes the message. MessageParameter names
        /// the reply element MediaUri.
        /// </summary>
        [OperationContract(Action = "http://www.onvif.org/ver10/media/wsdl/GetStreamUri", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: MessageParameter(Name = "MediaUri")]
        MediaUri GetStreamUri(StreamSetup StreamSetup, string ProfileToken);

        /// <summary>
        /// Returns nothing, so a completed call shows only that no fault came back.
        /// ForcePersistence is sent exactly as given.
        /// </summary>
        [OperationContract(Action = "http://www.onvif.org/ver10/media/wsdl/SetVideoEncoderConfiguration", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void SetVideoEncoderConfiguration(VideoEncoderConfiguration Configuration, bool ForcePersistence);

        /// <summary>
        /// As with the video setter, the parameter names Configuration and ForcePersistence are the
        /// element names on the wire.
        /// </summary>
        [OperationContract(Action = "http://www.onvif.org/ver10/media/wsdl/SetAudioEncoderConfiguration", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void SetAudioEncoderConfiguration(AudioEncoderConfiguration Configuration, bool ForcePersistence);
    }

    public partial class MediaClient : ClientBase<Media>, Media
    {
        /// <summary>
        /// Builds the client from the binding and address the caller passes in, rather than from an
        /// endpoint in configuration.
        /// </summary>
        public MediaClient(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        /// <summary>
        /// Explicit implementation of the message-contract form. It is reachable only through a
        /// Media reference, so the public surface shows the array overload below instead.
        /// </summary>
        GetProfilesResponse Media.GetProfiles(GetProfilesRequest request)
        {
            return Channel.GetProfiles(request);
        }

        /// <summary>
        /// A device without profiles gives an empty array.
        /// </summary>
        public Profile[] GetProfiles()
        {
            // Casting to Media selects the explicit implementation above. If the reply has no
            // Profiles elements the field stays null, and it is replaced here so callers can
            // enumerate without a null check.
            return ((Media)this).GetProfiles(new GetProfilesRequest()).Profiles ?? new Profile[0];
        }

        public MediaUri GetStreamUri(StreamSetup StreamSetup, string ProfileToken)
        {
            // Forwards straight to the channel, so faults and communication errors reach the
            // caller unchanged.
            return Channel.GetStreamUri(StreamSetup, ProfileToken);
        }

        public void SetVideoEncoderConfiguration(VideoEncoderConfiguration Configuration, bool ForcePersistence)
        {
            Channel.SetVideoEncoderConfiguration(Configuration, ForcePersistence);
        }

        public void SetAudioEncoderConfiguration(AudioEncoderConfiguration Configuration, bool ForcePersistence)
        {
            Channel.SetAudioEncoderConfiguration(Configuration, ForcePersistence);
        }
    }

    #region Messages

    /// <summary>
    /// Lets every message contract use the same literal for the media namespace.
    /// </summary>
    internal static class MediaNamespaces
    {
        public const string Media = "http://www.onvif.org/ver10/media/wsdl";
    }

    [MessageContract(WrapperName = "GetProfiles", WrapperNamespace = MediaNamespaces.Media, IsWrapped = true)]
    public partial class GetProfilesRequest
    {
    }

    [MessageContract(WrapperName = "GetProfilesResponse", WrapperNamespace = MediaNamespaces.Media, IsWrapped = true)]
    public partial class GetProfilesResponse
    {
        /// <summary>
        /// XmlElement with no array wrapper makes each profile a repeated Profiles element directly
        /// under the response. For example, three sibling Profiles elements give an array of length
        /// 3.
        /// </summary>
        [MessageBodyMember(Namespace = MediaNamespaces.Media, Order = 0)]
        [XmlElement("Profiles")]
        public Profile[] Profiles;
    }

    #endregion

    #region Schema types (http://www.onvif.org/ver10/schema)

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class Profile
    {
        [XmlElement(Order = 0)]
        public string Name { get; set; }

        /// <summary>
        /// Order values follow the schema sequence. A null configuration means its element was
        /// absent from the profile, and a null is also left out when writing.
        /// </summary>
        [XmlElement(Order = 1)]
        public VideoSourceConfiguration VideoSourceConfiguration { get; set; }

        [XmlElement(Order = 2)]
        public AudioSourceConfiguration AudioSourceConfiguration { get; set; }

        [XmlElement(Order = 3)]
        public VideoEncoderConfiguration VideoEncoderConfiguration { get; set; }

        [XmlElement(Order = 4)]
        public AudioEncoderConfiguration AudioEncoderConfiguration { get; set; }

        /// <summary>
        /// Not used; declared because the serializer reads the elements in schema order, and an
        /// undeclared element here would make it skip the PTZ configuration that follows.
        /// </summary>
        [XmlElement(Order = 5)]
        public ConfigurationEntity VideoAnalyticsConfiguration { get; set; }

        /// <summary>
        /// Null when the profile carried no PTZConfiguration element.
        /// </summary>
        [XmlElement(Order = 6)]
        public PTZConfiguration PTZConfiguration { get; set; }

        [XmlAttribute]
        public string token { get; set; }

        /// <summary>
        /// fixed is a C# keyword, so the @ prefix keeps the XML attribute name fixed.
        /// </summary>
        [XmlAttribute]
        public bool @fixed { get; set; }

        /// <summary>
        /// XmlSerializer pairs this with fixed by the Specified naming convention. When false, the
        /// attribute is not written. On reading, it becomes true only if the attribute was present.
        /// </summary>
        [XmlIgnore]
        public bool fixedSpecified { get; set; }
    }

    /// <summary>
    /// Common part of every configuration: name, use count and token.
    /// </summary>
    [XmlInclude(typeof(VideoSourceConfiguration))]
    [XmlInclude(typeof(AudioSourceConfiguration))]
    [XmlInclude(typeof(VideoEncoderConfiguration))]
    [XmlInclude(typeof(AudioEncoderConfiguration))]
    [XmlInclude(typeof(PTZConfiguration))]
    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class ConfigurationEntity
    {
        /// <summary>
        /// The base members are written first in every derived type, so the order is Name,
        /// UseCount, then the derived elements.
        /// </summary>
        [XmlElement(Order = 0)]
        public string Name { get; set; }

        /// <summary>
        /// A plain int, so it is always written, as 0 when never set.
        /// </summary>
        [XmlElement(Order = 1)]
        public int UseCount { get; set; }

        [XmlAttribute]
        public string token { get; set; }
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class VideoSourceConfiguration : ConfigurationEntity
    {
        /// <summary>
        /// Order starts again at 0 in a derived type because the base elements come first. The
        /// result here is Name, UseCount, SourceToken, Bounds.
        /// </summary>
        [XmlElement(Order = 0)]
        public string SourceToken { get; set; }

        [XmlElement(Order = 1)]
        public IntRectangle Bounds { get; set; }
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class IntRectangle
    {
        /// <summary>
        /// All four values are attributes on the Bounds element, not child elements.
        /// </summary>
        [XmlAttribute]
        public int x { get; set; }

        [XmlAttribute]
        public int y { get; set; }

        [XmlAttribute]
        public int width { get; set; }

        [XmlAttribute]
        public int height { get; set; }
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class AudioSourceConfiguration : ConfigurationEntity
    {
        [XmlElement(Order = 0)]
        public string SourceToken { get; set; }
    }

    /// <summary>
    /// Member names are the XML text. A value not listed here makes deserialization of the whole
    /// reply throw.
    /// </summary>
    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public enum VideoEncoding
    {
        JPEG,
        MPEG4,
        H264,
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class VideoEncoderConfiguration : ConfigurationEntity
    {
        [XmlElement(Order = 0)]
        public VideoEncoding Encoding { get; set; }

        [XmlElement(Order = 1)]
        public VideoResolution Resolution { get; set; }

        [XmlElement(Order = 2)]
        public float Quality { get; set; }

        [XmlElement(Order = 3)]
        public VideoRateControl RateControl { get; set; }

        /// <summary>
        /// A null block is left out of the XML, so only the codec blocks that are set get sent.
        /// </summary>
        [XmlElement(Order = 4)]
        public Mpeg4Configuration MPEG4 { get; set; }

        [XmlElement(Order = 5)]
        public H264Configuration H264 { get; set; }

        /// <summary>
        /// Read with the configuration and sent back unchanged, since the device requires it on set.
        /// </summary>
        [XmlElement(Order = 6)]
        public MulticastConfiguration Multicast { get; set; }

        /// <summary>
        /// DataType duration keeps the xs:duration text as a string, so a value like PT60S passes
        /// through unparsed.
        /// </summary>
        [XmlElement(DataType = "duration", Order = 7)]
        public string SessionTimeout { get; set; }
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class VideoResolution
    {
        [XmlElement(Order = 0)]
        public int Width { get; set; }

        [XmlElement(Order = 1)]
        public int Height { get; set; }
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class VideoRateControl
    {
        [XmlElement(Order = 0)]
        public int FrameRateLimit { get; set; }

        [XmlElement(Order = 1)]
        public int EncodingInterval { get; set; }

        [XmlElement(Order = 2)]
        public int BitrateLimit { get; set; }
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public enum Mpeg4Profile
    {
        SP,
        ASP,
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class Mpeg4Configuration
    {
        [XmlElement(Order = 0)]
        public int GovLength { get; set; }

        [XmlElement(Order = 1)]
        public Mpeg4Profile Mpeg4Profile { get; set; }
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public enum H264Profile
    {
        Baseline,
        Main,
        Extended,
        High,
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class H264Configuration
    {
        [XmlElement(Order = 0)]
        public int GovLength { get; set; }

        [XmlElement(Order = 1)]
        public H264Profile H264Profile { get; set; }
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class MulticastConfiguration
    {
        /// <summary>
        /// This is the schema IPAddress class from this namespace, not System.Net.IPAddress, which
        /// it shadows here.
        /// </summary>
        [XmlElement(Order = 0)]
        public IPAddress Address { get; set; }

        [XmlElement(Order = 1)]
        public int Port { get; set; }

        [XmlElement(Order = 2)]
        public int TTL { get; set; }

        [XmlElement(Order = 3)]
        public bool AutoStart { get; set; }
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public enum IPType
    {
        IPv4,
        IPv6,
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class IPAddress
    {
        /// <summary>
        /// Type tells which of the two address strings applies. Both addresses are kept as token
        /// text.
        /// </summary>
        [XmlElement(Order = 0)]
        public IPType Type { get; set; }

        [XmlElement(DataType = "token", Order = 1)]
        public string IPv4Address { get; set; }

        [XmlElement(DataType = "token", Order = 2)]
        public string IPv6Address { get; set; }
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public enum AudioEncoding
    {
        G711,
        G726,
        AAC,
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class AudioEncoderConfiguration : ConfigurationEntity
    {
        [XmlElement(Order = 0)]
        public AudioEncoding Encoding { get; set; }

        [XmlElement(Order = 1)]
        public int Bitrate { get; set; }

        [XmlElement(Order = 2)]
        public int SampleRate { get; set; }

        [XmlElement(Order = 3)]
        public MulticastConfiguration Multicast { get; set; }

        /// <summary>
        /// Ordered after Multicast, matching the video encoder's tail of Multicast then
        /// SessionTimeout.
        /// </summary>
        [XmlElement(DataType = "duration", Order = 4)]
        public string SessionTimeout { get; set; }
    }

    /// <summary>
    /// PTZ configuration as a media profile carries it; its presence marks the profile as PTZ capable.
    /// </summary>
    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class PTZConfiguration : ConfigurationEntity
    {
        [XmlElement(Order = 0)]
        public string NodeToken { get; set; }
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class MediaUri
    {
        /// <summary>
        /// Kept as raw text. No URI parsing happens during deserialization.
        /// </summary>
        [XmlElement(DataType = "anyURI", Order = 0)]
        public string Uri { get; set; }

        [XmlElement(Order = 1)]
        public bool InvalidAfterConnect { get; set; }

        [XmlElement(Order = 2)]
        public bool InvalidAfterReboot { get; set; }

        [XmlElement(DataType = "duration", Order = 3)]
        public string Timeout { get; set; }
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public enum StreamType
    {
        /// <summary>
        /// XmlEnum maps the C# names, which cannot contain hyphens, to the hyphenated values on the
        /// wire.
        /// </summary>
        [XmlEnum("RTP-Unicast")]
        RTPUnicast,

        [XmlEnum("RTP-Multicast")]
        RTPMulticast,
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public enum TransportProtocol
    {
        UDP,
        TCP,
        RTSP,
        HTTP,
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class Transport
    {
        [XmlElement(Order = 0)]
        public TransportProtocol Protocol { get; set; }

        /// <summary>
        /// Transport nests its own type so one protocol can be carried inside another. A null
        /// Tunnel ends the chain and is left out of the XML.
        /// </summary>
        [XmlElement(Order = 1)]
        public Transport Tunnel { get; set; }
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class StreamSetup
    {
        /// <summary>
        /// Stream is written as RTP-Unicast or RTP-Multicast through the XmlEnum names above.
        /// </summary>
        [XmlElement(Order = 0)]
        public StreamType Stream { get; set; }

        [XmlElement(Order = 1)]
        public Transport Transport { get; set; }
    }

    #endregion
}
