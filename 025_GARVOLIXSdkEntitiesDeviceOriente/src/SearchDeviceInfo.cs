/*
 * Immutable record of one device found by a network search: address, port, subnet mask, gateway,
 * MAC, type text, a manufacturer byte and the IP version. Every value is set once in the
 * constructor and read through getters.
 */
using System;

namespace GARVOLIX.SdkEntities.DeviceOriented
{
    public sealed class SearchDeviceInfo
    {
        private readonly string _ip;
        private readonly int _port;
        private readonly string _submask;
        private readonly string _gateway;
        private readonly string _mac;
        private readonly string _deviceType;
        private readonly byte _manufacturer;
        private readonly byte _ipVersion;

        public SearchDeviceInfo(string ip, int port, string submask, string gateway, string mac,
                                string deviceType, byte manufacturer, byte ipVersion)
        {
            _ip = ip;
            _port = port;
            _submask = submask;
            _gateway = gateway;
            _mac = mac;
            _deviceType = deviceType;
            _manufacturer = manufacturer;
            _ipVersion = ipVersion;
        }

        public string Ip
        {
            get { return _ip; }
        }

        public int Port
        {
            get { return _port; }
        }

        public string Submask
        {
            get { return _submask; }
        }

        public string Gateway
        {
            get { return _gateway; }
        }

        public string Mac
        {
            get { return _mac; }
        }

        public string DeviceType
        {
            get { return _deviceType; }
        }

        public byte Manufacturer
        {
            get { return _manufacturer; }
        }

        public byte IpVersion
        {
            get { return _ipVersion; }
        }

        /// <summary>
        /// Joins address, port, IP version and type; Ip "cam", Port 8000, IpVersion 4 and
        /// DeviceType "X" give "cam:8000;IPv4;X".
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0}:{1};IPv{2};{3}", Ip, Port, IpVersion, DeviceType);
        }
    }
}
