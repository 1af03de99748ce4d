/*
 * Maps the ONVIF device-management operations onto a WCF channel. Device declares each operation.
 * DeviceClient implements the message-contract operations explicitly, forwarding them straight to
 * the channel, and adds public overloads that pack their arguments into a request class and pull
 * the wanted member out of the response. The request and response classes fix each SOAP body's
 * wrapper element and child order, and the schema classes fix how XmlSerializer reads and writes
 * each element. The client keeps no state of its own beyond the ClientBase channel, which is built
 * from the binding and address the caller passes in.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml.Serialization;

// WCF client for the ONVIF device service (devicemgmt.wsdl). Only the operations and schema types
// the plug-in calls are declared; names and namespaces follow the ONVIF WSDL/XSD.
namespace GARVOLIX.Plugin5.DeviceManagement
{
    [ServiceContract(Namespace = "http://www.onvif.org/ver10/device/wsdl", ConfigurationName = "GARVOLIX.Plugin5.DeviceManagement.Device")]
    public interface Device
    {
        /// <summary>
        /// The return value is read from the Manufacturer element, and the four out parameters from
        /// the response elements of the same names. ReplyAction * accepts a reply whatever its
        /// action header.
        /// </summary>
        [OperationContract(Action = "http://www.onvif.org/ver10/device/wsdl/GetDeviceInformation", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: MessageParameter(Name = "Manufacturer")]
        string GetDeviceInformation(out string Model, out string FirmwareVersion, out string SerialNumber, out string HardwareId);

        /// <summary>
        /// XmlSerializerFormat makes XmlSerializer, not DataContractSerializer, shape the body, and
        /// SupportFaults has it read SOAP faults as well; every operation here uses both.
        /// </summary>
        [OperationContract(Action = "http://www.onvif.org/ver10/device/wsdl/GetCapabilities", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        GetCapabilitiesResponse GetCapabilities(GetCapabilitiesRequest request);

        [OperationContract(Action = "http://www.onvif.org/ver10/device/wsdl/GetNetworkProtocols", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        GetNetworkProtocolsResponse GetNetworkProtocols(GetNetworkProtocolsRequest request);

        [OperationContract(Action = "http://www.onvif.org/ver10/device/wsdl/GetNetworkInterfaces", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        GetNetworkInterfacesResponse GetNetworkInterfaces(GetNetworkInterfacesRequest request);

        [OperationContract(Action = "http://www.onvif.org/ver10/device/wsdl/GetUsers", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        GetUsersResponse GetUsers(GetUsersRequest request);

        [OperationContract(Action = "http://www.onvif.org/ver10/device/wsdl/CreateUsers", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        CreateUsersResponse CreateUsers(CreateUsersRequest request);

        [OperationContract(Action = "http://www.onvif.org/ver10/device/wsdl/SetUser", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        SetUserResponse SetUser(SetUserRequest request);

        /// <summary>
        /// A parameterless call with no request class; the body's SystemDateAndTime element becomes
        /// the return value.
        /// </summary>
        [OperationContract(Action = "http://www.onvif.org/ver10/device/wsdl/GetSystemDateAndTime", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: MessageParameter(Name = "SystemDateAndTime")]
        SystemDateTime GetSystemDateAndTime();

        /// <summary>
        /// DateTime and TimeZone here are the schema classes declared below, not the System types.
        /// The operation is not one-way, so the call waits for the device's reply or fault.
        /// </summary>
        [OperationContract(Action = "http://www.onvif.org/ver10/device/wsdl/SetSystemDateAndTime", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void SetSystemDateAndTime(SetDateTimeType DateTimeType, bool DaylightSavings, TimeZone TimeZone, DateTime UTCDateTime);

        [OperationContract(Action = "http://www.onvif.org/ver10/device/wsdl/SetNTP", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        SetNTPResponse SetNTP(SetNTPRequest request);
    }

    public partial class DeviceClient : ClientBase<Device>, Device
    {
        /// <summary>
        /// There is no configuration lookup: the binding and address come only from the caller, and
        /// ConfigurationName on the contract plays no part here.
        /// </summary>
        public DeviceClient(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        /// <summary>
        /// The manufacturer comes back as the return value, and the other four fields through the
        /// out parameters.
        /// </summary>
        public string GetDeviceInformation(out string Model, out string FirmwareVersion, out string SerialNumber, out string HardwareId)
        {
            return Channel.GetDeviceInformation(out Model, out FirmwareVersion, out SerialNumber, out HardwareId);
        }

        /// <summary>
        /// The explicit implementations keep the message-contract signatures off the public
        /// surface; each one only forwards to the channel.
        /// </summary>
        GetCapabilitiesResponse Device.GetCapabilities(GetCapabilitiesRequest request)
        {
            return Channel.GetCapabilities(request);
        }

        /// <summary>
        /// Example: new[] { CapabilityCategory.Media } sends one Category element holding Media.
        /// The response's Capabilities object is returned as is, and any service the device leaves
        /// out stays null; a device without PTZ, for instance, gives a null PTZ property.
        /// </summary>
        public Capabilities GetCapabilities(CapabilityCategory[] Category)
        {
            // Casting this to Device reaches the explicit implementation above rather than this
            // overload.
            return ((Device)this).GetCapabilities(new GetCapabilitiesRequest { Category = Category }).Capabilities;
        }

        GetNetworkProtocolsResponse Device.GetNetworkProtocols(GetNetworkProtocolsRequest request)
        {
            return Channel.GetNetworkProtocols(request);
        }

        /// <summary>
        /// A device that lists no protocol gives an empty array.
        /// </summary>
        public NetworkProtocol[] GetNetworkProtocols()
        {
            // The response member is null when no NetworkProtocols element came back.
            return ((Device)this).GetNetworkProtocols(new GetNetworkProtocolsRequest()).NetworkProtocols ?? new NetworkProtocol[0];
        }

        GetNetworkInterfacesResponse Device.GetNetworkInterfaces(GetNetworkInterfacesRequest request)
        {
            return Channel.GetNetworkInterfaces(request);
        }

        /// <summary>
        /// A device that lists no interface gives an empty array.
        /// </summary>
        public NetworkInterface[] GetNetworkInterfaces()
        {
            return ((Device)this).GetNetworkInterfaces(new GetNetworkInterfacesRequest()).NetworkInterfaces ?? new NetworkInterface[0];
        }

        GetUsersResponse Device.GetUsers(GetUsersRequest request)
        {
            return Channel.GetUsers(request);
        }

        /// <summary>
        /// A device without users gives an empty array.
        /// </summary>
        public User[] GetUsers()
        {
            // The response member is named User but holds every User element returned.
            return ((Device)this).GetUsers(new GetUsersRequest()).User ?? new User[0];
        }

        CreateUsersResponse Device.CreateUsers(CreateUsersRequest request)
        {
            return Channel.CreateUsers(request);
        }

        /// <summary>
        /// The empty response is discarded. A SOAP fault from the device surfaces as an exception
        /// from the channel.
        /// </summary>
        public void CreateUsers(User[] User)
        {
            ((Device)this).CreateUsers(new CreateUsersRequest { User = User });
        }

        SetUserResponse Device.SetUser(SetUserRequest request)
        {
            return Channel.SetUser(request);
        }

        /// <summary>
        /// Takes an array despite the operation's singular name; each entry becomes one User
        /// element.
        /// </summary>
        public void SetUser(User[] User)
        {
            ((Device)this).SetUser(new SetUserRequest { User = User });
        }

        public SystemDateTime GetSystemDateAndTime()
        {
            return Channel.GetSystemDateAndTime();
        }

        public void SetSystemDateAndTime(SetDateTimeType DateTimeType, bool DaylightSavings, TimeZone TimeZone, DateTime UTCDateTime)
        {
            Channel.SetSystemDateAndTime(DateTimeType, DaylightSavings, TimeZone, UTCDateTime);
        }

        SetNTPResponse Device.SetNTP(SetNTPRequest request)
        {
            return Channel.SetNTP(request);
        }

        /// <summary>
        /// FromDHCP and the NTPManual list are sent in that order, and the empty reply is
        /// discarded.
        /// </summary>
        public void SetNTP(bool FromDHCP, NetworkHost[] NTPManual)
        {
            ((Device)this).SetNTP(new SetNTPRequest { FromDHCP = FromDHCP, NTPManual = NTPManual });
        }
    }

    #region Messages

    /// <summary>
    /// Shared so that every message wrapper and body member uses the same namespace as the service
    /// contract.
    /// </summary>
    internal static class DeviceNamespaces
    {
        public const string Device = "http://www.onvif.org/ver10/device/wsdl";
    }

    [MessageContract(WrapperName = "GetCapabilities", WrapperNamespace = DeviceNamespaces.Device, IsWrapped = true)]
    public partial class GetCapabilitiesRequest
    {
        /// <summary>
        /// Each array entry becomes its own Category element directly inside the wrapper, with no
        /// enclosing array element: two categories give two sibling Category elements.
        /// </summary>
        [MessageBodyMember(Namespace = DeviceNamespaces.Device, Order = 0)]
        [XmlElement("Category")]
        public CapabilityCategory[] Category;
    }

    [MessageContract(WrapperName = "GetCapabilitiesResponse", WrapperNamespace = DeviceNamespaces.Device, IsWrapped = true)]
    public partial class GetCapabilitiesResponse
    {
        /// <summary>
        /// With no XmlElement attribute the element keeps the member's name, Capabilities, in the
        /// device namespace.
        /// </summary>
        [MessageBodyMember(Namespace = DeviceNamespaces.Device, Order = 0)]
        public Capabilities Capabilities;
    }

    [MessageContract(WrapperName = "GetNetworkProtocols", WrapperNamespace = DeviceNamespaces.Device, IsWrapped = true)]
    public partial class GetNetworkProtocolsRequest
    {
    }

    [MessageContract(WrapperName = "GetNetworkProtocolsResponse", WrapperNamespace = DeviceNamespaces.Device, IsWrapped = true)]
    public partial class GetNetworkProtocolsResponse
    {
        /// <summary>
        /// Repeated NetworkProtocols elements fill the array; when there are none, the member stays
        /// null.
        /// </summary>
        [MessageBodyMember(Namespace = DeviceNamespaces.Device, Order = 0)]
        [XmlElement("NetworkProtocols")]
        public NetworkProtocol[] NetworkProtocols;
    }

    [MessageContract(WrapperName = "GetNetworkInterfaces", WrapperNamespace = DeviceNamespaces.Device, IsWrapped = true)]
    public partial class GetNetworkInterfacesRequest
    {
    }

    [MessageContract(WrapperName = "GetNetworkInterfacesResponse", WrapperNamespace = DeviceNamespaces.Device, IsWrapped = true)]
    public partial class GetNetworkInterfacesResponse
    {
        /// <summary>
        /// One array entry per NetworkInterfaces element, and null when there are none.
        /// </summary>
        [MessageBodyMember(Namespace = DeviceNamespaces.Device, Order = 0)]
        [XmlElement("NetworkInterfaces")]
        public NetworkInterface[] NetworkInterfaces;
    }

    [MessageContract(WrapperName = "GetUsers", WrapperNamespace = DeviceNamespaces.Device, IsWrapped = true)]
    public partial class GetUsersRequest
    {
    }

    [MessageContract(WrapperName = "GetUsersResponse", WrapperNamespace = DeviceNamespaces.Device, IsWrapped = true)]
    public partial class GetUsersResponse
    {
        [MessageBodyMember(Namespace = DeviceNamespaces.Device, Order = 0)]
        [XmlElement("User")]
        public User[] User;
    }

    [MessageContract(WrapperName = "CreateUsers", WrapperNamespace = DeviceNamespaces.Device, IsWrapped = true)]
    public partial class CreateUsersRequest
    {
        /// <summary>
        /// The users to create, sent as repeated User elements in the order given; SetUserRequest
        /// below uses the same layout.
        /// </summary>
        [MessageBodyMember(Namespace = DeviceNamespaces.Device, Order = 0)]
        [XmlElement("User")]
        public User[] User;
    }

    [MessageContract(WrapperName = "CreateUsersResponse", WrapperNamespace = DeviceNamespaces.Device, IsWrapped = true)]
    public partial class CreateUsersResponse
    {
    }

    [MessageContract(WrapperName = "SetUser", WrapperNamespace = DeviceNamespaces.Device, IsWrapped = true)]
    public partial class SetUserRequest
    {
        [MessageBodyMember(Namespace = DeviceNamespaces.Device, Order = 0)]
        [XmlElement("User")]
        public User[] User;
    }

    [MessageContract(WrapperName = "SetUserResponse", WrapperNamespace = DeviceNamespaces.Device, IsWrapped = true)]
    public partial class SetUserResponse
    {
    }

    [MessageContract(WrapperName = "SetNTP", WrapperNamespace = DeviceNamespaces.Device, IsWrapped = true)]
    public partial class SetNTPRequest
    {
        /// <summary>
        /// Order 0 and 1 put FromDHCP before NTPManual, the sequence the body must follow.
        /// </summary>
        [MessageBodyMember(Namespace = DeviceNamespaces.Device, Order = 0)]
        public bool FromDHCP;

        [MessageBodyMember(Namespace = DeviceNamespaces.Device, Order = 1)]
        [XmlElement("NTPManual")]
        public NetworkHost[] NTPManual;
    }

    [MessageContract(WrapperName = "SetNTPResponse", WrapperNamespace = DeviceNamespaces.Device, IsWrapped = true)]
    public partial class SetNTPResponse
    {
    }

    #endregion

    #region Schema types (http://www.onvif.org/ver10/schema)

    /// <summary>
    /// XmlSerializer reads and writes enum values by member name, so the names must match the
    /// schema text exactly. The first member is also the default value.
    /// </summary>
    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public enum CapabilityCategory
    {
        All,
        Analytics,
        Device,
        Events,
        Imaging,
        Media,
        PTZ,
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class Capabilities
    {
        /// <summary>
        /// Once one member has an Order, XmlSerializer requires one on every element member; these
        /// values set the sequence that is written and expected.
        /// </summary>
        [XmlElement(Order = 0)]
        public AnalyticsCapabilities Analytics { get; set; }

        [XmlElement(Order = 1)]
        public DeviceCapabilities Device { get; set; }

        [XmlElement(Order = 2)]
        public EventCapabilities Events { get; set; }

        [XmlElement(Order = 3)]
        public ImagingCapabilities Imaging { get; set; }

        [XmlElement(Order = 4)]
        public MediaCapabilities Media { get; set; }

        [XmlElement(Order = 5)]
        public PTZCapabilities PTZ { get; set; }
    }

    /// <summary>
    /// Every service capability carries the address of its service; the plug-in reads only that.
    /// </summary>
    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class ServiceCapabilities
    {
        /// <summary>
        /// Holds the service's endpoint address as text; a device that omits the element leaves it
        /// null.
        /// </summary>
        [XmlElement(DataType = "anyURI", Order = 0)]
        public string XAddr { get; set; }
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class AnalyticsCapabilities : ServiceCapabilities
    {
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class DeviceCapabilities : ServiceCapabilities
    {
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class EventCapabilities : ServiceCapabilities
    {
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class ImagingCapabilities : ServiceCapabilities
    {
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class MediaCapabilities : ServiceCapabilities
    {
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class PTZCapabilities : ServiceCapabilities
    {
    }

    /// <summary>
    /// The member names are the protocol names exactly as they appear in the XML.
    /// </summary>
    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public enum NetworkProtocolType
    {
        HTTP,
        HTTPS,
        RTSP,
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class NetworkProtocol
    {
        [XmlElement(Order = 0)]
        public NetworkProtocolType Name { get; set; }

        [XmlElement(Order = 1)]
        public bool Enabled { get; set; }

        /// <summary>
        /// Each Port element adds one entry, so a protocol on two ports gives a two-element array.
        /// </summary>
        [XmlElement("Port", Order = 2)]
        public int[] Port { get; set; }
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class NetworkInterface
    {
        [XmlElement(Order = 0)]
        public bool Enabled { get; set; }

        [XmlElement(Order = 1)]
        public NetworkInterfaceInfo Info { get; set; }

        /// <summary>
        /// Read from the token attribute, not from an element; the lowercase name matches that
        /// attribute.
        /// </summary>
        [XmlAttribute]
        public string token { get; set; }
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class NetworkInterfaceInfo
    {
        [XmlElement(Order = 0)]
        public string Name { get; set; }

        /// <summary>
        /// The hardware address string exactly as the device sends it; nothing here parses it.
        /// </summary>
        [XmlElement(Order = 1)]
        public string HwAddress { get; set; }
    }

    /// <summary>
    /// Administrator is the first member and therefore the default: a User whose UserLevel is never
    /// set is sent as Administrator.
    /// </summary>
    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public enum UserLevel
    {
        Administrator,
        Operator,
        User,
        Anonymous,
        Extended,
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class User
    {
        [XmlElement(Order = 0)]
        public string Username { get; set; }

        /// <summary>
        /// Sent as plain element text with CreateUsers and SetUser; when a response omits it, it
        /// stays null.
        /// </summary>
        [XmlElement(Order = 1)]
        public string Password { get; set; }

        [XmlElement(Order = 2)]
        public UserLevel UserLevel { get; set; }
    }

    /// <summary>
    /// Manual is the default, so a SystemDateTime whose DateTimeType is never set reads as Manual.
    /// </summary>
    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public enum SetDateTimeType
    {
        Manual,
        NTP,
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class SystemDateTime
    {
        [XmlElement(Order = 0)]
        public SetDateTimeType DateTimeType { get; set; }

        [XmlElement(Order = 1)]
        public bool DaylightSavings { get; set; }

        /// <summary>
        /// The schema TimeZone class of this namespace, which holds only the TZ string.
        /// </summary>
        [XmlElement(Order = 2)]
        public TimeZone TimeZone { get; set; }

        /// <summary>
        /// The schema DateTime class, split into Time and Date parts, not System.DateTime.
        /// </summary>
        [XmlElement(Order = 3)]
        public DateTime UTCDateTime { get; set; }

        [XmlElement(Order = 4)]
        public DateTime LocalDateTime { get; set; }
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class TimeZone
    {
        [XmlElement(Order = 0)]
        public string TZ { get; set; }
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class DateTime
    {
        [XmlElement(Order = 0)]
        public Time Time { get; set; }

        [XmlElement(Order = 1)]
        public Date Date { get; set; }
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class Time
    {
        /// <summary>
        /// Example: 14:05:09 is Hour 14, Minute 5 and Second 9, each sent as a separate int
        /// element.
        /// </summary>
        [XmlElement(Order = 0)]
        public int Hour { get; set; }

        [XmlElement(Order = 1)]
        public int Minute { get; set; }

        [XmlElement(Order = 2)]
        public int Second { get; set; }
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class Date
    {
        [XmlElement(Order = 0)]
        public int Year { get; set; }

        [XmlElement(Order = 1)]
        public int Month { get; set; }

        [XmlElement(Order = 2)]
        public int Day { get; set; }
    }

    /// <summary>
    /// IPv4 is the default, so a NetworkHost whose Type is never set is sent as IPv4.
    /// </summary>
    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public enum NetworkHostType
    {
        IPv4,
        IPv6,
        DNS,
    }

    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public partial class NetworkHost
    {
        /// <summary>
        /// Type says which of the three address fields holds the host. XmlSerializer omits null
        /// strings, so a DNS entry with only DNSname set sends just Type and DNSname.
        /// </summary>
        [XmlElement(Order = 0)]
        public NetworkHostType Type { get; set; }

        [XmlElement(DataType = "token", Order = 1)]
        public string IPv4Address { get; set; }

        [XmlElement(DataType = "token", Order = 2)]
        public string IPv6Address { get; set; }

        [XmlElement(DataType = "token", Order = 3)]
        public string DNSname { get; set; }
    }

    #endregion
}
