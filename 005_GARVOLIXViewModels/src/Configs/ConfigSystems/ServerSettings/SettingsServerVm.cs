/*
 * Edits one clConfigServer entry. InitializationData copies its display name, IP, port and
 * protocol into bindable properties, and FillData writes them back onto an entity. IsEdit compares
 * the current values with the loaded _entity; Port and the Protocols list come from the base view
 * model. The indexer validates IP with IpValidation and Name with ServerConfigValidator.
 * HandleValidationError gathers error reports from separate input fields into one
 * HasValidationError flag.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using GARVOLIX.Client.Configs;
using GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces.ServerSettings;
using GARVOLIX.ViewModels.Utilities;
using GARVOLIX.MarshalObjects.Validator.Configs;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.Controls.Helpers;

namespace GARVOLIX.ViewModels.Configs.ConfigSystems.ServerSettings
{
    public class SettingsServerVm : SettingsServerBaseVm<clConfigServer>, ISettingsServerVm, IValidationHandler
    {
        #region Свойства и переменные

        /// <summary>
        /// Protocols is filled in a fixed order, so TCP is both the default selection and the first
        /// entry InitializationData tests.
        /// </summary>
        public SettingsServerVm()
        {
            Protocols.Add("TCP");
            Protocols.Add("HTTP");
            SelectedProtocol = Protocols.First();
        }

        private string _name;
        private string _ip;
        private System.Windows.Visibility _nameVisibility = System.Windows.Visibility.Visible;
        private ServerConfigValidator serverConfigValidator = new ServerConfigValidator();

        /// <summary>
        /// Наименование сервера
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged("Name");
            }
        }

        /// <summary>
        /// Адрес сервера
        /// </summary>
        public string IP
        {
            get { return _ip; }
            set
            {
                _ip = value;
                RaisePropertyChanged("IP");
            }
        }

        /// <summary>
        /// Видимость Name
        /// </summary>
        public Visibility NameVisibility
        {
            get { return _nameVisibility; }
            set
            {
                _nameVisibility = value;
                RaisePropertyChanged(() => NameVisibility);
            }
        }

        public override bool IsEdit
        {
            get
            {
                // With no loaded entity or an empty name nothing counts as edited, so a blank form
                // never reports changes.
                if (_entity == null || string.IsNullOrEmpty(Name))
                    return false;
                // Any difference in name, IP or port marks the form edited. The protocol is
                // compared as a suffix, ignoring case, so an entity protocol "tcp" with "TCP"
                // selected is unchanged. A null selection becomes an empty suffix, which every
                // string ends with.
                return !(_entity.DisplayName.Equals(Name) &&
                    _entity.IP.Equals(IP) &&
                    _entity.Port == Port) ||
                    !_entity.Protocol.EndsWith(SelectedProtocol ?? string.Empty, true, System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        private bool _hasValidationErrorName;

        public override bool HasValidationErrorName
        {
            get { return _hasValidationErrorName; }
            set { _hasValidationErrorName = value; }
        }

        private bool _hasValidationError;

        public bool HasValidationError
        {
            get { return _hasValidationError; }
            set { _hasValidationError = value; }
        }

        #endregion

        #region Индексатор

        public override string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case "IP":
                        // Only IP gets its own check here; every other column falls through to the
                        // base indexer.
                        return IpValidation(IP);
                }

                return base[columnName];
            }
        }

        #endregion

        #region Приватные методы

        /// <summary>
        /// Инициализация данных
        /// </summary>
        protected override void InitializationData(clConfigServer entity)
        {
            Name = entity.DisplayName;
            IP = entity.IP;
            Port = entity.Port;
            // Picks the first entry of Protocols contained in the entity's protocol, ignoring
            // case: "http" matches "HTTP". If nothing matches, SelectedProtocol becomes null.
            SelectedProtocol = Protocols.FirstOrDefault(protocol => entity.Protocol.ToUpper().Contains(protocol.ToUpper()));
        }

        /// <summary>
        /// Заполнить объект данными из контрола
        /// </summary>
        protected override void FillData(clConfigServer entity)
        {
            entity.DisplayName = Name;
            entity.IP = IP;
            entity.Port = Port;
            entity.Protocol = SelectedProtocol;
        }

        protected override string CustomValidation(string columnName)
        {
            switch (columnName)
            {
                case "Name":
                    // Only Name has a custom rule; null for any other column means no error.
                    return serverConfigValidator.ValidateName(Name);
            }

            return null;
        }

        public override string Error
        {
            get { return "error"; }
        }

        private readonly HashSet<string> _validationErrorUids = new HashSet<string>();

        /// <summary>
        /// The state is kept per uid, so the flag stays set while any field still reports an
        /// error.
        /// </summary>
        public void HandleValidationError(bool hasError, string uid)
        {
            // The set ignores duplicates, so a uid reported twice counts once, and clearing a uid
            // never reported changes nothing. Example: uids "a" and "b" report errors, then "a"
            // clears; "b" remains, so HasValidationError stays true.
            if (hasError)
                _validationErrorUids.Add(uid);
            else
                _validationErrorUids.Remove(uid);
            HasValidationError = _validationErrorUids.Count > 0;
        }

        #endregion
    }
}
