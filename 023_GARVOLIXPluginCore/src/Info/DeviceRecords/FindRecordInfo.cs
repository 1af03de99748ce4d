using System;


namespace GARVOLIX.PluginCore.Info.DeviceRecords
{
    /// <summary>
    /// Информация для поиска видеоархива.
    /// </summary>
    [Serializable]
    public class FindRecordInfo : BaseInfo
    {
        /// <summary>
        /// Искомый канал.
        /// </summary>
        public int ChannelNumber { get; private set; }

        /// <summary>
        /// Начало искомого интревала.
        /// </summary>
        public DateTime Start { get; private set; }

        /// <summary>
        /// Окончание искомого интревала.
        /// </summary>
        public DateTime Stop { get; private set; }

        /// <summary>
        /// Информация для поиска видеоархива.
        /// </summary>
        /// <param name="deviceInfo">Информация об устройстве.</param>
        /// <param name="channelNumber">Искомый канал.</param>
        /// <param name="start">Начало искомого интревала.</param>
        /// <param name="stop">Окончание искомого интревала.</param>
        public FindRecordInfo(DeviceInfo deviceInfo, int channelNumber, DateTime start, DateTime stop)
            : base(deviceInfo)
        {
            // There are no range checks: channelNumber may be 0 or negative, and Start may be
            // later than Stop.
            ChannelNumber = channelNumber;
            // DateTime.Kind is kept as passed and is not converted here.
            Start = start;
            Stop = stop;
        }
    }
}
