using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export
{
    /// <summary>
    /// Предоставляет методы для очистки места экспорта и временной папки экспорта от некорректно созданных файлов.
    /// </summary>
    internal class ExportCleaningHelper : IExportCleaningHelper
    {
        /// <summary>
        /// Осуществляет очистку временной папки экспорта от всех файлов.
        /// </summary>
        public void CleanTemporaryDirectory()
        {
            Utils.Logger.Logger.Debug(Resource.ExportCleaningHelper_ClearingTemporaryExportDirectory);
            var tempDirectoryPath = ServerNodeParameters.Instance.TempPackDirectory;
            // Only the contents are removed and the temporary directory itself is kept; errors go
            // to the log instead of being thrown, so clean-up never fails the caller.
            FileSystemHelper.DeleteDirectoryContent(tempDirectoryPath, 2, error => Utils.Logger.Logger.Error(error));
            Utils.Logger.Logger.Debug(Resource.ExportCleaningHelper_ClearingTemporaryExportDirectoryComplete);
        }
    }
}
