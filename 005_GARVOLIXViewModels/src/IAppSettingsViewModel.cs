using GARVOLIX.ViewModels.AppMenuItems;

namespace GARVOLIX.ViewModels
{
    /// <summary>
    /// Окно настроек из всех групп конфигурирования.
    /// </summary>
    public interface IAppSettingsViewModel
    {
        /// <summary>
        /// Показывает вкладку mainTab и в ней дочернюю вкладку с индексом childIndexTab.
        /// </summary>
        void Activate(AppSettingTabs mainTab, int childIndexTab = 0);

        /// <summary>
        /// Пересчитывает доступность вкладок по правам текущего пользователя.
        /// </summary>
        void UpdateUserSecurityOperations();
    }
}
