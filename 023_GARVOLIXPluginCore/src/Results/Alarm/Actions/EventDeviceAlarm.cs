using System;

using GARVOLIX.PluginCore.Results.Alarm.Enum;

namespace GARVOLIX.PluginCore.Results.Alarm.Actions
{
    /// <summary>
    /// Событие по тревоге на устройстве
    /// </summary>
    [Serializable]
    public class EventDeviceAlarm 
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
        /// Активна ли тревога
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// Номер тревоги
        /// </summary>
        public int Number { get; set; }

        /// <summary>
        /// Дата и время тревоги
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// Создает объект класса EventDeviceAlarm
        /// </summary>
        /// <param name="deviceGuid">Гуид устройства</param>
        /// <param name="type">Тип тревоги</param>
        /// <param name="isActive">Активна ли тревога</param>
        public EventDeviceAlarm(
            Guid deviceGuid,
            AlarmType type,
            bool isActive)
        {
            DeviceGuid = deviceGuid;
            AlarmType = type;
            IsActive = isActive;
            // Defaults to local time of construction; the other constructor may overwrite it.
            Date = DateTime.Now;
        }

        /// <summary>
        /// Создает объект класса EventDeviceAlarm
        /// </summary>
        /// <param name="deviceGuid">Гуид устройства</param>
        /// <param name="type">Тип тревоги</param>
        /// <param name="isActive">Активна ли тревога</param>
        /// <param name="number">Номер тревоги</param>
        /// <param name="date">Дата и время тревоги</param>
        public EventDeviceAlarm(
            Guid deviceGuid,
            AlarmType type,
            bool isActive,
            Int32 number,
            DateTime? date = null) : this(deviceGuid, type, isActive)
        {
            // Number stays 0 when the three-argument constructor is used.
            Number = number;

            if (date != null)
            {
                // Only an explicit date replaces the construction-time default; null keeps
                // DateTime.Now.
                Date = (DateTime) date;
            }
        }
    }
}
