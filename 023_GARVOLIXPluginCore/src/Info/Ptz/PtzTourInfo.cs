using System;

namespace GARVOLIX.PluginCore.Info.Ptz
{
    /// <summary>
    /// Информация о команде управления обходом ПТЗ
    /// </summary>
    [Serializable]
    public class PtzTourInfo: BaseInfo 
    {
        /// <summary>
        /// Номер канала
        /// </summary>
        public int ChannelNumber { get; private set; }

        /// <summary>
        /// Номер обхода
        /// </summary>
        public int Number { get; private set; }

        /// <summary>
        /// Начать/остановить
        /// </summary>
        public bool IsStart { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="deviceInfo">Информация об устройстве</param>
        /// <param name="channelNumber">Номер канала</param>
        /// <param name="number">Номер обхода</param>
        /// <param name="isStart">Начать/остановить</param>
        public PtzTourInfo(DeviceInfo deviceInfo, int channelNumber, int number, bool isStart)
            : base(deviceInfo)
        {
            // Tour number and start flag are stored as given; no range or state check is made
            // here.
            ChannelNumber = channelNumber;
            Number = number;
            IsStart = isStart;
        }
    }
}
