namespace GARVOLIX.TaskServer.BusinessLogic.Settings.MarshalObjects
{
    using System;

    /// <summary>
    /// Настройка для передачи строки с ограниченной длинной, через границу AppDomains, по каналу связи.
    /// </summary>
    public class MarshalDeviceSettingLimitedLengthString : MarshalDeviceSettingSingle<string>
    {
        #region Fields

        /// <summary>
        /// Максимально допустимая длина строки
        /// </summary>
        private readonly int _maxLength;

        #endregion // Fields

        #region Constructors

        /// <summary>
        ///  Конструктор нового объекта переноса настройки устройства
        /// </summary>
        /// <param name="deviceSettingDescription">Описатель настройки устройства</param>
        /// <param name="textDescription">Текстовое описание настройки</param>
        /// <param name="maxLength">Максимально допустимая длина строки</param>
        public MarshalDeviceSettingLimitedLengthString(DeviceSettingDescription deviceSettingDescription, string textDescription, int maxLength) :
            base(deviceSettingDescription, textDescription)
        {
            _maxLength = maxLength;
        }

        #endregion // Constructors

        #region Properties

        /// <summary>
        /// Максимально допустимая длина строки
        /// </summary>
        public int MaxLength
        {
            get { return _maxLength; }
        }

        /// <summary>
        /// Значение настройки для устройства
        /// </summary>
        public override string Value
        {
            get
            {
                return base.Value;
            }
            set
            {
                // A length equal to MaxLength is accepted. A null value throws here because its
                // Length is read. The stored value changes only after the check passes.
                if (value.Length > MaxLength)
                {
                    throw new ArgumentException(DeviceSettingsResources.MarshalDeviceSettingLimitedLengthString_MaxStringLengthExceededMessage);
                }

                base.Value = value;
            }
        }

        #endregion // Properties
    }
}
