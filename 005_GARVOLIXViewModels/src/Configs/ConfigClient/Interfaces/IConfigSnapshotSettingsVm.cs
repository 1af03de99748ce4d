namespace GARVOLIX.ViewModels.Configs.ConfigClient.Interfaces
{
    /// <summary>
    /// Вью-модель конфигурирования автоматического сохранения снимков
    /// </summary>
    public interface IConfigSnapshotSettingsVm
    {
        /// <summary>
        /// Количество снимков
        /// </summary>
        int SnapShotCount { get; set; }

        /// <summary>
        /// Интервал времени
        /// </summary>
        int SnapShotSecInterval { get; set; }

        /// <summary>
        /// Производит инициализацию данных
        /// </summary>
        void Initialization();

        /// <summary>
        /// Отображает, можно ли производить сохранения
        /// </summary>
        bool CanSave { get; }

        /// <summary>
        /// Производит сохранения изменений
        /// </summary>
        void Save();
    }
}
