using System.Collections.Generic;
using GARVOLIX.Client.Configs;
using GARVOLIX.Controls.Helpers;

namespace GARVOLIX.ViewModels.Configs.ConfigSystems.ServerSettings
{
    /// <summary>
    /// Описывает общий функционал для настроек TCP-сервера и HTTPS-сервера.
    /// </summary>
    public abstract class SettingsBaseIntegrationVm : SettingsServerBaseVm<clConfigIntegration>, IValidationHandler
    {
        #region Properties

        private bool _isEnabled;
        /// <summary>
        /// Доступ (вкл/выкл) к серверу.
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                RaisePropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// True, если есть ошибка при заполнении формы.
        /// </summary>
        public new bool HasValidationError { get; set; }
        #endregion

        #region Implementation of IValidationHandler

        /// <summary>
        /// Перехватывает состояние ошибки конвертера.
        /// </summary>
        /// <param name="hasError">True - если есть ошибка.</param>
        /// <param name="uid">Идентификатор контрола.</param>
        public void HandleValidationError(bool hasError, string uid)
        {
            // The state is kept per uid, so the flag stays set while any control still reports an
            // error.
            if (hasError)
                _validationErrorUids.Add(uid);
            else
                _validationErrorUids.Remove(uid);
            HasValidationError = _validationErrorUids.Count > 0;
        }

        private readonly HashSet<string> _validationErrorUids = new HashSet<string>();

        #endregion
    }
}
