/*
 * Maps ALARM_SOURCE_EXTERNAL rows, each linking an alarm rule to a user, to and from
 * MarshalAlarmSourceExternal objects, and adds lookups on top of RepositoryBase. Each lookup opens
 * its own GarvolixVmsManager context and converts every matching row through the row-to-object
 * Update override. The lookups by alarm rule and by user keep results in the shared
 * _repositoryCache under a method prefix plus the GUID, while the search for a user's other
 * sources always reads the database. The object-to-row Update turns GUIDs back into numeric keys.
 */
using System;
using System.Linq;
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources;
using GARVOLIX.Repository.Interfaces.Alarm.Alarms;

namespace GARVOLIX.Repository.Alarm.Rules
{
    public class AlarmSourceExternalRepository : RepositoryBase<ALARM_SOURCE_EXTERNAL, MarshalAlarmSourceExternal>, IAlarmSourceExternalRepository
    {
        public MarshalAlarmSourceExternal GetByAlarmGuid(Guid alarmId)
        {
            // For example, an alarm GUID g gives the key
            // "AlarmSourceExternalRepository_GetByAlarmGuid_" followed by g in its default
            // lowercase hyphenated form.
            string key = "AlarmSourceExternalRepository_GetByAlarmGuid_" + alarmId;
            MarshalAlarmSourceExternal cached;
            if (_repositoryCache.Get(key, out cached, false))
            {
                return cached;
            }
            else
            {
                using (var context = GarvolixVmsManager.Get)
                {
                    // The rule GUID is compared as an exact string with the default Guid format,
                    // with no upper-casing as in the user lookups below.
                    var sAlarmId = alarmId.ToString();
                    var rule = context.ALARM_SOURCE_EXTERNAL.FirstOrDefault(s => s.ALARM_RULE != null && s.ALARM_RULE.GUID == sAlarmId);
                    // A miss returns before Put, so it is not cached and the next call queries
                    // again.
                    if (rule == null)
                        return null;

                    var mAlarmSource = new MarshalAlarmSourceExternal();
                    Update(mAlarmSource, rule, context);
                    _repositoryCache.Put(key, mAlarmSource, false);

                    return mAlarmSource;
                }
            }
        }

        /// <summary>
        /// Найти все другие источники тревог с той же учетной записью пользователя
        /// </summary>
        /// <param name="mSource">Источник тревоги</param>
        public System.Collections.Generic.List<MarshalAlarmSourceExternal> GetTwiceSources(MarshalAlarmSourceExternal mSource)
        {
            var result = new System.Collections.Generic.List<MarshalAlarmSourceExternal>();

            using (var context = GarvolixVmsManager.Get)
            {
                // The source's own GUID is excluded so that only other rows of the same user are
                // returned.
                var guidString = mSource.Guid.ToString();
                // Both sides are upper-cased, so stored user GUIDs match whatever their letter
                // case.
                var userGuidString = mSource.UserGuid.ToString().ToUpper();

                var entities = context.ALARM_SOURCE_EXTERNAL.Where(s => s.GUID != guidString && s.USERS.GUID.ToUpper() == userGuidString);

                foreach (var entity in entities)
                {
                    var marshalEntity = new MarshalAlarmSourceExternal();
                    Update(marshalEntity, entity, context);
                    result.Add(marshalEntity);
                }
            }

            return result;
        }

        public System.Collections.Generic.List<MarshalAlarmSourceExternal> GetByUserGuid(Guid guid)
        {
            string key = "AlarmSourceExternalRepository_GetByUserGuid_" + guid;
            System.Collections.Generic.List<MarshalAlarmSourceExternal> cached;
            if (_repositoryCache.GetList(key, out cached))
            {
                return cached;
            }
            else
            {
                var result = new System.Collections.Generic.List<MarshalAlarmSourceExternal>();
                using (var context = GarvolixVmsManager.Get)
                {
                    var sGuid = guid.ToString().ToUpper();
                    // The list is stored even when empty, so a later call for a user without
                    // sources is served from the cache.
                    var entities = context.ALARM_SOURCE_EXTERNAL.Where(ase => ase.USERS.GUID.ToUpper() == sGuid);

                    foreach (var entity in entities)
                    {
                        var marshalEntity = new MarshalAlarmSourceExternal();
                        Update(marshalEntity, entity, context);
                        result.Add(marshalEntity);
                    }

                    _repositoryCache.Put(key, result, false);
                }

                return result;
            }
        }

        protected override MarshalAlarmSourceExternal CreateMarshalEntity()
        {
            return new MarshalAlarmSourceExternal();
        }

        protected override int GetId(ALARM_SOURCE_EXTERNAL dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(ALARM_SOURCE_EXTERNAL dbEntity)
        {
            return dbEntity.GUID;
        }

        /// <summary>
        /// Each row must have its ALARM_RULE and USERS references set, or the reads below throw
        /// NullReferenceException; a GUID string that does not parse makes Guid.Parse throw
        /// FormatException.
        /// </summary>
        protected override void Update(MarshalAlarmSourceExternal mEntity, ALARM_SOURCE_EXTERNAL dbEntity, GarvolixVmsManager context)
        {
            mEntity.Guid = Guid.Parse(dbEntity.GUID);
            mEntity.AlarmRuleGuid = Guid.Parse(dbEntity.ALARM_RULE.GUID);
            mEntity.UserGuid = Guid.Parse(dbEntity.USERS.GUID);
        }

        protected override void Update(ALARM_SOURCE_EXTERNAL dbEntity, MarshalAlarmSourceExternal mEntity, GarvolixVmsManager context, bool isCreating = false)
        {
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            // The rule key is found by matching the rule's GUID column against the object's
            // AlarmRuleGuid.
            dbEntity.ALARM_RULE_ID = GetDbId(mEntity.AlarmRuleGuid, (ALARM_RULE rule) => rule.ID, "GUID");
            // The user is read through a second context opened here, separate from the context
            // argument.
            using (var ctx = GarvolixVmsManager.Get)
            {
                var userGuid = mEntity.UserGuid.ToString().ToUpper();
                // First throws InvalidOperationException when no user has this GUID, so the
                // object's UserGuid must name an existing user.
                dbEntity.USER_ID = ctx.USERS.First(u => u.GUID.ToUpper() == userGuid).ID;
            }
        }

        protected override void BeforeRemove(ALARM_SOURCE_EXTERNAL dbEntity)
        {
            // Only the navigation reference to the user is cleared; the user row itself is not
            // touched here.
            dbEntity.USERS = null;
        }
    }
}
