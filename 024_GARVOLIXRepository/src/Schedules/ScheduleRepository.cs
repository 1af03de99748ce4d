/*
 * Maps SCHEDULE database rows to MarshalSchedule objects and answers schedule lookups by server,
 * channel and name. Every lookup except HasScheduleWithName first checks _repositoryCache under a
 * key made of the method name plus its argument. On a miss it opens a GarvolixVmsManager context,
 * queries SCHEDULE, fills new marshal objects through the db-to-marshal Update, and stores the
 * result under that key. The overrides below supply creation, id, removal and mapping hooks for
 * RepositoryBase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.Schedule;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.Repository.Schedules {
    public class ScheduleRepository : RepositoryBase<SCHEDULE, MarshalSchedule>, Interfaces.Schedules.IScheduleRepository {
        #region IScheduleRepository Members

        /// <summary>
        /// Builds a map from channel GUID to that channel's schedule, covering only channels whose
        /// device belongs to the given config server. All channels of one schedule share a single
        /// MarshalSchedule instance: a schedule with matching channels A and B yields two entries
        /// pointing at one object. Dictionary.Add throws if the same channel GUID is reached twice.
        /// </summary>
        public Dictionary<Guid, MarshalSchedule> GetChannelsBySchedules(Guid serverGuid) {
            string key = "ScheduleRepository_GetChannelsBySchedules_" + serverGuid;
            Dictionary<Guid, MarshalSchedule> result;
            if (_repositoryCache.Get(key, out result)) {
                return result;
            }

            Dictionary<Guid, MarshalSchedule> toReturn = new Dictionary<Guid, MarshalSchedule>();
            // GUIDs are stored as strings, so the server GUID is compared in Guid.ToString's
            // default hyphenated form against the trimmed stored value.
            string sServerGuid = serverGuid.ToString();
            using (GarvolixVmsManager context = GarvolixVmsManager.Get) {
                IQueryable<SCHEDULE> contextSchedules = context.SCHEDULE.Where(schedule => schedule.CHANNEL.Any()
                            && schedule.CHANNEL.Any(ch => ch != null && ch.DEVICE.CONFIG_SERVER.GUID.Trim() == sServerGuid));

                foreach (SCHEDULE schedule in contextSchedules) {
                    MarshalSchedule marshalSchedule = CreateMarshalEntity();
                    foreach (CHANNEL channel in schedule.CHANNEL.Where(channel => channel != null && channel.DEVICE.CONFIG_SERVER.GUID.Trim() == sServerGuid)) {
                        toReturn.Add(Guid.Parse(channel.GUID), marshalSchedule);
                    }
                    // The entries were added before this call, but they hold the same reference,
                    // so they all see the filled Guid, Name and IsPermanent.
                    Update(marshalSchedule, schedule, context);
                }
                _repositoryCache.Put(key, toReturn);
                return toReturn;
            }
        }

        /// <summary>
        /// True only when the schedule exists and has at least one channel with a record setting
        /// whose RECORD_MODE is 1. An unknown GUID gives false, and that false is cached like a
        /// true.
        /// </summary>
        public bool HasChannelsIdsForScheduleGuid(Guid scheduleId) {
            string key = "ScheduleRepository_HasChannelsIdsForScheduleGuid_" + scheduleId;
            bool result;
            if (_repositoryCache.Get(key, out result)) {
                return result;
            }

            string sGuidSchedule = scheduleId.ToString();
            using (GarvolixVmsManager context = GarvolixVmsManager.Get) {
                SCHEDULE schedule = context.SCHEDULE.FirstOrDefault(sc => sc.GUID == sGuidSchedule && sc.CHANNEL.Any(ch => ch.CHANNEL_RECORD_SETTINGS.Any(rs => rs.RECORD_MODE == 1)));
                bool lResult = schedule != null;

                _repositoryCache.Put(key, lResult);
                return lResult;
            }
        }

        /// <summary>
        /// Matches schedules whose NAME begins with the given prefix; each prefix gets its own
        /// cache entry, read through GetList.
        /// </summary>
        public List<MarshalSchedule> GetScheduleStartWithName(string name) {
            string key = "ScheduleRepository_GetScheduleStartWithName_" + name;
            List<MarshalSchedule> result;
            if (_repositoryCache.GetList(key, out result)) {
                return result;
            }

            using (GarvolixVmsManager context = GarvolixVmsManager.Get) {
                List<MarshalSchedule> toReturn = new List<MarshalSchedule>();
                foreach (SCHEDULE schedule in context.SCHEDULE.Where(sch => sch.NAME.StartsWith(name))) {
                    MarshalSchedule marshalSchedule = CreateMarshalEntity();
                    Update(marshalSchedule, schedule, context);
                    toReturn.Add(marshalSchedule);
                }

                _repositoryCache.Put(key, toReturn);
                return toReturn;
            }
        }

        /// <summary>
        /// Compares names case-insensitively by upper-casing both sides. Nothing is cached, so each
        /// call queries the current data.
        /// </summary>
        public bool HasScheduleWithName(string name) {
            using (GarvolixVmsManager context = GarvolixVmsManager.Get) {
                SCHEDULE schedule = context.SCHEDULE.FirstOrDefault(sch => sch.NAME.ToUpper() == name.ToUpper());
                return schedule != null;
            }
        }
        /// <summary>
        /// Returns the first schedule whose channels include the given channel GUID. When none
        /// does, null is returned and Put is still called with null.
        /// </summary>
        public MarshalSchedule GetScheduleByChannelGuid(Guid channelId) {
            string key = "ScheduleRepository_GetScheduleByChannelGuid_" + channelId;
            MarshalSchedule result;
            if (_repositoryCache.Get(key, out result)) {
                return result;
            }

            string sChannelGuid = channelId.ToString();
            using (GarvolixVmsManager context = GarvolixVmsManager.Get) {
                SCHEDULE schedule = context.SCHEDULE.FirstOrDefault(sc => sc.CHANNEL.Any(ch => ch.GUID == sChannelGuid));
                MarshalSchedule marshalSchedule = null;
                if (schedule != null) {
                    marshalSchedule = CreateMarshalEntity();
                    Update(marshalSchedule, schedule, context);
                }

                _repositoryCache.Put(key, marshalSchedule);
                return marshalSchedule;
            }
        }
        #endregion

        #region Creation methods

        protected override MarshalSchedule CreateMarshalEntity() {
            return new MarshalSchedule();
        }

        #endregion

        #region Get/Set methods

        protected override int GetId(SCHEDULE dbEntity) {
            return dbEntity.ID;
        }

        protected override string GetGuid(SCHEDULE dbEntity) {
            return dbEntity.GUID;
        }

        #endregion

        #region Remove methods

        /// <summary>
        /// Empties the DAILY_SCHEDULE and CHANNEL collections so the row no longer links to daily
        /// schedules or channels when it is removed.
        /// </summary>
        protected override void BeforeRemove(SCHEDULE dbEntity) {
            dbEntity.DAILY_SCHEDULE.Clear();
            dbEntity.CHANNEL.Clear();
        }

        #endregion

        #region Update methods

        protected override void Update(MarshalSchedule mEntity, SCHEDULE dbEntity, GarvolixVmsManager context) {
            mEntity.Guid = Guid.Parse(dbEntity.GUID);
            mEntity.Name = dbEntity.NAME;
            // Only a stored value of 1 means permanent; 0 or any other value maps to false.
            mEntity.IsPermanent = dbEntity.IS_PERMANENT == 1;
        }

        protected override void Update(SCHEDULE dbEntity, MarshalSchedule mEntity, GarvolixVmsManager context, bool isCreating = false) {
            // The integer ID is found from the marshal Guid through GetDbId rather than carried on
            // the marshal object.
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            dbEntity.NAME = mEntity.Name;
            dbEntity.IS_PERMANENT = (short)(mEntity.IsPermanent ? 1 : 0);
        }

        #endregion
    }
}
