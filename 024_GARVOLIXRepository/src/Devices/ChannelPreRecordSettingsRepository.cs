/*
 * Maps pre-record settings rows (bitrate, duration, enabled flag, owning channel) to and from
 * their marshal objects, and finds the settings for one channel with a cached lookup.
 * GetByChannelGuid checks the repository cache first. On a miss it queries the database, fills a
 * fresh marshal object through the private Update overload and puts the outcome in the cache, null
 * included. The protected overrides supply RepositoryBase with the ID and Guid accessors and with
 * both copy directions.
 */
using System;
using System.Data.Entity;
using System.Linq;
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.Repository.Interfaces.Devices;

namespace GARVOLIX.Repository.Devices
{
    public class ChannelPreRecordSettingsRepository : RepositoryBase<CHANNEL_PRERECORD_SETTINGS, MarshalChannelPreRecordSettings>, IChannelPreRecordSettingsRepository
    {
        #region Implementation of IChannelPreRecordSettingsRepository

        public MarshalChannelPreRecordSettings GetByChannelGuid(Guid channelGuid)
        {
            // The key joins a fixed prefix with the channel Guid's text, so each channel gets its
            // own cache entry.
            var cacheKey = "ChannelPreRecordSettingsRepository_GetByChannelGuid_" + channelGuid;
            MarshalChannelPreRecordSettings result;
            if (_repositoryCache.Get(cacheKey, out result))
            {
                return result;
            }

            using (var context = GarvolixVmsManager.Get)
            {
                var sChannelGuid = channelGuid.ToString();
                // The Guid is turned into a string outside the lambda, so the query compares the
                // CHANNEL's GUID text against a plain string value; rows with no CHANNEL are
                // skipped.
                var cps = context.CHANNEL_PRERECORD_SETTINGS.FirstOrDefault(crs => crs.CHANNEL != null && (crs.CHANNEL.GUID == sChannelGuid));

                MarshalChannelPreRecordSettings mcps = null;

                if (cps != null)
                {
                    var marshalCps = CreateMarshalEntity();
                    // Uses the overload that takes the already known channelGuid, so ChannelGuid
                    // is not looked up again from CHANNEL_ID.
                    Update(marshalCps, cps, channelGuid, context);
                    mcps = marshalCps;
                }

                // Put is called even when mcps is null, so the "no settings for this channel"
                // outcome is stored under the key as well.
                _repositoryCache.Put(cacheKey, mcps);

                return mcps;
            }
        }

        #endregion

        protected override MarshalChannelPreRecordSettings CreateMarshalEntity()
        {
            return new MarshalChannelPreRecordSettings();
        }

        protected override int GetId(CHANNEL_PRERECORD_SETTINGS dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(CHANNEL_PRERECORD_SETTINGS dbEntity)
        {
            return dbEntity.GUID;
        }

        protected override void BeforeRemove(CHANNEL_PRERECORD_SETTINGS dbEntity)
        {

        }

        private void Update(MarshalChannelPreRecordSettings mEntity, CHANNEL_PRERECORD_SETTINGS dbEntity, Guid channelGuid, GarvolixVmsManager context)
        {
            // Same mapping as the override below, except that ChannelGuid comes from the caller;
            // IS_ENABLED counts as true only when it is 1, so 0, 2 or -1 all give false.
            mEntity.Guid = Guid.Parse(dbEntity.GUID);
            mEntity.ChannelGuid = channelGuid;
            mEntity.Bitrate = dbEntity.BITRATE;
            mEntity.Duration = dbEntity.DURATION;
            mEntity.IsEnabled = dbEntity.IS_ENABLED == 1;
        }

        protected override void Update(MarshalChannelPreRecordSettings mEntity, CHANNEL_PRERECORD_SETTINGS dbEntity, GarvolixVmsManager context)
        {
            mEntity.Guid = Guid.Parse(dbEntity.GUID);
            mEntity.ChannelGuid = GetDbGuid<CHANNEL>(dbEntity.CHANNEL_ID, channel => channel.GUID);
            mEntity.Bitrate = dbEntity.BITRATE;
            mEntity.Duration = dbEntity.DURATION;
            mEntity.IsEnabled = dbEntity.IS_ENABLED == 1;
        }

        protected override void Update(CHANNEL_PRERECORD_SETTINGS dbEntity, MarshalChannelPreRecordSettings mEntity, GarvolixVmsManager context, bool isCreating = false)
        {
            // When creating, ID is left at 0 rather than resolved; otherwise the existing row's ID
            // is looked up from the marshal Guid.
            dbEntity.ID = isCreating ? 0 : GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            dbEntity.CHANNEL_ID =
                GetDbId<CHANNEL>(mEntity.ChannelGuid, channel => channel.ID);
            dbEntity.BITRATE = mEntity.Bitrate;
            dbEntity.DURATION = mEntity.Duration;
            // Writes the flag back as exactly 1 or 0, the value the reading side tests for.
            dbEntity.IS_ENABLED = (short)(mEntity.IsEnabled ? 1 : 0);
        }
    }
}
