/*
 * Gives a WCF client for a camera's PTZ service and the XML types it exchanges. PTZClient hands
 * each operation to the ClientBase channel. The three list operations use wrapped request/response
 * message contracts, and their public overloads return the unwrapped array, while the other
 * operations send bare parameters. These schema types live in their own C# namespace.
 * PTZConfiguration here is therefore a separate class from the one read inside a media profile,
 * although both declare the same XML type name and namespace. The preset and tour tokens returned
 * by the list calls have the string form that GotoPreset and OperatePresetTour take.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml.Serialization;

// WCF client for the ONVIF PTZ service (ptz.wsdl, ver20). Only the operations and schema types the
// plug-in calls are declared; names and namespaces follow the ONVIF WSDL/XSD.
namespace GARVOLIX.Plugin5.PtzManagment
{
    /// <summary>
    /// The ver20 namespace is used for the wrapper and parameter elements, while the schema types
    /// below stay in the ver10 schema namespace.
    /// </summary>
    [ServiceContract(Namespace = "http://www.onvif.org/ver20/ptz/wsdl", ConfigurationName = "GARVOLIX.Plugin5.PtzManagment.PTZ")]
    public interface PTZ
    {
        /// <summary>
        /// ReplyAction "*" skips matching the reply action. SupportFaults reads fault details with
        /// the XmlSerializer.
        /// </summary>
        [OperationContract(Action = "http://www.onvif.org/ver20/ptz/wsdl/GetConfigurations", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        GetConfigurationsResponse GetConfigurations(GetConfigurationsRequest request);

        /// <summary>
        /// MessageParameter names the reply element PTZConfigurationOptions, so the return value is
        /// read from that element.
        /// </summary>
        [OperationContract(Action = "http://www.onvif.org/ver20/ptz/wsdl/GetConfigurationOptions", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: MessageParameter(Name = "PTZConfigurationOptions")]
        PTZConfigurationOptions GetConfigurationOptions(string ConfigurationToken);

        [OperationContract(Action = "http://www.onvif.org/ver20/ptz/wsdl/GetPresets", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        GetPresetsResponse GetPresets(GetPresetsRequest request);

        /// <summary>
        /// The parameter names ProfileToken, PresetToken and Speed are the element names inside the
        /// GotoPreset wrapper, so renaming them changes the message.
        /// </summary>
        [OperationContract(Action = "http://www.onvif.org/ver20/ptz/wsdl/GotoPreset", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void GotoPreset(string ProfileToken, string PresetToken, PTZSpeed Speed);

        [OperationContract(Action = "http://www.onvif.org/ver20/ptz/wsdl/GetPresetTours", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        GetPresetToursResponse GetPresetTours(GetPresetToursRequest request);

        /// <summary>
        /// Operation goes out as the enum member's name text, for example Start.
        /// </summary>
        [OperationContract(Action = "http://www.onvif.org/ver20/ptz/wsdl/OperatePresetTour", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void OperatePresetTour(string ProfileToken, string PresetTourToken, PTZPresetTourOperation Operation);

        /// <summary>
        /// The duration DataType on the Timeout parameter writes it as xs:duration text. The string
        /// is passed through as given, so it has to be in that form already, such as PT5S.
        /// </summary>
        [OperationContract(Action = "http://www.onvif.org/ver20/ptz/wsdl/ContinuousMove", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void ContinuousMove(string ProfileToken, PTZSpeed Velocity, [XmlElement(DataType = "duration")] string Timeout);

        /// <summary>
        /// Both booleans are always sent, since a bool parameter has no absent state.
        /// </summary>
        [OperationContract(Action = "http://www.onvif.org/ver20/ptz/wsdl/Stop", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void Stop(string ProfileToken, bool PanTilt, bool Zoom);
    }

    public partial class PTZClient : ClientBase<PTZ>, PTZ
    {
        /// <summary>
        /// Builds the client from the binding and address the caller passes in, rather than from an
        /// endpoint in configuration.
        /// </summary>
        public PTZClient(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        /// <summary>
        /// Explicit implementation of the message-contract form, reachable only through a PTZ
        /// reference. This leaves the array overload as the public method.
        /// </summary>
        GetConfigurationsResponse PTZ.GetConfigurations(GetConfigurationsRequest request)
        {
            return Channel.GetConfigurations(request);
        }

        /// <summary>
        /// A device without PTZ configurations gives an empty array.
        /// </summary>
        public PTZConfiguration[] GetConfigurations()
        {
            // Casting to PTZ picks the explicit implementation. If the reply holds no
            // PTZConfiguration elements the field stays null, and it is swapped for an empty
            // array.
            return ((PTZ)this).GetConfigurations(new GetConfigurationsRequest()).PTZConfiguration ?? new PTZConfiguration[0];
        }

        public PTZConfigurationOptions GetConfigurationOptions(string ConfigurationToken)
        {
            return Channel.GetConfigurationOptions(ConfigurationToken);
        }

        GetPresetsResponse PTZ.GetPresets(GetPresetsRequest request)
        {
            return Channel.GetPresets(request);
        }

        /// <summary>
        /// A profile without presets gives an empty array.
        /// </summary>
        public PTZPreset[] GetPresets(string ProfileToken)
        {
            // The token travels as the ProfileToken body member of GetPresetsRequest. A reply with
            // no Preset elements leaves a null, which becomes an empty array here.
            return ((PTZ)this).GetPresets(new GetPresetsRequest { ProfileToken = ProfileToken }).Preset ?? new PTZPreset[0];
        }

        public void GotoPreset(string ProfileToken, string PresetToken, PTZSpeed Speed)
        {
            Channel.GotoPreset(ProfileToken, PresetToken, Speed);
        }

        GetPresetToursResponse PTZ.GetPresetTours(GetPresetToursRequest request)
        {
            return Channel.GetPresetTours(request);
        }

        /// <summary>
        /// A profile without preset tours gives an empty array.
        /// </summary>
        public PresetTour[] GetPresetTours(string ProfileToken)
        {
            // Follows the same pattern as GetPresets: the token goes into a wrapped request, and a
            // null PresetTour array becomes empty.
            return ((PTZ)this).GetPresetTours(new GetPresetToursRequest { ProfileToken = ProfileToken }).PresetTour ?? new PresetTour[0];
        }

        public void OperatePresetTour(string ProfileToken, string PresetTourToken, PTZPresetTourOperation Operation)
        {
            Channel.OperatePresetTour(ProfileToken, PresetTourToken, Operation);
        }

        public void ContinuousMove(string ProfileToken, PTZSpeed Velocity, string Timeout)
        {
            Channel.ContinuousMove(ProfileToken, Velocity, Timeout);
        }

        public void Stop(string ProfileToken, bool PanTilt, bool Zoom)
        {
            Channel.Stop(ProfileToken, PanTilt, Zoom);
        }
    }

    #region Messages

    /// <summary>
    /// Lets every message contract use the same literal for the PTZ namespace.
    /// </summary>
    internal static class PtzNamespaces
    {
        public const string Ptz = "http://www.onvif.org/ver20/ptz/wsdl";
    }

    [MessageContract(WrapperName = "GetConfigurations", WrapperNamespace = PtzNamespaces.Ptz, IsWrapped = true)]
    public partial class GetConfigurationsRequest
    {
    }

    [MessageContract(WrapperName = "GetConfigurationsResponse", WrapperNamespace = PtzNamespaces.Ptz, IsWrapped = true)]
    public partial class GetConfigurationsResponse
    {
        /// <summary>
        /// Unwrapped array, so each configuration is a repeated PTZConfiguration element directly
        /// under the response wrapper.
        /// </summary>
        [MessageBodyMember(Namespace = PtzNamespaces.Ptz, Order = 0)]
        [XmlElement("PTZConfiguration")]
        public PTZConfiguration[] PTZConfiguration;
    }

    [MessageContract(WrapperName = "GetPresets", WrapperNamespace = PtzNamespaces.Ptz, IsWrapped = true)]
    public partial class GetPresetsRequest
    {
        /// <summary>
        /// A body member, so ProfileToken is a child element of the GetPresets wrapper in the PTZ
        /// namespace.
        /// </summary>
        [MessageBodyMember(Namespace = PtzNamespaces.Ptz, Order = 0)]
        public string ProfileToken;
    }

    [MessageContract(WrapperName = "GetPresetsResponse", WrapperNamespace = PtzNamespaces.Ptz, IsWrapped = true)]
    public partial class GetPresetsResponse
    {
        [MessageBodyMember(Namespace = PtzNamespaces.Ptz, Order = 0)]
        [XmlElement("Preset")]
        public PTZPreset[] Preset;
    }

    [MessageContract(WrapperName = "GetPresetTours", WrapperNamespace = PtzNamespaces.Ptz, IsWrapped = true)]
    public partial class GetPresetToursRequest
    {
        [MessageBodyMember(Namespace = PtzNamespaces.Ptz, Order = 0)]
        public string ProfileToken;
    }

    [MessageContract(WrapperName = "GetPresetToursResponse", WrapperNamespace = PtzNamespaces.Ptz, IsWrapped = true)]
    public partial class GetPresetToursResponse
    {
        [MessageBodyMember(Namespace = PtzNamespaces.Ptz, Order = 0)]
        [XmlElement("PresetTour")]
        public PresetTour[] PresetTour;
    }

    #endregion

    #region Schema types (http://www.onvif.org/ver10/schema)

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class PTZConfiguration
    {
        /// <summary>
        /// Declares Name, UseCount and NodeToken directly instead of deriving from a base, keeping
        /// the same element order as the media-side type.
        /// </summary>
        [XmlElement(Order = 0)]
        public string Name { get; set; }

        [XmlElement(Order = 1)]
        public int UseCount { get; set; }

        [XmlElement(Order = 2)]
        public string NodeToken { get; set; }

        [XmlAttribute]
        public string token { get; set; }
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class PTZConfigurationOptions
    {
        /// <summary>
        /// Null when the options reply omits the element.
        /// </summary>
        [XmlElement(Order = 0)]
        public PTZSpaces Spaces { get; set; }

        [XmlElement(Order = 1)]
        public DurationRange PTZTimeout { get; set; }
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class PTZSpaces
    {
        /// <summary>
        /// Each list is unwrapped, so repeated elements become array entries. A list missing from
        /// the reply stays null rather than becoming empty.
        /// </summary>
        [XmlElement("AbsolutePanTiltPositionSpace", Order = 0)]
        public Space2DDescription[] AbsolutePanTiltPositionSpace { get; set; }

        [XmlElement("AbsoluteZoomPositionSpace", Order = 1)]
        public Space1DDescription[] AbsoluteZoomPositionSpace { get; set; }

        [XmlElement("RelativePanTiltTranslationSpace", Order = 2)]
        public Space2DDescription[] RelativePanTiltTranslationSpace { get; set; }

        [XmlElement("RelativeZoomTranslationSpace", Order = 3)]
        public Space1DDescription[] RelativeZoomTranslationSpace { get; set; }

        [XmlElement("ContinuousPanTiltVelocitySpace", Order = 4)]
        public Space2DDescription[] ContinuousPanTiltVelocitySpace { get; set; }

        [XmlElement("ContinuousZoomVelocitySpace", Order = 5)]
        public Space1DDescription[] ContinuousZoomVelocitySpace { get; set; }
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class Space2DDescription
    {
        /// <summary>
        /// The URI identifies the space and is kept as raw text. Its ranges follow it in XRange
        /// then YRange order.
        /// </summary>
        [XmlElement(DataType = "anyURI", Order = 0)]
        public string URI { get; set; }

        [XmlElement(Order = 1)]
        public FloatRange XRange { get; set; }

        [XmlElement(Order = 2)]
        public FloatRange YRange { get; set; }
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class Space1DDescription
    {
        [XmlElement(DataType = "anyURI", Order = 0)]
        public string URI { get; set; }

        [XmlElement(Order = 1)]
        public FloatRange XRange { get; set; }
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class FloatRange
    {
        /// <summary>
        /// Bounds arrive as floats exactly as the device sends them. No check is made here that Min
        /// does not exceed Max.
        /// </summary>
        [XmlElement(Order = 0)]
        public float Min { get; set; }

        [XmlElement(Order = 1)]
        public float Max { get; set; }
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class DurationRange
    {
        /// <summary>
        /// Both bounds stay as xs:duration strings and are not converted to TimeSpan.
        /// </summary>
        [XmlElement(DataType = "duration", Order = 0)]
        public string Min { get; set; }

        [XmlElement(DataType = "duration", Order = 1)]
        public string Max { get; set; }
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class PTZPreset
    {
        [XmlElement(Order = 0)]
        public string Name { get; set; }

        [XmlAttribute]
        public string token { get; set; }
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class PresetTour
    {
        [XmlElement(Order = 0)]
        public string Name { get; set; }

        [XmlAttribute]
        public string token { get; set; }
    }

    /// <summary>
    /// Member names are the XML text. A reply value not listed here would make deserialization
    /// throw.
    /// </summary>
    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public enum PTZPresetTourOperation
    {
        Start,
        Stop,
        Pause,
        Extended,
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class PTZSpeed
    {
        /// <summary>
        /// A null PanTilt or Zoom is left out of the XML, so a speed can carry only pan/tilt or
        /// only zoom.
        /// </summary>
        [XmlElement(Order = 0)]
        public Vector2D PanTilt { get; set; }

        [XmlElement(Order = 1)]
        public Vector1D Zoom { get; set; }
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class Vector2D
    {
        /// <summary>
        /// Written as attributes of the enclosing element, for example x="0.5" y="0" on PanTilt.
        /// </summary>
        [XmlAttribute]
        public float x { get; set; }

        [XmlAttribute]
        public float y { get; set; }

        /// <summary>
        /// When space is null the attribute is left out and only the coordinates are sent.
        /// </summary>
        [XmlAttribute(DataType = "anyURI")]
        public string space { get; set; }
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class Vector1D
    {
        [XmlAttribute]
        public float x { get; set; }

        /// <summary>
        /// Like the 2D form, a null space is simply not written.
        /// </summary>
        [XmlAttribute(DataType = "anyURI")]
        public string space { get; set; }
    }

    #endregion
}
