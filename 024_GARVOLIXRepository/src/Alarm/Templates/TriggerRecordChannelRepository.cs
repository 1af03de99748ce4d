/*
 * Converts record-channel triggers of alarm templates between ALARM_TRIGGER_RECORD_CHANNEL rows
 * and MarshalTriggerRecordChannel objects, and returns cached lists of them by template or by
 * channel. Both lookups check the repository cache under a string key first. On a miss they query
 * the rows in a new context, map each one through the row-to-marshal Update, and cache the result.
 * The marshal-to-row Update turns GUIDs back into ids and stores the post-record flag as a short.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Base;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Records;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerSource;
using GARVOLIX.Repository.Interfaces.Alarm.Templates;

namespace GARVOLIX.Repository.Alarm.Templates
{
    public class TriggerRecordChannelRepository : TriggerRepositoryBase<ALARM_TRIGGER_RECORD_CHANNEL, MarshalTriggerRecordChannel>, ITriggerRecordChannelRepository
    {

        /// <summary>
        /// This key must match the one GetByTemplate reads and writes, because the protected
        /// override lets shared code rebuild the same key.
        /// </summary>
        protected override string GetByTemplateCacheKey(string templateGuid)
        {
            return "TriggerRecordChannelRepository_GetByTemplate_" + templateGuid;
        }

        public List<MarshalTriggerRecordChannel> GetByTemplate(Guid guid)
        {
            var sTemplateGuid = guid.ToString();
            var sCacheKey = GetByTemplateCacheKey(sTemplateGuid);
            List<MarshalTriggerRecordChannel> lst;

            // On a hit the cached list is returned as it is, without a database round trip.
            if (_repositoryCache.GetList(sCacheKey, out lst))
                return lst;

            using (var context = GarvolixVmsManager.Get)
            {
                lst = new List<MarshalTriggerRecordChannel>();

                // Filtering on a non-null ALARM_TEMPLATE drops orphan rows. GUIDs are compared as
                // the lowercase hyphenated ToString text.
                foreach (var channels in context.ALARM_TRIGGER_RECORD_CHANNEL.Where(ata => ata.ALARM_TEMPLATE != null && ata.ALARM_TEMPLATE.GUID == sTemplateGuid))
                {
                    var temp = new MarshalTriggerRecordChannel();
                    Update(temp, channels, context);

                    lst.Add(temp);
                }

                // The list is cached even when it is empty.
                _repositoryCache.Put(sCacheKey, lst, false);

                return lst;
            }
        }

        public List<MarshalTriggerRecordChannel> GetByChannel(Guid channelGuid)
        {
            // Joining the Guid to the key text calls ToString, so the key matches the sChannelGuid
            // format used in the filter.
            var sCacheKey = "TriggerRecordChannelRepository_GetByChannel_" + channelGuid;
            List<MarshalTriggerRecordChannel> lst;

            if (_repositoryCache.GetList(sCacheKey, out lst))
                return lst;

            using (var context = GarvolixVmsManager.Get)
            {
                var sChannelGuid = channelGuid.ToString();
                lst = new List<MarshalTriggerRecordChannel>();

                // Only rows with a loaded CHANNEL are returned, which keeps dbEntity.CHANNEL.GUID
                // in Update from failing.
                foreach (var channels in context.ALARM_TRIGGER_RECORD_CHANNEL.Where(ata => ata.CHANNEL != null && ata.CHANNEL.GUID == sChannelGuid))
                {
                    var temp = new MarshalTriggerRecordChannel();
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

        protected override MarshalTriggerRecordChannel CreateMarshalEntity()
        {
            return new MarshalTriggerRecordChannel();
        }

        protected override int GetId(ALARM_TRIGGER_RECORD_CHANNEL dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(ALARM_TRIGGER_RECORD_CHANNEL dbEntity)
        {
            return dbEntity.GUID;
        }

        protected override void BeforeRemove(ALARM_TRIGGER_RECORD_CHANNEL dbEntity)
        {
        }

        /// <summary>
        /// This needs mEntity.Source to be a MarshalTriggerChannelSource and Parameters to be
        /// MarshalTriggerRecordParameters. Guid.Parse throws if a stored GUID string is malformed.
        /// </summary>
        protected override void Update(MarshalTriggerRecordChannel mEntity, ALARM_TRIGGER_RECORD_CHANNEL dbEntity, GarvolixVmsManager context)
        {
            mEntity.Guid = Guid.Parse(dbEntity.GUID);

            mEntity.TemplateGuid = GetDbGuid<ALARM_TEMPLATE>(dbEntity.ALARM_TEMPLATE_ID, template => template.GUID);
            ((MarshalTriggerChannelSource)mEntity.Source).ChannelGuid = Guid.Parse(dbEntity.CHANNEL.GUID);

            var parameters = mEntity.Parameters as MarshalTriggerRecordParameters;
            // Only the value 1 reads as true. For example, 0 or 2 both give IsPostRecord false.
            parameters.IsPostRecord = dbEntity.IS_POST_RECORD == 1;
            parameters.PostRecordSecond = dbEntity.POST_RECORD_SECOND;
            // Type is set last, after the fields are copied.
            mEntity.Type = TemplateTriggerType.RecordChannel;
        }

        protected override void Update(ALARM_TRIGGER_RECORD_CHANNEL dbEntity, MarshalTriggerRecordChannel mEntity, GarvolixVmsManager context, bool isCreating = false)
        {
            // The id comes from the marshal Guid, and the template and channel ids are looked up
            // by their GUID columns.
            dbEntity.ID = GetDbId(mEntity.Guid);

            dbEntity.GUID = mEntity.Guid.ToString();
            dbEntity.ALARM_TEMPLATE_ID = GetDbId<ALARM_TEMPLATE>(mEntity.TemplateGuid, template => template.ID, "GUID");
            dbEntity.CHANNEL_ID = GetDbId<CHANNEL>(((MarshalTriggerChannelSource)mEntity.Source).ChannelGuid, channel => channel.ID, "GUID");

            var parameters = mEntity.Parameters as MarshalTriggerRecordParameters;
            // True is written as 1 and false as 0, which the reader above turns back into the same
            // bool.
            dbEntity.IS_POST_RECORD = (short)(parameters.IsPostRecord ? 1 : 0);
            // PostRecordSecond is copied as it is; IsPostRecord is not checked first.
            dbEntity.POST_RECORD_SECOND = parameters.PostRecordSecond;
        }
    }
}
