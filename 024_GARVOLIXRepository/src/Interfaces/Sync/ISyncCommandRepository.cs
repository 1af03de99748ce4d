using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Sync;
using GARVOLIX.Repository.Interfaces.Utils;

namespace GARVOLIX.Repository.Interfaces.Sync
{
    /// <summary>
    /// Репозиторий команд синхронизации
    /// </summary>
    public interface ISyncCommandRepository : IRepository<MarshalSyncCommand>
    {
        /// <summary>
        /// Inserts or updates one command or a batch.
        /// </summary>
        void CreateOrUpdate(MarshalSyncCommand mEntity);
        void CreateOrUpdate(IEnumerable<MarshalSyncCommand> list);

        List<MarshalSyncCommand> GetByObjectIds(List<Guid> objectIds);

        /// <summary>
        /// Возвращает все ожидающие обработки команды (успешные или не успешные в прошлом)
        /// Ключ - идентификатор сервера для обработки. Значение - список отправляемых команд и удаляемых команд для этого сервера.
        /// </summary>
        Dictionary<string, List<MarshalSyncCommand>> GetWaitingSyncRecord(int maxCount = 100);

        /// <summary>
        /// Возвращает данные для отправки на сервер
        /// </summary>
        /// <param name="minDateCreate">После этой даты</param>
        /// <param name="maxCount">Максимальное число вовзращаемых записей</param>
        List<MarshalSyncCommand> GetSyncObjectsSendToServer(DateTime minDateCreate, int maxCount = 100);
        /// <summary>
        /// Returns a creation date, taking a lower time bound.
        /// </summary>
        DateTime GetLastCreateRecordDate(DateTime minDateTime);
        MarshalSyncCommand GetLastSuccessCommand();
        /// <summary>
        /// Returns a single command, unlike the list reads above.
        /// </summary>
        MarshalSyncCommand GetFirstErrorCommand();
        int GetCount();
        /// <summary>
        /// Removes commands tied to the given string server id.
        /// </summary>
        void RemoveCommandsFromServer(string serverId);
    }
}
