/*
 * Exposes the session information record through RepositoryBase, with GetFirst returning the first
 * SESSION_INFO row as a SessionInfo. The cache holds one unkeyed item, so once that item is loaded
 * GetFirst serves it without touching the database.
 */
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.SystemMaintenance;
using GARVOLIX.Repository.Interfaces.SystemMaintenance;
using System;
using System.Linq;

namespace GARVOLIX.Repository.SystemMaintenance
{
    public class SessionInfoRepository : RepositoryBase<SESSION_INFO, SessionInfo>, ISessionInfoRepository
    {

        #region Public methods
        public SessionInfo GetFirst()
        {
            SessionInfo cashedItem = _repositoryCache.Get();

            // A cached null cannot be told apart from an empty cache, so when the table has no
            // rows every call queries the database again.
            if (cashedItem != null)
            {
                return cashedItem;
            }

            using (GarvolixVmsManager context = GarvolixVmsManager.Get)
            {
                // FirstOrDefault is used with no ordering, so when there are several rows this
                // code does not fix which one is returned.
                SESSION_INFO databaseEntity = context.SESSION_INFO.FirstOrDefault();

                if (databaseEntity != null)
                {
                    SessionInfo result = CreateMarshalEntity();
                    Update(result, databaseEntity, context);
                    _repositoryCache.Put(result);
                    return result;
                }
                _repositoryCache.Put(null);
                return null;
            }
        }
        #endregion

        #region RepositoryBase
        protected override SessionInfo CreateMarshalEntity()
        {
            return new SessionInfo();
        }

        protected override int GetId(SESSION_INFO dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(SESSION_INFO dbEntity)
        {
            return dbEntity.GUID;
        }

        protected override void BeforeRemove(SESSION_INFO dbEntity)
        {
        }

        protected override void Update(SessionInfo mEntity, SESSION_INFO dbEntity, GarvolixVmsManager context)
        {
            mEntity.Guid = Guid.Parse(dbEntity.GUID);
            mEntity.StartTime = dbEntity.START_TIME;
            mEntity.StopTime = dbEntity.STOP_TIME;
            mEntity.LastLogTime = dbEntity.LAST_LOG_TIME;
        }

        protected override void Update(SESSION_INFO dbEntity, SessionInfo mEntity, GarvolixVmsManager context, bool isCreating = false)
        {
            // The row's ID comes from the base GetDbId lookup on the GUID, while the start, stop
            // and last-log times are copied unchanged in both directions.
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            dbEntity.START_TIME = mEntity.StartTime;
            dbEntity.STOP_TIME = mEntity.StopTime;
            dbEntity.LAST_LOG_TIME = mEntity.LastLogTime;
        }
        #endregion
    }
}
