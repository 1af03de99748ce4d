using System;


namespace GARVOLIX.PluginCore.Info.Ptz
{
    /// <summary>
    /// Настройка пресетов
    /// </summary>
    [Serializable]
    public class PtzPresetInfo : BaseInfo
    {
        /// <summary>
        /// Номер канала
        /// </summary>
        public int ChannelNumber { get; private set; }

        /// <summary>
        /// Номер пресета
        /// </summary>
        public int Number { get; private set; }

        /// <summary>
        /// Настройка пресетов
        /// </summary>
        /// <param name="deviceInfo"></param>
        /// <param name="channelNumber">Номер канала</param>
        /// <param name="number">Номер пресета</param>
        public PtzPresetInfo(DeviceInfo deviceInfo, int channelNumber, int number)
            : base(deviceInfo)
        {
            // Neither the channel nor the preset number is checked, so 0 and negative values are
            // accepted.
            ChannelNumber = channelNumber;
            Number = number;
        }
    }
}
