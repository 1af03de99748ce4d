/*
 * Carries one SDK exception report: its message type, the login id and the handle it concerns.
 * HikDevice matches the last two against its connections' LoginId and AlarmHandle.
 */
using System;
using GARVOLIX.SdkWrapper.Hik;

namespace GARVOLIX.SdkEntities.DeviceOriented.HikVision
{
    class HikDeviceExceptionEventArgs : EventArgs
    {

        private readonly HikExceptionMessageTypes _messageType;
        private readonly int _userId;
        private readonly int _handle;
        /// <summary>
        /// The handle comes before the user id in this constructor's arguments.
        /// </summary>
        public HikDeviceExceptionEventArgs(HikExceptionMessageTypes messageType, int handle, int userId)
        {
            _messageType = messageType;
            _handle = handle;
            _userId = userId;
        }

        public HikExceptionMessageTypes MessageType
        {
            get { return _messageType; }
        }

        public int UserId
        {
            get { return _userId; }
        }

        public int Handle
        {
            get { return _handle; }
        }
    }
}
