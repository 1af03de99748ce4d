using System;


namespace GARVOLIX.PluginCore.Info.Ptz
{
    /// <summary>
    /// Настройка платформы "линейное сканирование"
    /// </summary>
    [Serializable]
    public class PtzLineScanInfo : BaseInfo
    {
        /// <summary>
        /// Номер канала
        /// </summary>
        public int ChannelNumber { get; private set; }

        /// <summary>
        /// True - запустить, false - остановить
        /// </summary>
        public bool IsStart { get; private set; }

        /// <summary>
        /// Настройка платформы "линейное сканирование"
        /// </summary>
        /// <param name="deviceInfo"></param>
        /// <param name="channelNumber">Номер канала</param>
        /// <param name="isStart">True - запустить, false - остановить</param>
        public PtzLineScanInfo(DeviceInfo deviceInfo, int channelNumber, bool isStart)
            : base(deviceInfo)
        {
            // The same type both starts and stops the scan, with IsStart false meaning stop. The
            // channel is not checked.
            ChannelNumber = channelNumber;
            IsStart = isStart;
        }
    }
}
