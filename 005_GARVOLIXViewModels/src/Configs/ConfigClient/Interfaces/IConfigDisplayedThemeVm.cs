using GARVOLIX.ViewModels.Helpers;

namespace GARVOLIX.ViewModels.Configs.ConfigClient.Interfaces
{
    /// <summary>
    /// Представление темы оформления
    /// </summary>
    public interface IConfigDisplayedThemeVm
    {
        /// <summary>
        /// Наименование и ключ выбранной темы
        /// </summary>
        AsyncObservableCollection<string> Themes { get; }

        /// <summary>
        /// Производит инициализацию данных
        /// </summary>
        void Initialization();

        /// <summary>
        /// Отображает, применены ли изменения
        /// </summary>
        bool CanSave { get; }

        /// <summary>
        /// Произвести сохранение
        /// </summary>
        void Save();
    }
}
