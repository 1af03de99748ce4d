/*
 * Immutable result of a set operation on one device channel: device Guid, channel number, success
 * flag, error code and message, all fixed by the constructor.
 */
using System;

namespace GARVOLIX.MarshalObjects.Marshal.Device
{
    [Serializable]
    public class MarshalDeviceSetResult
    {
        public Guid DeviceGuid { get; private set; }
        public int ChannelNumber { get; private set; }
        public bool IsSuccess { get; private set; }
        public int ErrorCode { get; private set; }
        public String Message { get; private set; }

        /// <summary>
        /// When left out, the result is a failure with error code 0 and an empty message.
        /// </summary>
        public MarshalDeviceSetResult(Guid devicGuid, int channelNumber, bool isSuccess = false, int errorCode = 0, String message = "")
        {
            DeviceGuid = devicGuid;
            ChannelNumber = channelNumber;
            IsSuccess = isSuccess;
            ErrorCode = errorCode;
            Message = message;
        }
    }
}
