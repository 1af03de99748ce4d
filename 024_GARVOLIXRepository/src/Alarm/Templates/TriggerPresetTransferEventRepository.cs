/*
 * Converts preset-transfer alarm triggers between ALARM_TRIGGER_PRESET_TR_EVENT rows and
 * MarshalTriggerPresetTransferEvent objects for TriggerRepositoryBase. GetByTemplate serves a
 * template's triggers from the repository cache. Only on a miss does it query the database, map
 * each row with the row-to-marshal Update and cache the list. The marshal-to-row Update copies the
 * other way and turns the template GUID back into its numeric ID. In both directions the selected
 * PTZ tour number is the only parameter carried.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Base;
using GARVOLIX.Repository.Interfaces.Alarm.Templates;
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.PresetTransfer;

namespace GARVOLIX.Repository.Alarm.Templates
{
    public class TriggerPresetTransferEventRepository : TriggerRepositoryBase<ALARM_TRIGGER_PRESET_TR_EVENT, MarshalTriggerPresetTransferEvent>, ITriggerPresetTransferEventRepository
    {
        /// <summary>
        /// Prefixing the repository name keeps this key distinct from other repositories that key
        /// their lists by the same template GUID.
        /// </summary>
        protected override string GetByTemplateCacheKey(string templateGuid)
        {
            return "TriggerPresetTransferEventRepository_GetByTemplate_" + templateGuid;
        }

        public List<MarshalTriggerPresetTransferEvent> GetByTemplate(Guid guid)
        {
            string sTemplateGuid = guid.ToString();

            // Check Cache
            string sCacheKey = GetByTemplateCacheKey(sTemplateGuid);

            List<MarshalTriggerPresetTransferEvent> lTriggers;
            // A cache hit returns the stored list without opening a database context.
            if (_repositoryCache.GetList(sCacheKey, out lTriggers))
            {
                return lTriggers;
            }

            using (GarvolixVmsManager vmsEntities = GarvolixVmsManager.Get)
            {
                // Hae kaikki template id:n mukaan
                List<MarshalTriggerPresetTransferEvent> lFinalLists = new List<MarshalTriggerPresetTransferEvent>();
                // Rows without a linked template are skipped, and the GUID column is compared as
                // text with guid.ToString(), the lowercase hyphenated form. Mapping runs inside
                // the loop while the context is still open.
                foreach (ALARM_TRIGGER_PRESET_TR_EVENT dbTrigger in vmsEntities.ALARM_TRIGGER_PRESET_TR_EVENT.Where(ata => ata.ALARM_TEMPLATE != null && ata.ALARM_TEMPLATE.GUID == sTemplateGuid))
                {
                    MarshalTriggerPresetTransferEvent mTrigger = new MarshalTriggerPresetTransferEvent();
                    Update(mTrigger, dbTrigger, vmsEntities);

                    lFinalLists.Add(mTrigger);
                }

                // Anna data takaisin
                _repositoryCache.Put(sCacheKey, lFinalLists, false);
                // An empty list is cached too, so a template with no triggers also stops reaching
                // the database.
                return lFinalLists;
            }
        }

        public void DeleteConfigClient(Guid configClientGuid)
        {
        }

        #region ITriggerRepository<MarshalTriggerPresetTransferEvent> Members

        protected override MarshalTriggerPresetTransferEvent CreateMarshalEntity()
        {
            return new MarshalTriggerPresetTransferEvent();
        }
        
        protected override int GetId(ALARM_TRIGGER_PRESET_TR_EVENT dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(ALARM_TRIGGER_PRESET_TR_EVENT dbEntity)
        {
            return dbEntity.GUID;
        }

        protected override void BeforeRemove(ALARM_TRIGGER_PRESET_TR_EVENT dbEntity)
        {
        }

        protected override void Update(MarshalTriggerPresetTransferEvent mEntity, ALARM_TRIGGER_PRESET_TR_EVENT dbEntity,
            GarvolixVmsManager context)
        {
            // Guid.Parse throws on malformed GUID text, which aborts the whole GetByTemplate load.
            mEntity.Guid = Guid.Parse(dbEntity.GUID);

            #region Base

            // Template
            mEntity.TemplateGuid = GetDbGuid<ALARM_TEMPLATE>(dbEntity.ALARM_TEMPLATE_ID,
                template => template.GUID);

            #endregion

            #region Parameters

            // Expects Parameters to already be a MarshalTriggerPresetTransferParameters. With any
            // other type the as-cast gives null and the next line throws NullReferenceException.
            MarshalTriggerPresetTransferParameters lMarshalEventParameters = mEntity.Parameters as MarshalTriggerPresetTransferParameters;

            lMarshalEventParameters.SelectedPtzTourNumber = dbEntity.SELECTED_PTZ_TOUR_NUMBER;

            #endregion

            mEntity.Type = TemplateTriggerType.PresetTransferEvent;
        }

        protected override void Update(ALARM_TRIGGER_PRESET_TR_EVENT dbEntity, MarshalTriggerPresetTransferEvent mEntity,
            GarvolixVmsManager context, bool isCreating = false)
        {
            // ID is resolved from the marshal Guid by the base class, and GUID is then written
            // back in the same text form.
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();

            #region Base

            // Template
            dbEntity.ALARM_TEMPLATE_ID =
                GetDbId<ALARM_TEMPLATE>(mEntity.TemplateGuid, template => template.ID, "GUID");

            #endregion

            #region Parameters

            // The same cast rule as in the read path applies here.
            MarshalTriggerPresetTransferParameters lMarshalEventParameters = mEntity.Parameters as MarshalTriggerPresetTransferParameters;

            dbEntity.SELECTED_PTZ_TOUR_NUMBER = lMarshalEventParameters.SelectedPtzTourNumber;

            #endregion

        }

        #endregion
    }
}
