using System;

namespace GARVOLIX.PluginCore.Results.Settings
{
    /// <summary>
    /// Результат установки параметров устройства
    /// </summary>
    [Serializable]
    public sealed class SetSettingsResult
    {
        /// <summary>
        /// Гуид устройства
        /// </summary>
        public Guid DeviceGuid { get; private set; }

        /// <summary>
        /// Номер канала
        /// </summary>
        public int ChannelNumber { get; private set; }

        /// <summary>
        /// Удачное завершение?
        /// </summary>
        public bool IsSuccess { get; private set; }

        /// <summary>
        /// Код ошибки
        /// </summary>
        public int ErrorCode { get; private set; }

        /// <summary>
        /// Сообщение
        /// </summary>
        public string Message { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="devicGuid">Гуид устройства</param>
        /// <param name="channelNumber">Номер канала</param>
        /// <param name="isSuccess">Признак, определяет удачное завершение</param>
        /// <param name="errorCode">Код ошибки</param>
        /// <param name="message">Сообшение</param>
        public SetSettingsResult(
            Guid devicGuid,
            int channelNumber,
            bool isSuccess = false,
            int errorCode = 0,
            string message = "")
        {
            // By default a result is a failure with code 0 and an empty message unless success is
            // passed.
            DeviceGuid = devicGuid;
            ChannelNumber = channelNumber;
            IsSuccess = isSuccess;
            ErrorCode = errorCode;
            // The message may be null if passed explicitly.
            Message = message;
        }
    }
}
