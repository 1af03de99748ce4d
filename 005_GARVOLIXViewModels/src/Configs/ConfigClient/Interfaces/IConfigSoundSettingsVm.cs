namespace GARVOLIX.ViewModels.Configs.ConfigClient.Interfaces
{
    /// <summary>
    /// Вью-модель конфигурирования звука в ячейке видео
    /// </summary>
    public interface IConfigSoundSettingsVm
    {
        /// <summary>
        /// Отображает, производится ли звук от всех ячеек
        /// </summary>
        bool IsSoundFromAllCells { get; set; }

        /// <summary>
        /// Отображает, можно ли сохранять настройки
        /// </summary>
        bool CanSave { get; }

        /// <summary>
        /// Производит инициализацию данных
        /// </summary>
        void Initialization();

        /// <summary>
        /// Произвести сохранения
        /// </summary>
        void Save();
    }
}
