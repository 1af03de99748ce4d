using System;

namespace GARVOLIX.PluginCore.Info.Ptz
{
    /// <summary>
    /// Информация о методе установки скорости ПТЗ
    /// </summary>
    [Serializable]
    public class PtzSpeedInfo: BaseInfo
    {
        /// <summary>
        /// Номер канала
        /// </summary>
        public int ChannelNumber { get; private set; }

        /// <summary>
        /// Скорость
        /// </summary>
        public byte Speed { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="deviceInfo">Информация об устройстве</param>
        /// <param name="channelNumber">Номер канала</param>
        /// <param name="speed">Скорость</param>
        public PtzSpeedInfo(DeviceInfo deviceInfo, int channelNumber, byte speed)
            : base(deviceInfo)
        {
            // Stored as given; no check against the device's speed range is made here.
            ChannelNumber = channelNumber;
            Speed = speed;
        }

        /// <summary>
        /// Сравнение объектов
        /// </summary>
        /// <param name="obj">Объект для сравнения</param>
        /// <returns>Признак, эквивалентности объектов</returns>
        public override bool Equals(object obj)
        {
            // Speed is left out of equality, so two requests for the same device and channel with
            // different speeds compare equal.
            var otherInfo = obj as PtzSpeedInfo;

            if (otherInfo == null) return false;
            return DeviceInfo.Equals(otherInfo.DeviceInfo) && ChannelNumber == otherInfo.ChannelNumber;
        }

        /// <summary>
        /// Получить хэш код объекта.
        /// </summary>
        /// <returns>
        /// Хэш код объекта
        /// </returns>
        public override int GetHashCode()
        {
            // The runtime type is mixed in so a subclass with the same device and channel tends to
            // hash apart; this needs DeviceInfo to be non-null.
            return DeviceInfo.GetHashCode() ^ ChannelNumber.GetHashCode() ^ GetType().GetHashCode();
        }
    }
}
