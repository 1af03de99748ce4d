/*
 * Converts CHANNEL_RECORD_SETTINGS rows to and from MarshalChannelRecordSettings objects and finds
 * the settings of a channel by the channel's GUID. The lookup is cached in _repositoryCache under
 * a key made from a method prefix plus the channel GUID. On a cache miss it uses a private Update
 * overload that takes the channel GUID from the caller instead of resolving it from CHANNEL_ID.
 * The object-to-row Update resolves the row and channel keys from GUIDs and writes the enum and
 * size fields back.
 */
using System;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.Data;
using GARVOLIX.Repository.Interfaces.Devices;
using GARVOLIX.Repository.Utils;
using GARVOLIX.Utils;

namespace GARVOLIX.Repository.Devices
{
    public class ChannelRecordSettingsRepository : RepositoryBase<CHANNEL_RECORD_SETTINGS, MarshalChannelRecordSettings>, IChannelRecordSettingsRepository
    {
        public MarshalChannelRecordSettings GetByChannelGuid(Guid channelGuid)
        {
            string key = "ChannelRecordSettingsRepository_GetByChannelGuid_" + channelGuid;
            MarshalChannelRecordSettings cached;
            if (_repositoryCache.Get(key, out cached, false))
            {
                return cached;
            }
            else
            {
                using (var ctx = GarvolixVmsManager.Get)
                {
                    var sChannelGuid = channelGuid.ToString();
                    // The query requires a linked CHANNEL row, so settings without a channel are
                    // never found here.
                    var dbCRS = ctx.CHANNEL_RECORD_SETTINGS.FirstOrDefault(crs => crs.CHANNEL != null && crs.CHANNEL.GUID == sChannelGuid);

                    MarshalChannelRecordSettings mCRS = null;
                    if (dbCRS != null)
                    {
                        mCRS = CreateMarshalEntity();
                        Update(mCRS, dbCRS, channelGuid, ctx);
                    }

                    // mCRS is stored even when it is null, so a channel without settings is also
                    // recorded under its key.
                    _repositoryCache.Put(key, mCRS, false);

                    return mCRS;
                }
            }
        }

        protected override MarshalChannelRecordSettings CreateMarshalEntity()
        {
            return new MarshalChannelRecordSettings();
        }

        protected override int GetId(CHANNEL_RECORD_SETTINGS dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(CHANNEL_RECORD_SETTINGS dbEntity)
        {
            return dbEntity.GUID;
        }

        protected override void BeforeRemove(CHANNEL_RECORD_SETTINGS dbEntity)
        {
        }

        /// <summary>
        /// Same mapping as the override below, but the channel GUID is already known from the
        /// query, so no second lookup by CHANNEL_ID is needed.
        /// </summary>
        private void Update(MarshalChannelRecordSettings mEntity, CHANNEL_RECORD_SETTINGS dbEntity, Guid channelGuid, GarvolixVmsManager context)
        {
            mEntity.Guid = Guid.Parse(dbEntity.GUID);
            mEntity.RecordStreamType = dbEntity.REC_STREAMTYPE_ID;
            mEntity.ChannelGuid = channelGuid;
            // The integer is cast to RecordMode unchecked, so a stored number with no named member
            // still passes through unchanged.
            mEntity.RecordMode = (RecordMode)dbEntity.RECORD_MODE;
            mEntity.RecordingPacketSize = dbEntity.PACKAGE_SIZE;
        }

        protected override void Update(MarshalChannelRecordSettings mEntity, CHANNEL_RECORD_SETTINGS dbEntity, GarvolixVmsManager context)
        {
            mEntity.Guid = Guid.Parse(dbEntity.GUID);
            mEntity.RecordStreamType = dbEntity.REC_STREAMTYPE_ID;
            // The channel GUID is resolved from the numeric CHANNEL_ID by reading the GUID of that
            // CHANNEL row.
            mEntity.ChannelGuid = GetDbGuid(dbEntity.CHANNEL_ID, (CHANNEL channel) => channel.GUID);
            mEntity.RecordMode = (RecordMode)dbEntity.RECORD_MODE;
            mEntity.RecordingPacketSize = dbEntity.PACKAGE_SIZE;
        }

        protected override void Update(CHANNEL_RECORD_SETTINGS dbEntity, MarshalChannelRecordSettings mEntity, GarvolixVmsManager context, bool isCreating = false)
        {
            // A new row gets ID 0, so no lookup by GUID is made for a row that does not exist yet;
            // otherwise the ID is resolved from the object's Guid.
            dbEntity.ID = isCreating ? 0 : GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            dbEntity.REC_STREAMTYPE_ID = mEntity.RecordStreamType;
            // The object's ChannelGuid is matched against the GUID column of CHANNEL to get the
            // numeric foreign key.
            dbEntity.CHANNEL_ID = GetDbId(mEntity.ChannelGuid, (CHANNEL channel) => channel.ID, "GUID");
            // The enum is written back as its integer value, the reverse of the cast used when
            // reading.
            dbEntity.RECORD_MODE = (int)mEntity.RecordMode;
            dbEntity.PACKAGE_SIZE = mEntity.RecordingPacketSize;
        }
    }
}
