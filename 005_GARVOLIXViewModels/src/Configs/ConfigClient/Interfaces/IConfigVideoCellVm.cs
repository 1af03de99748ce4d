using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.ProgressCommands;

namespace GARVOLIX.ViewModels.Configs.ConfigClient.Interfaces
{
    /// <summary>
    /// Вью-модель для конфигурирования ячейки видео
    /// </summary>
    public interface IConfigVideoCellVm : ITabHeader
    {
        /// <summary>
        /// Вью-модель конфигурирования ячейки видео
        /// </summary>
        IConfigCellVideoVm ConfigCellVideoVm { get; }

        /// <summary>
        /// Вью-модель для конфигурирования выбора потока видео
        /// </summary>
        IConfigStreamSettingsVm ConfigStreamSettingsVm { get; }

        /// <summary>
        /// Вью-модель конфигурирования звука ячейки видео
        /// </summary>
        IConfigSoundSettingsVm ConfigSoundSettingsVm { get; }

        /// <summary>
        /// Вью-модель конфигурирования горячих клавиш для ячейки видео
        /// </summary>
        IConfigHotkeysCellVideoVm ConfigHotkeysCellVideoVm { get; }

        /// <summary>
        /// Вью-модель конфигурирования автоматического сохранения снимков
        /// </summary>
        IConfigSnapshotSettingsVm ConfigSnapshotSettingsVm { get; }

        /// <summary>
        /// Производит инициализацию данных
        /// </summary>
        void Initialization();

        /// <summary>
        /// Команда для применения изменений вью-моделей
        /// </summary>
        AsyncProgressCommand SaveCommand { get; }
    }
}
