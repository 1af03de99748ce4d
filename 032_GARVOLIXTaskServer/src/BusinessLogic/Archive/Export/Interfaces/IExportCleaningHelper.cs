namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces
{
    /// <summary>
    /// Helper интерфейс для очистки данных после экспорта.
    /// </summary>
    interface IExportCleaningHelper
    {
        /// <summary>
        /// Чистит временные данные экспорта из кэша экспорта
        /// </summary>
        void CleanTemporaryDirectory();
    }
}
