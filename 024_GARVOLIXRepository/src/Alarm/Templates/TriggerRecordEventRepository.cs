/*
 * Converts record-event alarm triggers between ALARM_TRIGGER_RECORD_EVENT rows and
 * MarshalTriggerRecordEvent objects for TriggerRepositoryBase. GetByTemplate checks the repository
 * cache by template GUID. On a miss it loads the matching rows, maps each with the row-to-marshal
 * Update and caches the list. The two Update overloads copy the template link and the post-record
 * settings in opposite directions, storing the post-record flag as a 1/0 short column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Base;
using GARVOLIX.Repository.Interfaces.Alarm.Templates;
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Records;

namespace GARVOLIX.Repository.Alarm.Templates
{
    public class TriggerRecordEventRepository : TriggerRepositoryBase<ALARM_TRIGGER_RECORD_EVENT, MarshalTriggerRecordEvent>, ITriggerRecordEventRepository
    {
        protected override string GetByTemplateCacheKey(string templateGuid)
        {
            // The prefix separates these cached lists from the preset-transfer trigger lists,
            // which are keyed by the same template GUID.
            return "TriggerRecordEventRepository_GetByTemplate_" + templateGuid;
        }

        public List<MarshalTriggerRecordEvent> GetByTemplate(Guid guid)
        {
            string sTemplateGuid = guid.ToString();

            // Check Cache
            string sCacheKey = GetByTemplateCacheKey(sTemplateGuid);

            List<MarshalTriggerRecordEvent> lTriggers;
            // On a hit the cached list is returned and the database is not queried.
            if (_repositoryCache.GetList(sCacheKey, out lTriggers))
            {
                return lTriggers;
            }

            using (GarvolixVmsManager vmsEntities = GarvolixVmsManager.Get)
            {
                // Hae kaikki template id:n mukaan
                List<MarshalTriggerRecordEvent> lFinalLists = new List<MarshalTriggerRecordEvent>();
                // Only rows whose linked template's GUID text equals guid.ToString() are read.
                // Rows with no template are dropped by the null check before the comparison.
                foreach (ALARM_TRIGGER_RECORD_EVENT dbTrigger in vmsEntities.ALARM_TRIGGER_RECORD_EVENT.Where(ata => ata.ALARM_TEMPLATE != null && ata.ALARM_TEMPLATE.GUID == sTemplateGuid))
                {
                    MarshalTriggerRecordEvent mTrigger = new MarshalTriggerRecordEvent();
                    Update(mTrigger, dbTrigger, vmsEntities);

                    lFinalLists.Add(mTrigger);
                }

                // Anna data takaisin
                _repositoryCache.Put(sCacheKey, lFinalLists, false);
                // The list was cached just before returning, even when empty, so repeated calls
                // for this template reuse it.
                return lFinalLists;
            }
        }

        public void DeleteConfigClient(Guid configClientGuid)
        {
        }

        #region ITriggerRepository<MarshalTriggerRecordEvent> Members

        protected override MarshalTriggerRecordEvent CreateMarshalEntity()
        {
            return new MarshalTriggerRecordEvent();
        }
        
        protected override int GetId(ALARM_TRIGGER_RECORD_EVENT dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(ALARM_TRIGGER_RECORD_EVENT dbEntity)
        {
            return dbEntity.GUID;
        }

        protected override void BeforeRemove(ALARM_TRIGGER_RECORD_EVENT dbEntity)
        {
        }

        protected override void Update(MarshalTriggerRecordEvent mEntity, ALARM_TRIGGER_RECORD_EVENT dbEntity,
            GarvolixVmsManager context)
        {
            mEntity.Guid = Guid.Parse(dbEntity.GUID);

            #region Base

            // Template
            mEntity.TemplateGuid = GetDbGuid<ALARM_TEMPLATE>(dbEntity.ALARM_TEMPLATE_ID,
                template => template.GUID);

            #endregion

            #region Parameters

            // If Parameters is not a MarshalTriggerRecordParameters, this cast yields null and the
            // following assignments throw.
            MarshalTriggerRecordParameters lMarshalEventParameters = mEntity.Parameters as MarshalTriggerRecordParameters;

            // Only the value 1 reads as true, so a stored 0 and a stored 2 both become false. The
            // write path only ever stores 1 or 0.
            lMarshalEventParameters.IsPostRecord = dbEntity.IS_POST_RECORD == 1;
            lMarshalEventParameters.PostRecordSecond = dbEntity.POST_RECORD_SECOND;

            #endregion

            // Type is fixed to RecordEvent regardless of the row contents.
            mEntity.Type = TemplateTriggerType.RecordEvent;
        }

        protected override void Update(ALARM_TRIGGER_RECORD_EVENT dbEntity, MarshalTriggerRecordEvent mEntity,
            GarvolixVmsManager context, bool isCreating = false)
        {
            // ID comes from the base lookup on the marshal Guid before the GUID text is written.
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();

            #region Base

            // Template
            dbEntity.ALARM_TEMPLATE_ID =
                GetDbId<ALARM_TEMPLATE>(mEntity.TemplateGuid, template => template.ID, "GUID");

            #endregion

            #region Parameters

            MarshalTriggerRecordParameters lMarshalEventParameters = mEntity.Parameters as MarshalTriggerRecordParameters;

            // Maps the flag to 1 or 0, so true stores 1, which matches the == 1 test on read.
            dbEntity.IS_POST_RECORD = (short)(lMarshalEventParameters.IsPostRecord ? 1 : 0);
            dbEntity.POST_RECORD_SECOND = lMarshalEventParameters.PostRecordSecond;

            #endregion

        }

        #endregion
    }
}
