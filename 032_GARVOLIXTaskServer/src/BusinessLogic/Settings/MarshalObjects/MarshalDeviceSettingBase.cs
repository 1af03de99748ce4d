namespace GARVOLIX.TaskServer.BusinessLogic.Settings.MarshalObjects
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Базовый класс для передачи настроек устройства, через границу AppDomains, по каналу связи.
    /// </summary>
    public abstract class MarshalDeviceSettingBase : IMarshalDeviceSetting
    {
        #region Fields

        /// <summary>
        /// Индентификатор группы и поля, для которого будет отображена настройка в программе
        /// </summary>
        private readonly DeviceSettingDescription _deviceSettingDescription;

        /// <summary>
        /// Текстовое описание настройки, для отображения в программе
        /// </summary>
        private readonly string _textDescription;

        /// <summary>
        /// Возможно только чтение
        /// </summary>
        private readonly bool _isReadOnly;

        /// <summary>
        /// Both lists start empty, so they are not null unless a caller assigns null through the
        /// setter. The setter keeps the passed list itself rather than a copy.
        /// </summary>
        private List<string> _disables = new List<string>();
        private List<string> _hiddens = new List<string>();

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// Конструктор нового объекта переноса настройки устройства
        /// </summary>
        /// <param name="deviceSettingDescription">Описатель настройки устройства</param>
        /// <param name="textDescription">Текстовое описание настройки</param>
        /// <param name="isReadOnly">Признак доступности к изменению</param>
        protected MarshalDeviceSettingBase(DeviceSettingDescription deviceSettingDescription, string textDescription, bool isReadOnly = false)
        {
            this._deviceSettingDescription = deviceSettingDescription;
            this._textDescription = textDescription;
            this._isReadOnly = isReadOnly;
        }

        #endregion // Constructors

        #region IMarshalDeviceSetting

        /// <summary>
        /// Описание настройки, необходимое для установки значения на устройстве
        /// </summary>
        public DeviceSettingDescription DeviceSettingDescription
        {
            get { return _deviceSettingDescription; }
        }

        /// <summary>
        /// Текстовое описание настройки, для отображения пользователю
        /// </summary>
        public string TextDescription
        {
            get { return _textDescription; }
        }

        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
        }

        public override string ToString()
        {
            // Only the label and " = " are returned; no value is included at this level.
            return string.Format("{0} = ", TextDescription);
        }

        public string Key
        {
            get
            {
                // The key is built from enum member names, not numbers, so renaming a member
                // changes the key. For example, Network and Ip give "group_Network-field_Ip".
                return GenerateKey(DeviceSettingDescription.SettingsType, DeviceSettingDescription.FieldIdentificator);
            }
        }

        public static string GenerateKey(Enum settingsGroup, Enum field)
        {
            // An enum value with no named member formats as its number, for example
            // "group_3-field_Ip".
            return string.Format("group_{0}-field_{1}", settingsGroup, field);
        }

        public List<string> Hiddens
        {
            get
            {
                return _hiddens;
            }
            set
            {
                _hiddens = value;
            }
        }

        public List<string> Disables
        {
            get
            {
                return _disables;
            }
            set
            {
                _disables = value;
            }
        }

        #endregion // IMarshalDeviceSetting
    }
}
