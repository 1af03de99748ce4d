using System;
using GARVOLIX.Client.ConfigClient.ConfigSettings.Settings.ArchiveTreeSettings;

namespace GARVOLIX.ViewModels.TreeSettingsDialog
{
    /// <summary>
    /// Интерфейс VM контрола выбора параметров дерева
    /// </summary>
    public interface ITreeSettingsDialogVm
    {
        /// <summary>
        /// Инициализация
        /// </summary>
        void Initialization();

        /// <summary>
        /// Изменение настроек
        /// </summary>
        event EventHandler OnApply;

        /// <summary>
        /// Формат отображения имени камеры
        /// </summary>
        ChannelNameFormat ChannelNameFormatSetting { get; }

        /// <summary>
        /// Сценарий построения дерева
        /// </summary>
        TreeBuildingScenario TreeBuildingScenarioSetting { get; }

        /// <summary>
        /// Скорость воспроизведения по умолчанию
        /// </summary>
        int RtspAcceleratedPlaybackValueCurrent { get; set; }

        /// <summary>
        /// Raised in connection with the dialog's initialization. It is separate from OnApply and
        /// carries no settings, so subscribers read the properties above.
        /// </summary>
        event EventHandler OnInitialization;

        /// <summary>
        /// Carries plain EventArgs only, so handlers must read the new values from this VM's
        /// properties.
        /// </summary>
        event EventHandler<System.EventArgs> ApplyNewSettings;

        /// <summary>
        /// Returns the VM to the settings held before the current edit, so a cancelled dialog
        /// leaves nothing applied.
        /// </summary>
        void RestorePrevSettings();
    }
}
