/*
 * Maps ALARM_TEMPLATE rows to MarshalTemplate objects, which carry only the GUID and name, on top
 * of the generic repository. It adds three lookups: by name, by the GUID of a linked alarm rule,
 * and by existence. Each lookup first tries the shared repository cache under a key built from the
 * argument, and only on a miss opens a GarvolixVmsManager context, queries, and stores the result.
 * The by-rule list stays cached until ClearGetByAlarmGuidCache removes its key. The base Create,
 * Update and Delete clear only the entity and GetAll keys.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates;
using GARVOLIX.Repository.Interfaces.Alarm.Templates;

#endregion

namespace GARVOLIX.Repository.Alarm.Templates
{
    public class AlarmTemplateRepository: RepositoryBase<ALARM_TEMPLATE, MarshalTemplate>, IAlarmTemplateRepository
    {
        /// <summary>
        /// True when no template has exactly this name; it goes through FindByName, so it uses that
        /// method's cache entry.
        /// </summary>
        public bool CheckUniqueName(string name)
        {
            return FindByName(name) == null;
        }

        public MarshalTemplate FindByName(string name)
        {
            // The key says CheckUniqueName although it holds FindByName results. A template is
            // stored only when found, because a miss returns null before Put, so an unknown name
            // queries the database every time.
            var key = string.Format("{0}_CheckUniqueName_{1}", GetType().Name, name);
            MarshalTemplate marshalObject;
            if (_repositoryCache.Get(key, out marshalObject, false))
            {
                return marshalObject;
            }
            using (var db = GarvolixVmsManager.Get)
            {
                // Takes the first row whose NAME equals the argument, compared as the provider
                // translates the equality.
                var response = db.ALARM_TEMPLATE.FirstOrDefault(at => at.NAME == name);
                if (response == null)
                {
                    return null;
                }
                marshalObject = new MarshalTemplate();
                Update(marshalObject, response, db);
                _repositoryCache.Put(key, marshalObject, false, false);
                return marshalObject;
            }
        }

        public List<MarshalTemplate> GetByAlarmGuid(Guid guid)
        {
            var key = GetByAlarmGuidCacheKey(guid);

            List<MarshalTemplate> resultList;
            if (_repositoryCache.GetList(key, out resultList))
            {
                return resultList;
            }

            resultList = new List<MarshalTemplate>();
            using (var db = GarvolixVmsManager.Get)
            {
                // Both sides are upper-cased, so the match ignores the letter case of the stored
                // rule GUID string; Guid.ToString gives lower-case hex.
                var alarmGuid = guid.ToString().ToUpper();
                // Keeps templates that have at least one linked ALARM_RULE with that GUID; since
                // the filter runs over templates, each template appears once even if several rules
                // match.
                var templateList = db.ALARM_TEMPLATE.Where(at => at.ALARM_RULE.Any(ar => ar.GUID.ToUpper() == alarmGuid)).ToList();
                MarshalTemplate mt;
                
                foreach (var at in templateList)
                {
                    mt = new MarshalTemplate();
                    Update(mt, at, db);
                    resultList.Add(mt);
                }
            }
            // An empty list is cached as well, so a rule with no templates is not requeried until
            // ClearGetByAlarmGuidCache runs.
            _repositoryCache.Put(key, resultList, false);
            return resultList;
        }

        public bool IsExist(Guid guid)
        {
            // Both true and false results are cached under this key; no method shown here removes
            // it.
            var key = string.Format("{0}_IsExist_{1}", GetType().Name, guid);
            bool exists;
            if (_repositoryCache.Get(key, out exists, false))
            {
                return exists;
            }
            using (var db = GarvolixVmsManager.Get)
            {
                var sGuid = guid.ToString();
                // Compares the GUID string as-is, without the upper-casing used in GetByAlarmGuid.
                exists = db.ALARM_TEMPLATE.Any(at => at.GUID == sGuid);
                _repositoryCache.Put(key, exists, false, false);
                return exists;
            }
        }

        public void ClearGetByAlarmGuidCache(Guid guid)
        {
            _repositoryCache.Remove(GetByAlarmGuidCacheKey(guid));
        }

        #region Методы RepositoryBase

        protected override MarshalTemplate CreateMarshalEntity()
        {
            return new MarshalTemplate();
        }

        protected override int GetId(ALARM_TEMPLATE dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(ALARM_TEMPLATE dbEntity)
        {
            return dbEntity.GUID;
        }

        /// <summary>
        /// Empties every rule and trigger link collection on the tracked row, so the base Delete
        /// and ClearTable remove the template with its relations detached in the same SaveChanges.
        /// </summary>
        protected override void BeforeRemove(ALARM_TEMPLATE dbEntity)
        {
            dbEntity.ALARM_TRIGGER_ALARM_CHANNEL.Clear();
            dbEntity.ALARM_TRIGGER_ALARM_EVENT.Clear();
            dbEntity.ALARM_TRIGGER_RECORD_CHANNEL.Clear();
            dbEntity.ALARM_TRIGGER_RECORD_EVENT.Clear();
            dbEntity.ALARM_RULE.Clear();
            dbEntity.ALARM_TRIGGER_OPEN_WINDOW.Clear();
            dbEntity.ALARM_TRIGGER_PRESET_TR_CHANNEL.Clear();
            dbEntity.ALARM_TRIGGER_PRESET_TR_EVENT.Clear();
            dbEntity.ALARM_TRIGGER_SOUND.Clear();
        }

        protected override void Update(MarshalTemplate mEntity, ALARM_TEMPLATE dbEntity, GarvolixVmsManager context)
        {
            // Guid.Parse throws if the stored GUID is null or not a valid GUID string.
            mEntity.Guid = System.Guid.Parse(dbEntity.GUID);
            mEntity.Name = dbEntity.NAME;
        }

        protected override void Update(ALARM_TEMPLATE dbEntity, MarshalTemplate mEntity, GarvolixVmsManager context, bool isCreating = false)
        {
            // The ID comes from the cached GetDbId; an empty GUID gives 0, and so does a GUID with
            // no row.
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            dbEntity.NAME = mEntity.Name;
        }

        #endregion

        #region Внутренние методы

        /// <summary>
        /// Uses a fixed literal prefix instead of GetType().Name, so a subclass would share this
        /// key.
        /// </summary>
        private string GetByAlarmGuidCacheKey(Guid guid)
        {
            return string.Format("AlarmTemplateRepository_GetByAlarmGuid_{0}", guid);
        }

        #endregion
    }
}
