using System;

using GARVOLIX.PluginCore.Results.Alarm.Enum;

namespace GARVOLIX.PluginCore.Results.Alarm.Actions
{
    /// <summary>
    /// Событие по ошибке на устройстве (неисправность)
    /// </summary>
    [Serializable]
    public class EventDeviceError
    {
        /// <summary>
        /// Гуид устройства
        /// </summary>
        public Guid DeviceGuid { get; set; }
        
        /// <summary>
        /// Тип тревоги
        /// </summary>
        public AlarmType AlarmType { get; set; }

        /// <summary>
        /// Номер тревоги
        /// </summary>
        public int Number { get; set; }

        /// <summary>
        /// Создает объект класса EventDeviceError
        /// </summary>
        /// <param name="deviceGuid">Гуид устройства</param>
        /// <param name="type">Тип тревоги</param>
        /// <param name="number">Номер тревоги</param>
        public EventDeviceError(
            Guid deviceGuid,
            AlarmType type,
            int number)
        {
            DeviceGuid = deviceGuid;
            AlarmType = type;
            Number = number;
        }

        /// <summary>
        /// Сравнение объектов
        /// </summary>
        /// <param name="obj">Объект для сравнения</param>
        /// <returns>Эквивалентны ли объекты</returns>
        public override bool Equals(object obj)
        {
            var otherInfo = obj as EventDeviceError;

            if (otherInfo == null) return false;
            // Identity is device, alarm type and number; two errors matching on all three collapse
            // to one in hashed collections.
            return (DeviceGuid == otherInfo.DeviceGuid) && 
                   (AlarmType == otherInfo.AlarmType) &&
                   (Number == otherInfo.Number);
        }

        /// <summary>
        /// Получить хэш код объекта
        /// </summary>
        /// <returns>Хэш код объекта</returns>
        public override int GetHashCode()
        {
            // XOR of the same fields as Equals, plus the runtime type, so equal objects hash
            // equal.
            return DeviceGuid.GetHashCode() ^ AlarmType.GetHashCode() ^ Number.GetHashCode() ^ GetType().GetHashCode();
        }
    }
}
