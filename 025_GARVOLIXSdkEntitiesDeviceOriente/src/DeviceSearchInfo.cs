/*
 * Describes a device as an immutable set of values, either entered by hand or found by a vendor
 * search. The public constructor covers a device entered by hand: address, port and login
 * credentials, with factory, type, serial number, channel counts and MAC address left null or
 * zero. The internal constructor covers a search result: it records the vendor factory that found
 * the device and its hardware details, but leaves user name and password null. Callers should
 * check which set is filled before relying on a property.
 */
namespace GARVOLIX.SdkEntities.DeviceOriented
{
    /// <summary>
    /// Represents a device search information.
    /// </summary>
    public class DeviceSearchInfo
    {
        /// <summary>
        /// Null for entries built by the public constructor.
        /// </summary>
        private readonly VendorFactory _factory;
        private readonly string _ipAddress;
        private readonly int _port;
        private readonly string _deviceType;
        private readonly string _serialNo;
        /// <summary>
        /// Channel and alarm counts reported by the device; zero when the entry was built by the
        /// public constructor.
        /// </summary>
        private readonly ushort _videoInputCh;
        private readonly ushort _remoteVideoInputCh;
        private readonly ushort _videoOutputCh;
        private readonly ushort _alarmInputCh;
        private readonly ushort _alarmOutputCh;
        private readonly string _macAddress;
        private readonly string _userName;
        /// <summary>
        /// Readable only inside the assembly, through the internal Password property.
        /// </summary>
        private readonly string _password;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceSearchInfo"/> class.
        /// </summary>
        /// <param name="ipAddress">The IP address.</param>
        /// <param name="port">The port.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="password">The password.</param>
        public DeviceSearchInfo(string ipAddress, int port, string userName = "admin", string password = "admin")
        {
            // User name and password take the default values in the signature when the caller
            // omits them.
            _ipAddress = ipAddress;
            _port = port;
            _userName = userName;
            _password = password;
        }

        /// <summary>
        /// Used for search results; user name and password stay null here.
        /// </summary>
        internal DeviceSearchInfo(VendorFactory factory, string ipAddress, int port, string deviceType,
            string serialNo, ushort videoInputCh,
            ushort remoteVideoInputCh, ushort videoOutputCh, ushort alarmInputCh, ushort alarmOutputCh, string macAddress)
        {
            _factory = factory;
            _ipAddress = ipAddress;
            _port = port;
            _deviceType = deviceType;
            _serialNo = serialNo;
            _videoInputCh = videoInputCh;
            _remoteVideoInputCh = remoteVideoInputCh;
            _videoOutputCh = videoOutputCh;
            _alarmInputCh = alarmInputCh;
            _alarmOutputCh = alarmOutputCh;
            _macAddress = macAddress;
        }

        /// <summary>
        /// Gets the IP address.
        /// </summary>
        /// <value>The IP address.</value>
        public string IpAddress
        {
            get { return _ipAddress; }
        }

        /// <summary>
        /// Gets the port.
        /// </summary>
        /// <value>The port.</value>
        public int Port
        {
            get { return _port; }
        }

        /// <summary>
        /// Gets the type of the device.
        /// </summary>
        /// <value>The type of the device.</value>
        public string DeviceType
        {
            get { return _deviceType; }
        }

        /// <summary>
        /// Gets the serial no.
        /// </summary>
        /// <value>The serial no.</value>
        public string SerialNo
        {
            get { return _serialNo; }
        }

        /// <summary>
        /// Gets the video input ch.
        /// </summary>
        /// <value>The video input ch.</value>
        public ushort VideoInputCh
        {
            get { return _videoInputCh; }
        }

        /// <summary>
        /// Gets the remote video input ch.
        /// </summary>
        /// <value>The remote video input ch.</value>
        public ushort RemoteVideoInputCh
        {
            get { return _remoteVideoInputCh; }
        }

        /// <summary>
        /// Gets the video output ch.
        /// </summary>
        /// <value>The video output ch.</value>
        public ushort VideoOutputCh
        {
            get { return _videoOutputCh; }
        }

        /// <summary>
        /// Gets the alarm input ch.
        /// </summary>
        /// <value>The alarm input ch.</value>
        public ushort AlarmInputCh
        {
            get { return _alarmInputCh; }
        }

        /// <summary>
        /// Gets the alarm output ch.
        /// </summary>
        /// <value>The alarm output ch.</value>
        public ushort AlarmOutputCh
        {
            get { return _alarmOutputCh; }
        }

        /// <summary>
        /// Internal, so the assembly can tell which vendor factory produced a search result; null
        /// for hand-entered entries.
        /// </summary>
        internal VendorFactory Factory
        {
            get { return _factory; }
        }

        /// <summary>
        /// Gets the name of the user.
        /// </summary>
        /// <value>The name of the user.</value>
        public string UserName
        {
            get { return _userName; }
        }

        /// <summary>
        /// Internal, so the password is not part of this class's public API.
        /// </summary>
        internal string Password
        {
            get { return _password; }
        }

        /// <summary>
        /// Gets device MAC address.
        /// </summary>
        /// <value>The MAC address.</value>
        public string MacAddress
        {
            get { return _macAddress; }
        }
    }
}
