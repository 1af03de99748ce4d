using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using GARVOLIX.MarshalObjects.Marshal.Configs;

namespace GARVOLIX.MarshalObjects.Marshal.Device
{
    /// <summary>
    /// A device (camera, recorder...) of a server's perimeter, with how it is reached, what it
    /// reported about itself and its channels.
    /// Serializable, so the channels, the vendor and the Onvif data must be serializable as well.
    /// </summary>
    [Serializable]
    public class MarshalDevice : MarshalServerObject
    {
        #region constructors

        public MarshalDevice(MarshalConfigServer server) : base(server) { }

        #endregion

        #region fields

        private int _vendorId;
        private MarshalVendor _vendor;
        private int _deviceTypeId;
        private string _deviceType;
        private string _name;
        private string _ip;
        private string _domainName;
        private int _port;
        private int _httpPort;
        private int _rtspPort;
        private bool _rtspEnabled;
        private string _mac;
        private string _login;
        private string _password;
        private string _modelName;
        private string _serialNo;
        private string _firmwareVersion;
        private DateTime? _additionDate;
        private int _alarmInPortNum;
        private int _alarmOutPortNum;
        private Guid _deviceConfigServerGuid;
        private MarshalDeviceStatuses _status;
        private MarshalOnvif _onvif;
        private List<MarshalChannel> _channels = new List<MarshalChannel>();
        private List<string> _addedServers = new List<string>();

        #endregion

        #region properties

        /// <summary>
        /// The vendor's number as stored; Vendor is the object made from it.
        /// </summary>
        public int VendorId
        {
            get { return _vendorId; }
            set { _vendorId = value; }
        }

        public MarshalVendor Vendor
        {
            get { return _vendor; }
            set { _vendor = value; }
        }

        public int DeviceTypeId
        {
            get { return _deviceTypeId; }
            set { _deviceTypeId = value; }
        }

        public string DeviceType
        {
            get { return _deviceType; }
            set { _deviceType = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Ip
        {
            get { return _ip; }
            set { _ip = value; }
        }

        public string DomainName
        {
            get { return _domainName; }
            set { _domainName = value; }
        }

        public int Port
        {
            get { return _port; }
            set { _port = value; }
        }

        public int HttpPort
        {
            get { return _httpPort; }
            set { _httpPort = value; }
        }

        public int RtspPort
        {
            get { return _rtspPort; }
            set { _rtspPort = value; }
        }

        public bool RtspEnabled
        {
            get { return _rtspEnabled; }
            set { _rtspEnabled = value; }
        }

        public string Mac
        {
            get { return _mac; }
            set { _mac = value; }
        }

        public string Login
        {
            get { return _login; }
            set { _login = value; }
        }

        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        public string ModelName
        {
            get { return _modelName; }
            set { _modelName = value; }
        }

        public string SerialNo
        {
            get { return _serialNo; }
            set { _serialNo = value; }
        }

        public string FirmwareVersion
        {
            get { return _firmwareVersion; }
            set { _firmwareVersion = value; }
        }

        public DateTime? AdditionDate
        {
            get { return _additionDate; }
            set { _additionDate = value; }
        }

        public int AlarmInPortNum
        {
            get { return _alarmInPortNum; }
            set { _alarmInPortNum = value; }
        }

        public int AlarmOutPortNum
        {
            get { return _alarmOutPortNum; }
            set { _alarmOutPortNum = value; }
        }

        /// <summary>
        /// The Guid of the server configuration the device belongs to, kept in the database.
        /// </summary>
        public Guid DeviceConfigServerGuid
        {
            get { return _deviceConfigServerGuid; }
            set { _deviceConfigServerGuid = value; }
        }

        public MarshalDeviceStatuses Status
        {
            get { return _status; }
            set { _status = value; }
        }

        public MarshalOnvif Onvif
        {
            get { return _onvif; }
            set { _onvif = value; }
        }

        /// <summary>
        /// Starts empty, so channels can be added to a new device one by one.
        /// </summary>
        public List<MarshalChannel> Channels
        {
            get { return _channels; }
            set { _channels = value; }
        }

        /// <summary>
        /// The ids of the servers the device has been added to.
        /// </summary>
        public List<string> AddedServers
        {
            get { return _addedServers; }
            set { _addedServers = value; }
        }

        #endregion

        #region methods

        /// <summary>
        /// A full copy made through serialization: the channels, their streams and the server are
        /// copies too, so the copy can be handed to another thread and changed there.
        /// </summary>
        public MarshalDevice DeepClone()
        {
            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, this);
                stream.Position = 0;
                return (MarshalDevice)formatter.Deserialize(stream);
            }
        }

        #endregion
    }
}
