/*
 * Reads alarm source detection rows and turns them into marshal objects that carry the row GUID,
 * its alarm rule GUID and its channel GUID, and maps those objects back to rows by resolving GUIDs
 * to database ids. The single-item and per-channel lookups first check the repository cache under
 * a key built from a method prefix plus the GUID, and store the mapped result after a database
 * hit. Every read opens its own context and maps each row through the entity-to-marshal Update
 * while that context is still open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Repository.Interfaces.Utils;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources;
using GARVOLIX.Data;
using GARVOLIX.Repository.Interfaces.Alarm.Alarms;

namespace GARVOLIX.Repository.Alarm.Rules
{
    /// <summary>
    /// Supplies the entity-specific hooks the base repository calls: creating an empty marshal
    /// object, reading id and GUID, mapping in both directions, and preparing a row for removal.
    /// </summary>
    public class AlarmSourceDetectionRepository : RepositoryBase<ALARM_SOURSE_DETECTION, MarshalAlarmSourceDetection>, IAlarmSourceDetectionRepository
    {
        public MarshalAlarmSourceDetection GetByAlarmGuid(Guid alarmId)
        {
            var cacheKey = "AlarmSourceDetectionRepository_GetByAlarmGuid_" + alarmId;
            MarshalAlarmSourceDetection cacheResult;
            // A cache hit returns at once without opening a database context.
            if (this._repositoryCache.Get(cacheKey, out cacheResult, false))
                return cacheResult;

            using (var context = GarvolixVmsManager.Get)
            {
                // GUIDs are stored as text, so the query compares against the default lowercase
                // hyphenated form of the Guid.
                string sAlarmId = alarmId.ToString();

                // The null check on ALARM_RULE skips rows with no rule; if several rows share the
                // rule, only the first one found is returned.
                var result = context.ALARM_SOURSE_DETECTION.FirstOrDefault(rule => rule.ALARM_RULE != null && rule.ALARM_RULE.GUID == sAlarmId);

                // A miss is not cached, so repeated lookups for an unknown alarm query the
                // database every time.
                if (result == null)
                    return null;

                var mResult = new MarshalAlarmSourceDetection();
                this.Update(mResult, result, context);

                this._repositoryCache.Put(cacheKey, mResult, false);
                return mResult;


            }

        }
        /// <summary>
        /// Returns the other sources on the same channel as the given source, leaving out the
        /// source itself by GUID; unlike the other lookups it never touches the cache.
        /// </summary>
        public List<MarshalAlarmSourceDetection> GetTwiceSources(MarshalAlarmSourceDetection mSource)
        {
            List<MarshalAlarmSourceDetection> mSources = new List<MarshalAlarmSourceDetection>();

            using (var context = GarvolixVmsManager.Get)
            {
                string guidString = mSource.Guid.ToString();
                string channelGuidString = mSource.GuidChannel.ToString();
                IQueryable<ALARM_SOURSE_DETECTION> sources = context.ALARM_SOURSE_DETECTION.Where(s => s.GUID != guidString && s.CHANNEL.GUID == channelGuidString);
                // The query runs while the context is open, and Update reads the ALARM_RULE and
                // CHANNEL navigation properties of each row.
                foreach (var source in sources)
                {
                    var mSourceItem = new MarshalAlarmSourceDetection();
                    this.Update(mSourceItem, source, context);
                    mSources.Add(mSourceItem);
                }
                return mSources;
            }
        }

        public List<MarshalAlarmSourceDetection> GetByChannelGuid(Guid guid)
        {
            var cacheKey = "AlarmSourceDetectionRepository_GetByChannelGuid_" + guid;
            List<MarshalAlarmSourceDetection> cacheResult;
            // Uses the list variant of the cache; the store below caches empty lists too, so a
            // channel with no sources is not queried again while its entry is held.
            if (this._repositoryCache.GetList(cacheKey, out cacheResult))
                return cacheResult;

            using (var context = GarvolixVmsManager.Get)
            {
                string sGuid = guid.ToString();

                var result = context.ALARM_SOURSE_DETECTION.Where(s => s.CHANNEL.GUID == sGuid);
                var mResultList = new List<MarshalAlarmSourceDetection>();
                foreach (var dbSource in result)
                {
                    var mSource = new MarshalAlarmSourceDetection();
                    this.Update(mSource, dbSource, context);
                    mResultList.Add(mSource);
                }

                this._repositoryCache.Put(cacheKey, mResultList, false);
                return mResultList;


            }

        }

        public MarshalAlarmSourceDetection GetSecurityByChannelGuid(Guid guid)
        {
            var cacheKey = "AlarmSourceDetectionRepository_GetSecurityByChannelGuid_" + guid;
            MarshalAlarmSourceDetection cacheResult;
            if (this._repositoryCache.Get(cacheKey, out cacheResult, false))
                return cacheResult;

            using (var context = GarvolixVmsManager.Get)
            {
                string sGuid = guid.ToString();

                // Picks the first source on the channel whose rule has ALARM_TYPE_ID 4.
                var result = context.ALARM_SOURSE_DETECTION.FirstOrDefault(s => s.CHANNEL.GUID == sGuid && s.ALARM_RULE.ALARM_TYPE_ID == 4);

                if (result == null)
                    return null;

                var mResult = new MarshalAlarmSourceDetection();
                this.Update(mResult, result, context);

                this._repositoryCache.Put(cacheKey, mResult, false);
                return mResult;


            }

        }

        protected override MarshalAlarmSourceDetection CreateMarshalEntity()
        {
            return new MarshalAlarmSourceDetection();
        }

        protected override int GetId(ALARM_SOURSE_DETECTION dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(ALARM_SOURSE_DETECTION dbEntity)
        {
            return dbEntity.GUID;
        }

        protected override void Update(MarshalAlarmSourceDetection mEntity, ALARM_SOURSE_DETECTION dbEntity,
            GarvolixVmsManager context)
        {
            // Guid.Parse throws if a stored GUID string is malformed, and the rule and channel
            // references must be non-null for the next two lines.
            mEntity.Guid = Guid.Parse(dbEntity.GUID);
            mEntity.AlarmRuleGuid = Guid.Parse(dbEntity.ALARM_RULE.GUID);
            mEntity.GuidChannel = Guid.Parse(dbEntity.CHANNEL.GUID);
        }

        protected override void Update(ALARM_SOURSE_DETECTION dbEntity, MarshalAlarmSourceDetection mEntity,
            GarvolixVmsManager context, bool isCreating = false)
        {
            // Resolves the database id from the marshal GUID instead of trusting any id on the
            // marshal side.
            dbEntity.ID = this.GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            // Foreign keys are found by matching the GUID column of the rule and channel tables.
            dbEntity.ALARM_RULE_ID = this.GetDbId<ALARM_RULE>(mEntity.AlarmRuleGuid, rule => rule.ID, "GUID");
            dbEntity.CHANNEL_ID = this.GetDbId<CHANNEL>(mEntity.GuidChannel, channel => channel.ID, "GUID");
        }

        protected override void BeforeRemove(ALARM_SOURSE_DETECTION dbEntity)
        {
            // Clears the channel navigation reference on the row before it is removed.
            dbEntity.CHANNEL = null;
        }
    }
}
