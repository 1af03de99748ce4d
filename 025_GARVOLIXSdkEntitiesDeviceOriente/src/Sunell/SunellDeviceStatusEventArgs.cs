/*
 * Immutable status report for one Sunell device, identified by IP address and port; SunellDevice
 * compares both with its own values and acts only when IsOnline is false.
 */
using System;

namespace GARVOLIX.SdkEntities.DeviceOriented.Sunell
{
    internal class SunellDeviceStatusEventArgs : EventArgs
    {
        readonly string _ipAddress;
        readonly ushort _port;
        readonly bool _isOnline;

        public SunellDeviceStatusEventArgs(string ipAddress, ushort port, bool isOnline)
        {
            _ipAddress = ipAddress;
            _port = port;
            _isOnline = isOnline;
        }

        public string IpAddress
        {
            get { return _ipAddress; }
        }

        public ushort Port
        {
            get { return _port; }
        }

        public bool IsOnline
        {
            get { return _isOnline; }
        }
    }
}
