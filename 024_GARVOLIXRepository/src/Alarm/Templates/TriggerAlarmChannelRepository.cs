/*
 * Converts alarm-channel trigger rows to and from marshal objects and looks them up by template or
 * by channel. GetByTemplate checks the shared repository cache first and fills it on a miss, while
 * GetByChannel always queries the database. The two Update overloads convert in each direction:
 * reading copies guids, logins and client IPs into the marshal object's source and parameters, and
 * writing turns guids back into database ids and rebuilds the user and config-client links.
 * DeleteConfigClient unlinks one config client from every trigger that references it and evicts
 * the affected cache entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Alarms;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Base;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerSource;

using GARVOLIX.Repository.Interfaces.Alarm.Templates;
using GARVOLIX.Repository.Interfaces.Utils;

using GARVOLIX.Data;
using GARVOLIX.MarshalObjects;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.Repository.Alarm.Templates
{
    public class TriggerAlarmChannelRepository : TriggerRepositoryBase<ALARM_TRIGGER_ALARM_CHANNEL,
        MarshalTriggerAlarmChannel>, ITriggerAlarmChannelRepository
    {
        #region Methods

        /// <summary>
        /// The key is the fixed prefix plus the template guid string, and GetByTemplate uses it
        /// both to look up and to store, so the two always match.
        /// </summary>
        protected override string GetByTemplateCacheKey(string templateGuid)
        {
            return "TriggerAlarmChannelRepository_GetByTemplate_" + templateGuid;
        }
        public List<MarshalTriggerAlarmChannel> GetByTemplate(Guid guid)
        {
            var sTemplateGuid = guid.ToString();
            var sCacheKey = GetByTemplateCacheKey(sTemplateGuid);
            List<MarshalTriggerAlarmChannel> result;
            // On a hit the cached list is returned as is, without querying the database.
            if (_repositoryCache.GetList(sCacheKey, out result))
            {
                return result;
            }

            using (var context = GarvolixVmsManager.Get)
            {
                var res = new List<MarshalTriggerAlarmChannel>();
                // Triggers without a template are skipped, and the match is a string comparison
                // against Guid.ToString(), so a stored GUID in any other text form is not found.
                foreach (var dbEntity in context.ALARM_TRIGGER_ALARM_CHANNEL
                    .Where(ata => ata.ALARM_TEMPLATE != null
                    && ata.ALARM_TEMPLATE.GUID == sTemplateGuid)
                    ) 
                {
                    var mEntity = new MarshalTriggerAlarmChannel();
                    Update(mEntity, dbEntity, context);
                    res.Add(mEntity);
                }
                // An empty result is cached too, so a template with no triggers is not queried
                // again while the entry stays in the cache.
                _repositoryCache.Put(sCacheKey, res);
                return res;
            }
        }
        public void DeleteConfigClient(Guid configClientGuid)
        {
            using (var context = GarvolixVmsManager.Get)
            {
                var sConfigClientGuidGuid = configClientGuid.ToString();
                CONFIG_CLIENT configClient;
                foreach (var dbEntity in context.ALARM_TRIGGER_ALARM_CHANNEL
                    .Where(ac => ac.CONFIG_CLIENT.Any(cc => cc.GUID == sConfigClientGuidGuid))
                    )
                {
                    // Any in the query already matched this client, so this finds the same one
                    // again, and the null check only guards that lookup.
                    configClient = dbEntity.CONFIG_CLIENT.FirstOrDefault(cc => cc.GUID == sConfigClientGuidGuid);
                    if (configClient != null)
                    {
                        dbEntity.CONFIG_CLIENT.Remove(configClient);
                        // Cache entries keyed by the client guid and by the trigger guid are both
                        // dropped, so later reads do not return the removed link.
                        _repositoryCache.Remove(configClient.GUID);
                        _repositoryCache.Remove(dbEntity.GUID);
                    }
                    context.SaveChanges();
                }
            }
        }
        /// <summary>
        /// Unlike GetByTemplate, no cache is read or written, so every call goes to the database.
        /// </summary>
        public List<MarshalTriggerAlarmChannel> GetByChannel(Guid channelGuid)
        {
            var sChannelGuid = channelGuid.ToString();
            using (var context = GarvolixVmsManager.Get)
            {
                var res = new List<MarshalTriggerAlarmChannel>();
                foreach (var dbEntity in context.ALARM_TRIGGER_ALARM_CHANNEL
                    .Where(atac =>
                        atac.CHANNEL != null
                        && atac.CHANNEL.GUID == sChannelGuid
                    ))
                {
                    var mEntity = new MarshalTriggerAlarmChannel();
                    Update(mEntity, dbEntity, context);
                    res.Add(mEntity);
                }
                return res;
            }
        }
        #endregion

        #region RepositoryBase members

        protected override MarshalTriggerAlarmChannel CreateMarshalEntity()
        {
            return new MarshalTriggerAlarmChannel();
        }

        protected override void BeforeRemove(ALARM_TRIGGER_ALARM_CHANNEL dbEntity)
        {
            // All user and config-client links are unlinked before the trigger row itself is
            // removed.
            dbEntity.USERS.Clear();
            dbEntity.CONFIG_CLIENT.Clear();
        }

        protected override int GetId(ALARM_TRIGGER_ALARM_CHANNEL dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(ALARM_TRIGGER_ALARM_CHANNEL dbEntity)
        {
            return dbEntity.GUID;
        }

        protected override void Update(MarshalTriggerAlarmChannel mEntity, ALARM_TRIGGER_ALARM_CHANNEL dbEntity,
            GarvolixVmsManager context)
        {
            // Guid.Parse throws if the stored GUID is not a valid guid string.
            mEntity.Guid = Guid.Parse(dbEntity.GUID);
            mEntity.TemplateGuid = GetDbGuid<ALARM_TEMPLATE>(dbEntity.ALARM_TEMPLATE_ID,  
                template => template.GUID );
            mEntity.Type = TemplateTriggerType.AlarmChannel;

            // These casts expect Source and Parameters to already hold these types, and a
            // different type throws InvalidCastException. CHANNEL must not be null here, even
            // though GetByTemplate does not filter on it.
            var source = (MarshalTriggerChannelSource)mEntity.Source;
            source.ChannelGuid = Guid.Parse(dbEntity.CHANNEL.GUID);

            var parameters = (MarshalTriggerWindowParameters)mEntity.Parameters;
            parameters.Logins = dbEntity.USERS.Select(user => user.LOGIN).ToList();
            // Only 1 means true, so a stored 0 or 2 both read as false.
            parameters.IsAllLogin = dbEntity.IS_ALL_USER == 1;
            parameters.Monitor = dbEntity.MONITOR;
            parameters.Ips = dbEntity.CONFIG_CLIENT.Select(cl => cl.IP).ToList();
        }
        protected override void Update(ALARM_TRIGGER_ALARM_CHANNEL dbEntity, MarshalTriggerAlarmChannel mEntity, GarvolixVmsManager context, bool isCreating = false)
        {
            // The id is looked up from the guid, so an existing row keeps its id.
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            dbEntity.ALARM_TEMPLATE_ID = GetDbId<ALARM_TEMPLATE>(mEntity.TemplateGuid,
                template => template.ID, "GUID");
            dbEntity.CHANNEL_ID = GetDbId<CHANNEL>(
                      ((MarshalTriggerChannelSource)mEntity.Source).ChannelGuid,
                      channel => channel.ID,
                      "GUID"
                );

            var parameters = (MarshalTriggerWindowParameters)mEntity.Parameters;
            dbEntity.IS_ALL_USER = (short)(parameters.IsAllLogin ? 1 : 0);
            dbEntity.MONITOR = parameters.Monitor;

            var users = parameters.Logins.ToList();
            dbEntity.USERS.Clear();
            // Only logins that match an existing user are linked, and the rest are dropped. For
            // example, logins ["a","b"] where only "a" exists link one user.
            dbEntity.USERS = context.USERS.Where(user => users.Contains(user.LOGIN)).ToList();

            var ips = parameters.Ips.ToList();
            dbEntity.CONFIG_CLIENT.Clear();
            // IPs work the same way as logins: the old links are replaced by every config client
            // whose IP is in the list.
            dbEntity.CONFIG_CLIENT = context.CONFIG_CLIENT.Where(cl => ips.Contains(cl.IP)).ToList();
        }
        #endregion
    }
}
