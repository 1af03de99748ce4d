/*
 * Converts preset-transfer channel triggers of alarm templates between
 * ALARM_TRIGGER_PRESET_TR_CHANNEL rows and MarshalTriggerPresetTransferChannel objects, and serves
 * cached lists of them by template or by channel. Each lookup builds a string cache key and
 * returns the cached list on a hit. On a miss it opens a context, turns each matching row into a
 * marshal object through the row-to-marshal Update, and stores the list under that key. The
 * marshal-to-row Update goes the other way, turning GUIDs back into database ids.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Base;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.PresetTransfer;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerSource;
using GARVOLIX.Repository.Interfaces.Alarm.Templates;

namespace GARVOLIX.Repository.Alarm.Templates
{
    public class TriggerPresetTransferChannelRepository : TriggerRepositoryBase<ALARM_TRIGGER_PRESET_TR_CHANNEL, MarshalTriggerPresetTransferChannel>, ITriggerPresetTransferChannelRepository
    {

        /// <summary>
        /// The template lookup uses this key, so anything that clears the template cache must build
        /// the same text.
        /// </summary>
        protected override string GetByTemplateCacheKey(string templateGuid)
        {
            return "TriggerPresetTransferChannelRepository_GetByTemplate_" + templateGuid;
        }

        public List<MarshalTriggerPresetTransferChannel> GetByTemplate(Guid guid)
        {
            var sTemplateGuid = guid.ToString();
            var sCacheKey = GetByTemplateCacheKey(sTemplateGuid);
            List<MarshalTriggerPresetTransferChannel> lst;

            // A cache hit returns before any context is opened.
            if (_repositoryCache.GetList(sCacheKey, out lst))
                return lst;

            using (var context = GarvolixVmsManager.Get)
            {
                lst = new List<MarshalTriggerPresetTransferChannel>();

                // Rows are matched on the exact string from Guid.ToString(), which is lowercase
                // and hyphenated. Rows without a template are skipped.
                foreach (var channels in context.ALARM_TRIGGER_PRESET_TR_CHANNEL.Where(ata => ata.ALARM_TEMPLATE != null && ata.ALARM_TEMPLATE.GUID == sTemplateGuid))
                {
                    var temp = new MarshalTriggerPresetTransferChannel();
                    Update(temp, channels, context);

                    lst.Add(temp);
                }

                // An empty list is cached too, so a template with no triggers is not queried again
                // while the entry stays in the cache.
                _repositoryCache.Put(sCacheKey, lst, false);

                return lst;
            }
        }

        public List<MarshalTriggerPresetTransferChannel> GetByChannel(Guid channelGuid)
        {
            // The key puts the Guid straight into the text, which gives the same lowercase
            // hyphenated form as the ToString used in the query below.
            var sCacheKey = "TriggerPresetTransferChannelRepository_GetByChannel_" + channelGuid;
            List<MarshalTriggerPresetTransferChannel> lst;

            if (_repositoryCache.GetList(sCacheKey, out lst))
                return lst;

            using (var context = GarvolixVmsManager.Get)
            {
                var sChannelGuid = channelGuid.ToString();
                lst = new List<MarshalTriggerPresetTransferChannel>();

                // Rows whose CHANNEL is null are left out, so Update below can read
                // dbEntity.CHANNEL.GUID.
                foreach (var channels in context.ALARM_TRIGGER_PRESET_TR_CHANNEL.Where(ata => ata.CHANNEL != null && ata.CHANNEL.GUID == sChannelGuid))
                {
                    var temp = new MarshalTriggerPresetTransferChannel();
                    Update(temp, channels, context);

                    lst.Add(temp);
                }

                _repositoryCache.Put(sCacheKey, lst, false);

                return lst;
            }
        }

        public void DeleteConfigClient(Guid configClientGuid)
        {
        }

        protected override MarshalTriggerPresetTransferChannel CreateMarshalEntity()
        {
            return new MarshalTriggerPresetTransferChannel();
        }

        protected override int GetId(ALARM_TRIGGER_PRESET_TR_CHANNEL dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(ALARM_TRIGGER_PRESET_TR_CHANNEL dbEntity)
        {
            return dbEntity.GUID;
        }

        protected override void BeforeRemove(ALARM_TRIGGER_PRESET_TR_CHANNEL dbEntity)
        {
        }

        /// <summary>
        /// The caller must pass a Source that is a MarshalTriggerChannelSource and Parameters that
        /// are MarshalTriggerPresetTransferParameters. Otherwise the cast throws, or the "as" gives
        /// null and the assignment fails.
        /// </summary>
        protected override void Update(MarshalTriggerPresetTransferChannel mEntity, ALARM_TRIGGER_PRESET_TR_CHANNEL dbEntity, GarvolixVmsManager context)
        {
            mEntity.Guid = Guid.Parse(dbEntity.GUID);

            // The template GUID comes from the stored ALARM_TEMPLATE_ID, while the channel GUID is
            // read from the loaded CHANNEL navigation.
            mEntity.TemplateGuid = GetDbGuid<ALARM_TEMPLATE>(dbEntity.ALARM_TEMPLATE_ID, template => template.GUID);
            ((MarshalTriggerChannelSource)mEntity.Source).ChannelGuid = Guid.Parse(dbEntity.CHANNEL.GUID);

            var parameters = mEntity.Parameters as MarshalTriggerPresetTransferParameters;
            parameters.SelectedPtzTourNumber = dbEntity.SELECTED_PTZ_TOUR_NUMBER;
            // Type is fixed here, whatever the object held before.
            mEntity.Type = TemplateTriggerType.PresetTransferChannel;
        }

        protected override void Update(ALARM_TRIGGER_PRESET_TR_CHANNEL dbEntity, MarshalTriggerPresetTransferChannel mEntity, GarvolixVmsManager context, bool isCreating = false)
        {
            // The row id is taken from the marshal Guid before the GUID column is written.
            dbEntity.ID = GetDbId(mEntity.Guid);

            dbEntity.GUID = mEntity.Guid.ToString();
            // The template and channel GUIDs are turned into foreign-key ids by matching on the
            // "GUID" column.
            dbEntity.ALARM_TEMPLATE_ID = GetDbId<ALARM_TEMPLATE>(mEntity.TemplateGuid, template => template.ID, "GUID");
            dbEntity.CHANNEL_ID = GetDbId<CHANNEL>(((MarshalTriggerChannelSource)mEntity.Source).ChannelGuid, channel => channel.ID, "GUID");

            var parameters = mEntity.Parameters as MarshalTriggerPresetTransferParameters;
            // Only the PTZ tour number is stored for this trigger type.
            dbEntity.SELECTED_PTZ_TOUR_NUMBER = parameters.SelectedPtzTourNumber;
        }
    }
}
