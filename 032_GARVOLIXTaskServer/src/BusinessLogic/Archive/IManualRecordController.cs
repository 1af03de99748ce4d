using System;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive
{
    /// <summary>
    /// Контроллер ручной записи архива
    /// </summary>
    public interface IManualRecordController
    {
        /// <summary>
        /// Запустить заись
        /// </summary>
        void StartRecord();

        /// <summary>
        /// Остановить запись
        /// </summary>
        void StopRecord(Guid userGuid);

        /// <summary>
        /// Проверить идет ли в данный момент запись
        /// </summary>
        /// <returns>true если идет запись</returns>
        bool IsRecorded();
    }
}
