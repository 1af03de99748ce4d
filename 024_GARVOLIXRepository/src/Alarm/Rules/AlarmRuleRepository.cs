/*
 * Reads and writes alarm rules, turning ALARM_RULE rows into MarshalAlarmRule objects and back
 * through the overridden Update pair that the base repository calls. The query methods each build
 * a cache key from their argument, return the cached answer when there is one, and otherwise query
 * the database and store the answer, empty or false answers included. The SetSchedule overloads
 * change rule schedules, save, and then drop the cached per-schedule answers so that GetBySchedule
 * and IsScheduleUsedInRules run their queries again. Rule and template GUIDs are mostly compared
 * upper-cased, so stored text in either case matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Enums;
using GARVOLIX.Repository.Interfaces.Alarm.Alarms;
using GARVOLIX.Repository.Linq;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates;

namespace GARVOLIX.Repository.Alarm.Rules
{
    public class AlarmRuleRepository : RepositoryBase<ALARM_RULE, MarshalAlarmRule>, IAlarmRuleRepository
    {
        public bool IsScheduleUsedInRules(Guid scheduleId)
        {
            string cacheKey = "AlarmRuleRepository_IsScheduleUsedInRules_" + scheduleId;
            bool result;

            // A cached false is returned like a cached true. A rule made active later is seen only
            // after this key is dropped, which the SetSchedule overloads do.
            if (_repositoryCache.Get(cacheKey, out result, false))
                return result;

            using (var db = GarvolixVmsManager.Get)
            {
                result = false;

                // When no schedule has this Guid, the result stays false, and that false is cached
                // too.
                var schedule = db.SCHEDULE.FirstOrDefault(sch => sch, scheduleId, "GUID");

                if (schedule != null)
                {
                    // Only a rule in Active mode counts. A rule in any other mode that points at
                    // this schedule still gives false.
                    var rule = db.ALARM_RULE
                        .FirstOrDefault(rule1 =>
                                        rule1.SCHEDULE_ID == schedule.ID &&
                                        rule1.ALARM_RULE_MODE_ID == (int)MarshalAlarmRuleMode.Active);

                    result = rule != null;
                }

                _repositoryCache.Put(cacheKey, result, false, false);
            }

            return result;
        }
        
        /// <summary>
        /// Points every alarm rule at the one schedule. Each rule's cache entry and the per-schedule
        /// answers are dropped so later reads see the new schedule.
        /// </summary>
        public void SetSchedule(Guid scheduleId)
        {
            using (var db = GarvolixVmsManager.Get)
            {
                foreach (var entity in db.ALARM_RULE)
                {
                    // The same target schedule id is looked up on each pass of the loop and
                    // written into every rule row.
                    entity.SCHEDULE_ID =
                        GetDbId<SCHEDULE>(scheduleId,
                                          schedule => schedule.ID,
                                          "GUID");

                    _repositoryCache.Remove(entity.GUID);
                }

                db.SaveChanges();
                // The rules' schedules changed, so the per-schedule answers are dropped too.
                _repositoryCache.RemoveByContainsKey("AlarmRuleRepository_GetBySchedule_");
                _repositoryCache.RemoveByContainsKey("AlarmRuleRepository_IsScheduleUsedInRules_");
            }
        }

        public void SetSchedule(Guid alarmRuleGuid, Guid scheduleGuid)
        {
            using (var db = GarvolixVmsManager.Get)
            {                
                // The rule's Guid is upper-cased and compared with the upper-cased stored GUID, so
                // a stored value in either case matches.
                var scheduleGuidStr = alarmRuleGuid.ToString().ToUpper();
                var alarmRule =
                    db.ALARM_RULE
                    .FirstOrDefault(rule => rule.GUID.ToUpper() == scheduleGuidStr);

                // When no rule matches, nothing is changed, but the save still runs and the
                // per-schedule caches are still cleared.
                if (alarmRule != null)
                {
                    alarmRule.SCHEDULE_ID =
                        GetDbId<SCHEDULE>(scheduleGuid,
                                          schedule => schedule.ID,
                                          "GUID");

                    // The rule's own cache entry is dropped, and so are the per-schedule answers
                    // of GetBySchedule and IsScheduleUsedInRules, which the move changes.
                    _repositoryCache.Remove(alarmRuleGuid);
                }

                db.SaveChanges();
                _repositoryCache.RemoveByContainsKey("AlarmRuleRepository_GetBySchedule_");
                _repositoryCache.RemoveByContainsKey("AlarmRuleRepository_IsScheduleUsedInRules_");
            }
        }

        /// <summary>
        /// Returns true when the name is free, meaning no rule with a different GUID has the same
        /// name ignoring case. For example, with rule "Door" stored under GUID A, ("door", A) gives
        /// true and ("door", B) gives false.
        /// </summary>
        public bool HasAlarmWithName(string name, Guid guid)
        {
            using (var db = GarvolixVmsManager.Get)
            {
                var upperName = name == null ? null : name.ToUpper();
                var sameNameAlarm = db.ALARM_RULE.Where(sch => sch.NAME.ToUpper() == upperName);
                // The given Guid is compared in its plain ToString form, not upper-cased as in the
                // other lookups.
                var sGuid = guid.ToString();

                var result =
                    sameNameAlarm
                    .FirstOrDefault(c => c.GUID != sGuid);

                return result == null;
            }
        }

        public List<MarshalAlarmRule> GetByDeviceWithRecording(Guid deviceGuid)
        {
            var cacheKey = "AlarmRuleRepository_GetByDeviceWithRecording_" + deviceGuid;
            List<MarshalAlarmRule> result;
            if (_repositoryCache.Get(cacheKey, out result, false))
                return result;

            result = new List<MarshalAlarmRule>();

            using (var db = GarvolixVmsManager.Get)
            {
                var sDeviceGuid = deviceGuid.ToString();
                // A rule matches when the device feeds it through an input source or through a
                // detection source's channel, and at least one of its templates has a
                // record-channel or record-event trigger. The rule's mode is not checked here.
                var rules = from al in db.ALARM_RULE
                            where (al.ALARM_SOURCE_INPUT.Any(asi => asi.DEVICE.GUID == sDeviceGuid) ||
                                   al.ALARM_SOURSE_DETECTION.Any(asi => asi.CHANNEL.DEVICE.GUID == sDeviceGuid)) &&
                                  (al.ALARM_TEMPLATE.Any(at => at.ALARM_TRIGGER_RECORD_CHANNEL.Any() || at.ALARM_TRIGGER_RECORD_EVENT.Any()))
                            select al;

                foreach (var rule in rules)
                {
                    var mRule = CreateMarshalEntity();
                    Update(mRule, rule, db);
                    result.Add(mRule);
                }

                _repositoryCache.Put(cacheKey, result, false);
            }

            return result;
        }

        public bool IsActiveTrigger(Guid channelGuid)
        {
            var cacheKey = "AlarmRuleRepository_IsActiveTrigger_" + channelGuid;
            bool result;
            if (_repositoryCache.Get(cacheKey, out result, false))
                return result;

            using (var db = GarvolixVmsManager.Get)
            {
                var sChannelGuid = channelGuid.ToString();
                // Any mode other than Disable counts as active, so Active and every further mode
                // value both pass.
                var alarmModeDisable = (int)MarshalAlarmRuleMode.Disable;
                //o Активирован тригер «запись по событиям» в каналах
                var checkChannelEventRecord = db.ALARM_RULE.Any(al =>
                                                                al.ALARM_RULE_MODE_ID != alarmModeDisable &&
                                                                al.ALARM_SOURSE_DETECTION.Any(asi => asi.CHANNEL.GUID == sChannelGuid) &&
                                                                al.ALARM_TEMPLATE.Any(at =>
                                                                     at.ALARM_TRIGGER_RECORD_EVENT.Any()));

                //o Активирован тригер «запись по каналам»
                var checkChannelRecord = db.ALARM_RULE.Any(al =>
                                                                al.ALARM_RULE_MODE_ID != alarmModeDisable &&
                                                                al.ALARM_TEMPLATE.Any(at =>
                                                                     at.ALARM_TRIGGER_RECORD_CHANNEL.Any(t => t.CHANNEL.GUID == sChannelGuid)));

                result = (checkChannelEventRecord || checkChannelRecord);
                _repositoryCache.Put(cacheKey, result, false, false);
            }

            return result;
        }


        public List<MarshalAlarmRule> GetByTemplate(Guid templateId)
        {                      
            var cacheKey = "AlarmRuleRepository_GetByTemplate_" + templateId;

            List<MarshalAlarmRule> result;
            // This lookup uses GetList rather than the Get that the single-value methods use.
            if (_repositoryCache.GetList(cacheKey, out result))
                return result;

            result = new List<MarshalAlarmRule>();

            using (var db = GarvolixVmsManager.Get)
            {
                var templateGuid = templateId.ToString().ToUpper();
                // A rule is listed once if any of its linked templates has this GUID, ignoring
                // case.
                var rules = db.ALARM_RULE.Where(ar => ar.ALARM_TEMPLATE.Any(at => at.GUID.ToUpper() == templateGuid));

                foreach (var rule in rules)
                {
                    var mEntity = new MarshalAlarmRule();
                    Update(mEntity, rule, db);
                    result.Add(mEntity);
                }
            }

            // The list is cached after the context is closed, and an empty list is cached as well.
            _repositoryCache.Put(cacheKey, result, false);

            return result;
        }

        public List<MarshalAlarmRule> GetBySchedule(Guid guid)
        {
            var cacheKey = "AlarmRuleRepository_GetBySchedule_" + guid;
            List<MarshalAlarmRule> result;
            if (_repositoryCache.GetList(cacheKey, out result))
                return result;

            result = new List<MarshalAlarmRule>();

            using (var db = GarvolixVmsManager.Get)
            {
                var guidStr = guid.ToString().ToUpper();
                // An unknown schedule Guid leaves the list empty. The empty list is cached until a
                // SetSchedule call clears the GetBySchedule keys.
                var schedule = db.SCHEDULE.FirstOrDefault(sch => sch.GUID.ToUpper() == guidStr);

                if (schedule != null)
                {
                    var scheduleId = schedule.ID;
                    var alarms = db.ALARM_RULE.Where(ar => ar.SCHEDULE_ID == scheduleId);

                    foreach (var rule in alarms)
                    {
                        var mEntity = new MarshalAlarmRule();
                        Update(mEntity, rule, db);
                        result.Add(mEntity);
                    }
                }
            }

            _repositoryCache.Put(cacheKey, result, false);

            return result;
        }

        protected override MarshalAlarmRule CreateMarshalEntity()
        {
            return new MarshalAlarmRule();
        }

        protected override int GetId(ALARM_RULE dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(ALARM_RULE dbEntity)
        {
            return dbEntity.GUID;
        }

        /// <summary>
        /// Empties the rule's template links and its external, detection and input source links,
        /// leaving the rule with no such links.
        /// </summary>
        protected override void BeforeRemove(ALARM_RULE dbEntity)
        {
            dbEntity.ALARM_TEMPLATE.Clear();
            dbEntity.ALARM_SOURCE_EXTERNAL.Clear();
            dbEntity.ALARM_SOURSE_DETECTION.Clear();
            dbEntity.ALARM_SOURCE_INPUT.Clear();
        }

        protected override void Update(MarshalAlarmRule mEntity, ALARM_RULE dbEntity, GarvolixVmsManager context)
        {
            // Guid.Parse throws if the stored GUID is not valid Guid text.
            mEntity.Guid = Guid.Parse(dbEntity.GUID);
            mEntity.SheduleGuid = GetDbGuid<SCHEDULE>(dbEntity.SCHEDULE_ID, s => s.GUID);

            mEntity.Name = dbEntity.NAME;
            // Mode and Type are cast from their stored ids without a range check. Templates are
            // not filled in by this direction.
            mEntity.Mode = (MarshalAlarmRuleMode)dbEntity.ALARM_RULE_MODE_ID;
            mEntity.Type = (MarshalAlarmEventType)dbEntity.ALARM_TYPE_ID;
        }

        protected override void Update(ALARM_RULE dbEntity, MarshalAlarmRule mEntity, GarvolixVmsManager context, bool isCreating = false)
        {
            // The row id is taken from the existing row with this Guid through GetDbId, and the
            // schedule Guid is turned into its row id the same way.
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            dbEntity.SCHEDULE_ID = GetDbId<SCHEDULE>(mEntity.SheduleGuid, schedule => schedule.ID, "GUID"); 

            dbEntity.NAME = mEntity.Name;
            dbEntity.ALARM_RULE_MODE_ID = (int)mEntity.Mode;
            dbEntity.ALARM_TYPE_ID = (int)mEntity.Type;

            // The query stays deferred until the ToList below. It throws if Templates is null.
            var guids = mEntity.Templates.Select(t => t.Guid.ToString().ToUpper());
            dbEntity.ALARM_TEMPLATE.Clear();



            // The old links are replaced by every stored template whose upper-cased GUID is among
            // the rule's template Guids. A Guid with no stored template is left out without an
            // error. For example, the Guids {A, B} with only A stored link just A.
            dbEntity.ALARM_TEMPLATE = context.ALARM_TEMPLATE
                .Where(t => guids.Contains(t.GUID.ToUpper())).ToList();
        }
    }
}
