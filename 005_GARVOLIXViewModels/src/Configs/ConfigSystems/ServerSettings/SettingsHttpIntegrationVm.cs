using GARVOLIX.Client.Configs;
using GARVOLIX.Controls.Helpers;
using GARVOLIX.MarshalObjects.Validator;
using GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces.ServerSettings;

namespace GARVOLIX.ViewModels.Configs.ConfigSystems.ServerSettings
{
    /// <summary>
    ///  Описывает функционал для настроек HTTPS-сервера.
    /// </summary>
	public class SettingsHttpIntegrationVm : SettingsBaseIntegrationVm, ISettingsHttpIntegrationVm
    {
        /// <summary>
        /// Инициализация входных данных.
        /// </summary>
        /// <param name="entity">Конфигурационные данные для сервера на основе клиентских объектов.</param>
        protected override void InitializationData(clConfigIntegration entity)
        {
            Port = entity.HttpPort;
            SelectedProtocol = "HTTP";
            IsEnabled = entity.HttpIsEnabled;
        }

        /// <summary>
        /// Заполнение входных данных.
        /// </summary>
        /// <param name="entity">Конфигурационные данные для сервера на основе клиентских объектов.</param>
        protected override void FillData(clConfigIntegration entity)
        {
            // OR-assign so the TCP form's edits on the same entity are not erased.
            entity.IsEdited |= IsEdit;
            entity.HttpPort = Port;
            entity.HttpIsEnabled = IsEnabled;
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
                return _entity.HttpPort != Port || (_entity.HttpIsEnabled != IsEnabled);
            }
        }

        /// <summary>
        /// Returns the converter-driven flag declared in SettingsBaseIntegrationVm, not the base
        /// class property.
        /// </summary>
        bool ISettingsServerBaseVm<clConfigIntegration>.HasValidationError
        {
            get { return HasValidationError; }
        }
    }
}
