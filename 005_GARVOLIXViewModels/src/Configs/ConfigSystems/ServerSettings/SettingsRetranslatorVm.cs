using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GARVOLIX.Client.Configs;
using GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces.ServerSettings;
using GARVOLIX.Controls.Helpers;
using GARVOLIX.MarshalObjects.Validator;

namespace GARVOLIX.ViewModels.Configs.ConfigSystems.ServerSettings
{
    /// <summary>
    /// Описывает функционал для настроек ретранслятора сервера устройства.
    /// </summary>
    public class SettingsRetranslatorVm : SettingsServerBaseVm<clConfigRetranslator>,
                                          ISettingsRetranslatorVm, IValidationHandler
    {
        public SettingsRetranslatorVm()
        {
            Protocols.Add("TCP");
            Protocols.Add("UDP");
            // TCP is the default until InitializationData applies the entity's protocol.
            SelectedProtocol = Protocols.First();
        }

        #region Properties

        private string _lowestUdpMulticastAddress;
        /// <summary>
        /// Самый низкий групповой адрес UDP-пакетов.
        /// </summary>
        public string LowestUdpMulticastAddress
        {
            get { return _lowestUdpMulticastAddress; }
            set
            {
                _lowestUdpMulticastAddress = value;
                RaisePropertyChanged("LowestUdpMulticastAddress");
            }
        }

        private string _highestUdpMulticastAddress;
        /// <summary>
        /// Самый высокий групповой адрес UDP-пакетов.
        /// </summary>
        public string HighestUdpMulticastAddress
        {
            get { return _highestUdpMulticastAddress; }
            set
            {
                _highestUdpMulticastAddress = value;
                RaisePropertyChanged("HighestUdpMulticastAddress");
            }
        }

        /// <summary>
        /// True - если отличаются входные и отображаемые данные.
        /// </summary>
        public override bool IsEdit
        {
            get
            {
                if (_entity == null)
                    return false;
                // The stored protocol is matched by suffix, case-insensitively, so a longer stored
                // value ending in TCP or UDP still matches the selection.
                return _entity.Port != Port || (SelectedProtocol != null && !_entity.Protocol.EndsWith(SelectedProtocol, true, CultureInfo.InvariantCulture)) ||
                       !_entity.LowestUdpMulticastAddress.Equals(LowestUdpMulticastAddress) ||
                       !_entity.HighestUdpMulticastAddress.Equals(HighestUdpMulticastAddress);
            }
        }
        #endregion

        /// <summary>
        /// Инициализация входных данных.
        /// </summary>
        /// <param name="entity">Класс получения типизированной структуры данных из строкового представления xml (обертки сервисов).</param>
        protected override void InitializationData(clConfigRetranslator entity)
        {
            if (entity == null)
                return;

            Port = entity.Port;
            // Picks the first listed protocol contained in the stored value, e.g. "tcp" selects
            // TCP. No match leaves SelectedProtocol null.
            SelectedProtocol = Protocols.FirstOrDefault(protocol => entity.Protocol.ToUpper().Contains(protocol.ToUpper()));
            LowestUdpMulticastAddress = entity.LowestUdpMulticastAddress;
            HighestUdpMulticastAddress = entity.HighestUdpMulticastAddress;
        }

        /// <summary>
        /// Заполнение входных данных.
        /// </summary>
        /// <param name="entity">Класс получения типизированной структуры данных из строкового представления xml (обертки сервисов).</param>
        protected override void FillData(clConfigRetranslator entity)
        {
            // Plain assignment, unlike the integration forms, since this entity is edited only
            // here.
            entity.IsEdited = IsEdit;
            entity.Port = Port;
            // The short protocol name replaces the stored string, so later IsEdit suffix checks
            // compare against it.
            entity.Protocol = SelectedProtocol;
            entity.LowestUdpMulticastAddress = LowestUdpMulticastAddress;
            entity.HighestUdpMulticastAddress = HighestUdpMulticastAddress;
        }

        #region IDataErrorInfo.

        /// <summary>
        /// Проверка свойств, свойственных для объекта,
        /// в случае нарушения условий - возвращает описание ошибки проверяемого свойства для его отображения.
        /// </summary>
        /// <param name="columnName">Имя проверяемого свойства.</param>
        /// <returns>Возвращает ошибку.</returns>
        protected override string CustomValidation(string columnName)
        {
            switch (columnName)
            {
                case "LowestUdpMulticastAddress":
                    return IpValidation(LowestUdpMulticastAddress);
                case "HighestUdpMulticastAddress":
                    return IpValidation(HighestUdpMulticastAddress);
            }
            return null;
        }
        #endregion

        public bool HasValidationError { get; set; }
        /// <summary>
        /// Error state per control uid. Re-reporting a uid replaces its entry, and the form is in
        /// error while any control reports one.
        /// </summary>
        private readonly Dictionary<string, bool> _validationErrors = new Dictionary<string, bool>();

        public void HandleValidationError(bool hasError, string uid)
        {
            if (_validationErrors.ContainsKey(uid))
            {
                _validationErrors.Remove(uid);
            }
            _validationErrors.Add(uid,hasError);
            HasValidationError = HasError();
        }

        public bool HasError()
        {
         return _validationErrors.Any(pair => pair.Value);
        }
    }
}
