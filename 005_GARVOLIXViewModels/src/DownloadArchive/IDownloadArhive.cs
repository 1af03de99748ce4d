namespace GARVOLIX.ViewModels.DownloadArchive
{
    /// <summary>
    /// Интерфейс источника архива
    /// LocalArchive - локальный архив
    /// DeviceArchive - архив устройства
    /// </summary>
    public interface IDownloadArhive
    {
        /// <summary>
        /// Запуск выгрузки
        /// </summary>
        /// <param name="info"></param>
        void Start(DownloadArhiveBase info);

        /// <summary>
        /// Признак источника локального архива
        /// </summary>
        bool IsLocalArchive { get; }
    }
}
