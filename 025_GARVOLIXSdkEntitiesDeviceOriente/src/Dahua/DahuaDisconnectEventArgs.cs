/*
 * Carries the data of one SDK disconnect notification: login id, IP, port and user pointer.
 * DahuaDevice uses only IP and port to tell whether the event is about itself.
 */
namespace GARVOLIX.SdkEntities.DeviceOriented.Dahua
{
    using System;
    using System.Text;

    internal class DahuaDisconnectEventArgs : EventArgs
    {
        private readonly int _loginId;

        /// <summary>
        /// Kept as a StringBuilder; DahuaDevice compares its ToString() text with the device's IP
        /// string.
        /// </summary>
        private readonly StringBuilder _ip;

        private readonly int _port;

        /// <summary>
        /// Passed through unchanged and not read by the code shown here.
        /// </summary>
        private readonly IntPtr _dwUser;

        public DahuaDisconnectEventArgs(int loginId, StringBuilder ip, int port, IntPtr dwUser)
        {
            _loginId = loginId;
            _ip = ip;
            _port = port;
            _dwUser = dwUser;
        }

        public int LoginId
        {
            get
            {
                return _loginId;
            }
        }

        public StringBuilder Ip
        {
            get
            {
                return _ip;
            }
        }

        public int Port
        {
            get
            {
                return _port;
            }
        }

        public IntPtr DwUser
        {
            get
            {
                return _dwUser;
            }
        }
    }
}
