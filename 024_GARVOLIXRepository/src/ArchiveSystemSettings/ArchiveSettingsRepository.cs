/*
 * Converts archive settings rows to and from their marshal objects and finds the settings that
 * belong to a config server. Get builds a cache key from the server GUID and returns a cache hit
 * directly. On a miss it queries the first row whose config server GUID matches, fills a new
 * marshal object from it and caches it. The two Update overloads map the fields in each direction,
 * resolving linked rows between IDs and GUIDs through base-class helpers.
 */
using System;
using System.Linq;
using GARVOLIX.Repository.Interfaces.ArchiveSystemSettings;
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;

namespace GARVOLIX.Repository.ArchiveSystemSettings
{
    public class ArchiveSettingsRepository : RepositoryBase<ARCHIVE_SETTINGS, MarshalArchiveSettings>,
                                             IArchiveSettingsRepository
    {
        public MarshalArchiveSettings Get(Guid configServerGuid)
        {
            using (GarvolixVmsManager context = GarvolixVmsManager.Get)
            {
                var sConfigServerGuid = configServerGuid.ToString();
                // The key uses the same default GUID text as the query string, e.g.
                // "ArchiveSettingsRepository_Get_" followed by the hyphenated GUID, so each config
                // server has its own entry.
                string key = string.Format("ArchiveSettingsRepository_Get_{0}", configServerGuid);
                MarshalArchiveSettings mArchiveSettings;
                if (_repositoryCache.Get(key, out mArchiveSettings))
                    return mArchiveSettings;

                ARCHIVE_SETTINGS dbArchiveSettings = context.ARCHIVE_SETTINGS.FirstOrDefault(arSett => arSett.CONFIG_SERVER.GUID == sConfigServerGuid);
                // A miss is not cached, so an unknown server GUID queries the database on every
                // call.
                if (dbArchiveSettings == null) 
                    return null;

                mArchiveSettings = CreateMarshalEntity();
                Update(mArchiveSettings, dbArchiveSettings, context);
                _repositoryCache.Put(key, mArchiveSettings);
                return mArchiveSettings;
            }


        }

        public bool IsExist(Guid guid)
        {
            using (GarvolixVmsManager context = GarvolixVmsManager.Get)
            {
                string sGuid = guid.ToString();
                return context.ARCHIVE_SETTINGS.Any(x => x.GUID == sGuid);
            }
        }

        #region MarshalObject-->DbObject converting


        protected override MarshalArchiveSettings CreateMarshalEntity()
        {
            return new MarshalArchiveSettings();
        }

        protected override int GetId(ARCHIVE_SETTINGS dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(ARCHIVE_SETTINGS dbEntity)
        {
            return dbEntity.GUID;
        }

        protected override void Update(MarshalArchiveSettings mEntity, ARCHIVE_SETTINGS dbEntity, GarvolixVmsManager context)
        {            
            // Guid.Parse throws if the stored GUID text is not a valid GUID.
            mEntity.Guid = Guid.Parse(dbEntity.GUID);
            // The row stores only the config server's ID, so its GUID is looked up from that ID.
            mEntity.ConfigServerGuid = GetDbGuid<CONFIG_SERVER>(dbEntity.CONFIG_SERVER_ID, server => server.GUID);
            mEntity.FileStoreDaysLimit = dbEntity.FILE_STORE_DAYS_LIMIT;
        }

        protected override void Update(ARCHIVE_SETTINGS dbEntity, MarshalArchiveSettings mEntity, GarvolixVmsManager context, bool isCreating = false)
        {
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            // mEntity must be a MarshalServerObject or the cast throws; the server comes from
            // Server.Guid, not from ConfigServerGuid, which the read path fills.
            dbEntity.CONFIG_SERVER_ID = GetDbId<CONFIG_SERVER>(((MarshalServerObject)mEntity).Server.Guid, server => server.ID, "GUID");
            dbEntity.FILE_STORE_DAYS_LIMIT = mEntity.FileStoreDaysLimit;
        }

        /// <summary>
        /// No linked data is detached before an archive settings row is removed.
        /// </summary>
        protected override void BeforeRemove(ARCHIVE_SETTINGS dbEntity)
        {
        }

        #endregion
    }
}
