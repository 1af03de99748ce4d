/*
 * Carries the login id, IP text, port and user pointer of a dropped Xm connection. XmDevice
 * compares Ip as a string and Port against its own address to decide whether the event is its own.
 */
using System;
using System.Text;

namespace GARVOLIX.SdkEntities.DeviceOriented.XM
#pragma warning restore 1591
{
    internal class XmDisconectEventArgs : EventArgs
    {

        public XmDisconectEventArgs(int loginId, StringBuilder ip, int port, IntPtr user)
        {
            LoginId = loginId;
            Ip = ip;
            Port = port;
            User = user;
        }

        public int LoginId { get; private set; }
        public StringBuilder Ip { get; private set; }
        public int Port { get; private set; }
        public IntPtr User { get; private set; }
    }
}
