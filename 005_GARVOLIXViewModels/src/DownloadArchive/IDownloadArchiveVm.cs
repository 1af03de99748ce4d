namespace GARVOLIX.ViewModels.DownloadArchive
{
    /// <summary>
    /// Интерфейс окна выгрузки архива
    /// </summary>
    public interface IDownloadArchiveVm
    {
        /// <summary>
        /// Название команды которая открывается
        /// Локальный архив/Архив устройства
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Представление источника архива - Локальный архив
        /// </summary>
        IDownloadArchivePageControlVm LocalArchive { get; }
        /// <summary>
        /// Представление источника архива устройства
        /// </summary>
        IDownloadArchivePageControlVm DeviceArchive { get; }
    }
}
