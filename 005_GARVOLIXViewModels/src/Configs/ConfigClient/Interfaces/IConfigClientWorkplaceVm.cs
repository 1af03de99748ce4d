using GARVOLIX.ViewModels.ProgressCommands;

namespace GARVOLIX.ViewModels.Configs.ConfigClient.Interfaces
{
    /// <summary>
    /// Вью-модель для конфигурирования рабочего места
    /// </summary>
    public interface IConfigClientWorkplaceVm : ITabHeader
    {
        /// <summary>
        /// Вью-модель конфигурирования текущего рабочего места
        /// </summary>
        IConfigCurrentWorkplaceVm ConfigCurrentWorkplaceVm { get; }

        /// <summary>
        /// Вью-модель конфигурирования автовхода в систему
        /// </summary>
        IConfigAutoLoginVm ConfigAutoLoginVm { get; }

        /// <summary>
        /// Вью-модель конфигурирования полноэкранного режима
        /// </summary>
        IConfigFullscreenVm ConfigFullscreenVm { get; }

        /// <summary>
        /// Вью-модель для конфигурирования звуков уведомления
        /// </summary>
        IConfigAlarmSoundsVm ConfigAlarmSoundsVm { get; }

        /// <summary>
        /// Вью-модель для конфигурирования темы оформления стиля
        /// </summary>
        IConfigDisplayedThemeVm ConfigDisplayedThemeVm { get; }       

        /// <summary>
        /// Производит инициализацию данных
        /// </summary>
        void Initialization();

        /// <summary>
        /// Команда для сохранения всех данных
        /// </summary>
        AsyncProgressCommand SaveCommand { get; }
    }
}
