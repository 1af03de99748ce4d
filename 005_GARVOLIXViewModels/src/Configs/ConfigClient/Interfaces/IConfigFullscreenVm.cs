namespace GARVOLIX.ViewModels.Configs.ConfigClient.Interfaces
{
    /// <summary>
    /// Интерфейс конфигурации полноэкранного режима
    /// </summary>
    public interface IConfigFullscreenVm
    {
        /// <summary>
        /// Отображает, включен необходим режим или нет
        /// </summary>
        bool FullscreenEnabled { get; set; }

        /// <summary>
        /// Интервал бездействия, по истечению которого включается полноэкранный режим
        /// </summary>
        int InactivityInterval { get; set; }

        /// <summary>
        /// Производит инициализацию данных
        /// </summary>
        void Initialization();

        /// <summary>
        /// Отображает, можно ли произвести сохранения
        /// </summary>
        bool CanSave { get; }

        /// <summary>
        /// Производит сохранение изменений
        /// </summary>
        void Save();
    }
}
