/*
 * Reads and writes the snapshot settings record through a GarvolixVmsManager context and keeps the
 * mapped object in the repository cache under KeyGet. Get serves the cached object when there is
 * one and otherwise maps the lowest-ID row. SaveSnapshotCount and SaveSnapshotInterval each change
 * one column of that row through SaveValue. The Create, Update and Delete overrides call the base
 * and then drop the cached object, so the next Get reads the database again.
 */
using System;
using System.Linq;
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.Repository.Interfaces.ArchiveSystemSettings;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.Repository.ArchiveSystemSettings
{
    /// <summary>
    /// Maps the single SNAPSHOT_SETTINGS row to MarshalSnapshotSettings; the count and interval of
    /// one snapshot source can also be written on their own.
    /// </summary>
    public class SnapshotSettingsRepository : RepositoryBase<SNAPSHOT_SETTINGS, MarshalSnapshotSettings>, ISnapshotSettingsRepository
    {
        /// <summary>
        /// Cache key for the single object Get returns; every write path removes it.
        /// </summary>
        private const string KeyGet = "SnapshotSettingsRepository_Get";

        public MarshalSnapshotSettings Get()
        {
            MarshalSnapshotSettings cached;
            if (_repositoryCache.Get(KeyGet, out cached))
            {
                return cached;
            }

            using (var context = GarvolixVmsManager.Get)
            {
                // The table holds one record; should there be more, the oldest one is used.
                var dbEntity = context.Set<SNAPSHOT_SETTINGS>().OrderBy(s => s.ID).FirstOrDefault();
                // An empty table yields null and nothing is cached, so each Get repeats the query
                // until a row exists.
                if (dbEntity == null)
                {
                    return null;
                }

                var mEntity = CreateMarshalEntity();
                // The row is mapped while the context is still open, and only the finished object
                // is cached.
                Update(mEntity, dbEntity, context);
                _repositoryCache.Put(KeyGet, mEntity);
                return mEntity;
            }
        }

        public void SaveSnapshotCount(MarshalSnapshotTypes type, int count)
        {
            SaveValue(dbEntity =>
            {
                // Example: SaveSnapshotCount(Live, 10) sets LIVE_SNAP_CNT to 10; a type not listed
                // changes no column, though SaveValue still saves and clears the caches.
                switch (type)
                {
                    case MarshalSnapshotTypes.ArchiveLocal:
                        dbEntity.ARCH_SNAP_CNT = count;
                        break;
                    case MarshalSnapshotTypes.ArchiveDevice:
                        dbEntity.DEV_SNAP_CNT = count;
                        break;
                    case MarshalSnapshotTypes.Live:
                        dbEntity.LIVE_SNAP_CNT = count;
                        break;
                }
            });
        }

        public void SaveSnapshotInterval(MarshalSnapshotTypes type, int interval)
        {
            SaveValue(dbEntity =>
            {
                // Same mapping as SaveSnapshotCount, targeting the interval columns.
                switch (type)
                {
                    case MarshalSnapshotTypes.ArchiveLocal:
                        dbEntity.ARCH_SNAP_ITVL = interval;
                        break;
                    case MarshalSnapshotTypes.ArchiveDevice:
                        dbEntity.DEV_SNAP_ITVL = interval;
                        break;
                    case MarshalSnapshotTypes.Live:
                        dbEntity.LIVE_SNAP_ITVL = interval;
                        break;
                }
            });
        }

        public override void Create(MarshalSnapshotSettings mEntity)
        {
            base.Create(mEntity);
            _repositoryCache.Remove(KeyGet);
        }

        public override void Update(MarshalSnapshotSettings mEntity)
        {
            base.Update(mEntity);
            _repositoryCache.Remove(KeyGet);
        }

        public override void Delete(MarshalSnapshotSettings mEntity)
        {
            base.Delete(mEntity);
            _repositoryCache.Remove(KeyGet);
        }

        /// <summary>
        /// Changes the stored record; with no record stored nothing is written (the caller creates
        /// the default record first).
        /// </summary>
        private void SaveValue(Action<SNAPSHOT_SETTINGS> change)
        {
            using (var context = GarvolixVmsManager.Get)
            {
                // Same lowest-ID choice as Get, so the row changed here is the one Get reads.
                var dbEntity = context.Set<SNAPSHOT_SETTINGS>().OrderBy(s => s.ID).FirstOrDefault();
                if (dbEntity == null)
                {
                    return;
                }

                change(dbEntity);
                context.SaveChanges();
                // The row's own cache entry is removed by its Guid, parsed from the stored GUID
                // string.
                _repositoryCache.Remove(Guid.Parse(dbEntity.GUID));
            }

            // Then the cached Get result and the cached lists are dropped so readers see the new
            // value; when no row is stored, the early return skips these steps too.
            _repositoryCache.Remove(KeyGet);
            ClearGetAllCache();
        }

        protected override MarshalSnapshotSettings CreateMarshalEntity()
        {
            // New objects are tied to the current server node from ServerNodeParameters.
            return new MarshalSnapshotSettings(ServerNodeParameters.Instance.CurrentServer);
        }

        protected override int GetId(SNAPSHOT_SETTINGS dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(SNAPSHOT_SETTINGS dbEntity)
        {
            return dbEntity.GUID;
        }

        /// <summary>
        /// Nothing is done before a snapshot settings row is removed.
        /// </summary>
        protected override void BeforeRemove(SNAPSHOT_SETTINGS dbEntity)
        {
        }

        protected override void Update(MarshalSnapshotSettings mEntity, SNAPSHOT_SETTINGS dbEntity, GarvolixVmsManager context)
        {
            mEntity.Guid = Guid.Parse(dbEntity.GUID);
            mEntity.LiveSnapShotCount = dbEntity.LIVE_SNAP_CNT;
            mEntity.LiveSnapShotSecInterval = dbEntity.LIVE_SNAP_ITVL;
            mEntity.LocalArchiveSnapShotCount = dbEntity.ARCH_SNAP_CNT;
            mEntity.LocalArchiveSnapShotSecInterval = dbEntity.ARCH_SNAP_ITVL;
            mEntity.DeviceArchiveSnapShotCount = dbEntity.DEV_SNAP_CNT;
            mEntity.DeviceArchiveSnapShotInterval = dbEntity.DEV_SNAP_ITVL;
        }

        protected override void Update(SNAPSHOT_SETTINGS dbEntity, MarshalSnapshotSettings mEntity, GarvolixVmsManager context, bool isCreating = false)
        {
            // The row ID is looked up from the object's Guid through GetDbId, and the Guid is
            // stored as a string, which the other overload reads back with Guid.Parse.
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            dbEntity.LIVE_SNAP_CNT = mEntity.LiveSnapShotCount;
            dbEntity.LIVE_SNAP_ITVL = mEntity.LiveSnapShotSecInterval;
            dbEntity.ARCH_SNAP_CNT = mEntity.LocalArchiveSnapShotCount;
            dbEntity.ARCH_SNAP_ITVL = mEntity.LocalArchiveSnapShotSecInterval;
            dbEntity.DEV_SNAP_CNT = mEntity.DeviceArchiveSnapShotCount;
            dbEntity.DEV_SNAP_ITVL = mEntity.DeviceArchiveSnapShotInterval;
        }
    }
}
