using System;
using System.Collections.Generic;

using GARVOLIX.PluginCore.Enums;

namespace GARVOLIX.PluginCore.Results.DeviceInformation
{
    /// <summary>
    /// Результат иницифализации устройства
    /// </summary>
    [Serializable]
    public class DeviceInitializationResult
    {
        /// <summary>
        /// Кол-во портов тревоги входа
        /// </summary>
        public int AlarmInPortNum { get; private set; }

        /// <summary>
        /// Кол-во портов тревоги выхода
        /// </summary>
        public int AlarmOutPortNum { get; private set; }

        /// <summary>
        /// Кол-во каналов
        /// </summary>
        public int CountChannels { get; private set; }

        /// <summary>
        /// Тип устройства
        /// </summary>
        public DeviceTypes Type { get; private set; }

        /// <summary>
        /// Серийный номер устройства
        /// </summary>
        public string SerialNumber { get; private set; }

        /// <summary>
        /// Идентификатор устройства
        /// </summary>
        public int DeviceTypeId { get; private set; }

        /// <summary>
        /// MAC-адрес устройства
        /// </summary>
        public string MacAddress { get; private set; }

        /// <summary>
        /// Имя модели устройства
        /// </summary>
        public string ModelName { get; private set; }

        /// <summary>
        /// HTTP порт
        /// </summary>
        public int HttpPort { get; private set; }

        /// <summary>
        /// RTSP порт
        /// </summary>
        public int RtspPort { get; private set; }

        /// <summary>
        /// Версия прошивки
        /// </summary>
        public string FirmwareVersion { get; private set; }

        /// <summary>
        /// Потоки устройства
        /// </summary>
        public IEnumerable<StreamTypes> Streams { get; private set; }

        /// <summary>
        /// Url'ы для подключения
        /// </summary>
        public IEnumerable<IDictionary<StreamTypes, string>> RtspLinks { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="alarmInPortNum">Кол-во портов тревоги входа</param>
        /// <param name="alarmOutPortNum">Кол-во портов тревоги выхода</param>
        /// <param name="countChannels">Кол-во каналов</param>
        /// <param name="type">Тип устройства</param>
        /// <param name="serialNumber">Серийный номер устройства</param>
        /// <param name="streams">Потоки устройства</param>
        /// <param name="rtspLinks">Url'ы для подключения</param>
        /// <param name="deviceTypeId">Идентификатор устройства</param>
        /// <param name="macAddress">MAC-адрес устройства</param>
        /// <param name="modelName">Имя модели устройства</param>
        /// <param name="httpPort">HTTP порт</param>
        /// <param name="rtspPort">RTSP порт</param>
        /// <param name="firmwareVersion">Версия прошивки</param>
        public DeviceInitializationResult(
            int alarmInPortNum,
            int alarmOutPortNum,
            int countChannels,
            DeviceTypes type,
            string serialNumber,
            IEnumerable<StreamTypes> streams,
            IEnumerable<IDictionary<StreamTypes, string>> rtspLinks,
            int deviceTypeId,
            string macAddress,
            string modelName,
            int httpPort,
            int rtspPort,
            string firmwareVersion)
        {
            // Counts, ports and text fields are stored unchecked; zero or null means the device
            // reported nothing.
            AlarmInPortNum = alarmInPortNum;
            AlarmOutPortNum = alarmOutPortNum;
            CountChannels = countChannels;
            Type = type;
            SerialNumber = serialNumber;
            DeviceTypeId = deviceTypeId;
            MacAddress = macAddress;
            ModelName = modelName;
            // A null stream list becomes empty, so callers can enumerate without a null check.
            Streams = streams ?? new List<StreamTypes>();
            // Same rule for links; each element maps stream types to connection strings for one
            // entry, and elements themselves may be null.
            RtspLinks = rtspLinks ?? new List<IDictionary<StreamTypes, string>>();
            HttpPort = httpPort;
            RtspPort = rtspPort;
            // Firmware, serial, MAC and model name may remain null, as they are not defaulted.
            FirmwareVersion = firmwareVersion;
        }
    }
}
