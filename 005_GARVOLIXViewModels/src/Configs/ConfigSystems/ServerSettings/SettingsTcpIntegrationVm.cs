using GARVOLIX.Client.Configs;
using GARVOLIX.Controls.Helpers;
using GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces.ServerSettings;

namespace GARVOLIX.ViewModels.Configs.ConfigSystems.ServerSettings
{
    /// <summary>
    ///  Описывает функционал для настроек TCP-сервера.
    /// </summary>
    public class SettingsTcpIntegrationVm : SettingsBaseIntegrationVm, ISettingsTcpIntegrationVm
    {

        /// <summary>
        /// True - если отличаются входные и отображаемые данные.
        /// </summary>
        public override bool IsEdit
        {
            get
            {
                if (_entity == null)
                    return false;
                // _entity is null until Initialization, so nothing counts as edited before then.
                return _entity.TcpPort != Port || (_entity.TcpIsEnabled != IsEnabled);
            }
        }

        /// <summary>
        /// Инициализация входных данных.
        /// </summary>
        /// <param name="entity">Конфигурационные данные для сервера на основе клиентских объектов.</param>
        protected override void InitializationData(clConfigIntegration entity)
        {
            Port = entity.TcpPort;
            SelectedProtocol = "TCP";
            IsEnabled = entity.TcpIsEnabled;
        }

        /// <summary>
        /// Заполнение входных данных.
        /// </summary>
        /// <param name="entity">Конфигурационные данные для сервера на основе клиентских объектов.</param>
        protected override void FillData(clConfigIntegration entity)
        {
            // OR keeps IsEdited set by other forms sharing the same integration entity (TCP and
            // HTTP write to one object).
            entity.IsEdited |= IsEdit;
            entity.TcpPort = Port;
            entity.TcpIsEnabled = IsEnabled;
        }

        /// <summary>
        /// Explicit implementation exposes the hiding property from SettingsBaseIntegrationVm
        /// rather than the base one.
        /// </summary>
        bool ISettingsServerBaseVm<clConfigIntegration>.HasValidationError
        {
            get { return HasValidationError; }
        }
    }
}
