/*
 * Reads and updates the streams-settings row: whether the main and additional streams are selected
 * and how many cells are open. Get returns the cached object when present; otherwise it loads the
 * first row, builds a settings object for the current server node and caches it. Each Save method
 * edits one column of the first row, saves, and then clears the cache so the next Get reloads.
 * Flags are stored as shorts, 1 for true and 0 for false.
 */
using System;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.Repository.Interfaces.StreamsSettings;
using GARVOLIX.Repository.Utils;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.Data;

namespace GARVOLIX.Repository.StreamsSettings
{
    public class StreamsSettingsRepository : RepositoryBase<STREAMS_SETTINGS, MarshalStreamsSettings>, IStreamsSettingsRepository
    {
        #region Methods

        public MarshalStreamsSettings Get()
        {
            var mSettings = _repositoryCache.Get();
            if (mSettings != null)
            {
                return mSettings;
            }

            using (var context = GarvolixVmsManager.Get)
            {
                var dbEntity = context.STREAMS_SETTINGS.FirstOrDefault();
                // With no row, null is cached. Because a null from the cache counts as a miss, the
                // table is queried again on the next call.
                MarshalStreamsSettings result = null;
                if (dbEntity != null)
                {
                    var marshalStreamsSettings = new MarshalStreamsSettings(ServerNodeParameters.Instance.CurrentServer);
                    Update(marshalStreamsSettings, dbEntity, context);

                    result = marshalStreamsSettings;
                }

                _repositoryCache.Put(result, false);
                return result;
            }
        }

        public void SaveSelectMainStream(bool flag)
        {
            using (var context = GarvolixVmsManager.Get)
            {
                // First() throws InvalidOperationException when the table is empty, so every Save
                // method needs the row to exist.
                var dbStreams = context.STREAMS_SETTINGS.First();
                dbStreams.SELECT_MAIN_STREAM = (short)(flag ? 1 : 0);

                context.SaveChanges();
            }

            // The cache is cleared only after SaveChanges returns; if saving throws, the old
            // cached object stays.
            _repositoryCache.Remove();
        }

        public void SaveSelectAdditionalStream(bool flag)
        {
            using (var context = GarvolixVmsManager.Get)
            {
                var dbStreams = context.STREAMS_SETTINGS.First();
                dbStreams.SELECT_ADDITIONAL_STREAM = (short)(flag ? 1 : 0);

                context.SaveChanges();
            }

            _repositoryCache.Remove();
        }

        public void SaveNumberOpenCells(int count)
        {
            using (var context = GarvolixVmsManager.Get)
            {
                var dbStreams = context.STREAMS_SETTINGS.First();
                // The count is written as given, with no range check here.
                dbStreams.NUMBER_OPEN_CELLS = count;

                context.SaveChanges();
            }

            _repositoryCache.Remove();
        }

        protected override MarshalStreamsSettings CreateMarshalEntity()
        {
            return new MarshalStreamsSettings(ServerNodeParameters.Instance.CurrentServer);
        }

        protected override void BeforeRemove(STREAMS_SETTINGS dbEntity)
        {
        }

        protected override int GetId(STREAMS_SETTINGS dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(STREAMS_SETTINGS dbEntity)
        {
            return dbEntity.GUID;
        }

        protected override void Update(MarshalStreamsSettings mEntity, STREAMS_SETTINGS dbEntity, GarvolixVmsManager context)
        {
            mEntity.Guid = Guid.Parse(dbEntity.GUID);
            // Only a stored 1 reads as true; any other value, such as 2, reads as false.
            mEntity.SelectMainStream = dbEntity.SELECT_MAIN_STREAM == 1;
            mEntity.SelectAdditionalStream = dbEntity.SELECT_ADDITIONAL_STREAM == 1;
            mEntity.NumberOpenCells = dbEntity.NUMBER_OPEN_CELLS;
        }

        protected override void Update(STREAMS_SETTINGS dbEntity, MarshalStreamsSettings mEntity, GarvolixVmsManager context, bool isCreating = false)
        {
            // ID is resolved from the Guid through GetDbId, while GUID holds the Guid's string
            // form.
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            dbEntity.SELECT_MAIN_STREAM = (short)(mEntity.SelectMainStream ? 1 : 0);
            dbEntity.SELECT_ADDITIONAL_STREAM = (short)(mEntity.SelectAdditionalStream ? 1 : 0);
            dbEntity.NUMBER_OPEN_CELLS = mEntity.NumberOpenCells;
        }

        #endregion
    }
}
