using System;

namespace GARVOLIX.PluginCore.Info.Ptz
{
    /// <summary>
    /// Запрос информации о PTZ
    /// </summary>
    [Serializable]
    public class PtzInformationInfo : BaseInfo
    {
        /// <summary>
        /// Номер канала
        /// </summary>
        public int ChannelNumber { get; private set; }

        /// <summary>
        /// Запрос информации о PTZ
        /// </summary>
        /// <param name="deviceInfo"></param>
        /// <param name="channelNumber">Номер канала</param>
        public PtzInformationInfo(DeviceInfo deviceInfo, int channelNumber)
            : base(deviceInfo)
        {
            // channelNumber is stored unchecked, so 0 and negative values pass.
            ChannelNumber = channelNumber;
        }
    }
}
