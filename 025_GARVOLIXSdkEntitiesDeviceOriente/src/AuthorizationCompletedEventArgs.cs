/*
 * Immutable result of a device login attempt: the device, whether it came online, and optional
 * failure details.
 */
using System;

namespace GARVOLIX.SdkEntities.DeviceOriented
{
    public class AuthorizationCompletedEventArgs : EventArgs
    {
        private readonly IDevice _device;
        private readonly bool _isOnline;
        private readonly int _errorCode;
        private readonly string _message;
        private readonly bool _incorrectLoginPassword;
        private readonly bool _deviceAccountLocked;

        /// <summary>
        /// The defaults are error code 0, no message, and neither the incorrect-login-password flag
        /// nor the locked-account flag set, so callers with nothing to report pass only device and
        /// isOnline.
        /// </summary>
        public AuthorizationCompletedEventArgs(IDevice device, bool isOnline, int errorCode = 0, string message = null, bool incorrectLoginPassword=false, bool deviceAccountLocked=false)
        {
            _device = device;
            _isOnline = isOnline;
            _errorCode = errorCode;
            _message = message;
            _incorrectLoginPassword = incorrectLoginPassword;
            _deviceAccountLocked = deviceAccountLocked;
        }

        public bool IsOnline
        {
            get { return _isOnline; }
        }

        public int ErrorCode
        {
            get { return _errorCode; }
        }

        public string Message
        {
            get { return _message; }
        }

        public bool IncorrectLoginPassword
        {
            get { return _incorrectLoginPassword; }
        }

        public IDevice Device
        {
            get { return _device; }
        }

        public bool DeviceAccountLocked
        {
            get { return _deviceAccountLocked; }
        }
    }
}
