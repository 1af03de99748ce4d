/*
 * Exposes a table name, a Guid lookup returning IMarshalObject, a generic sync record save
 * returning a Guid, and a sync command save through an IRepository of T.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.Repository.Interfaces.Utils;

namespace GARVOLIX.TaskServer.BusinessLogic
{
    interface ISyncDataLogic
    {
        string TableName { get; }

        IMarshalObject GetByGuid(Guid guid);
        Guid SaveSyncRecord<T>(T mEntity)
            where T : class, IMarshalObject;
        void SaveSyncCommand<T, TR>(T mEntity, TR repository)
            where T : class, IMarshalObject
            where TR : class, IRepository<T>;
    }
}
