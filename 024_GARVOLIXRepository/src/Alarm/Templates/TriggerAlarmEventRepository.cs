/*
 * Converts alarm-event trigger rows to and from marshal objects, looks them up by template and
 * detaches a config client from them. GetByTemplate reads through the shared repository cache, and
 * on a miss converts each matching row with the database-to-marshal Update and caches the list.
 * The marshal-to-database Update rebuilds the user and client links from the logins and IPs in the
 * parameters. Both Update overloads cast Parameters to MarshalTriggerWindowParameters, so any
 * other parameter type makes the cast throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Alarms;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Base;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters;
using GARVOLIX.Repository.Interfaces.Alarm.Templates;

namespace GARVOLIX.Repository.Alarm.Templates
{
    public class TriggerAlarmEventRepository : TriggerRepositoryBase<ALARM_TRIGGER_ALARM_EVENT, MarshalTriggerAlarmEvent>,
        ITriggerAlarmEventRepository
    {
        #region Protected methods

        protected override string GetByTemplateCacheKey(string templateGuid)
        {
            // Appends the template GUID text to a fixed prefix, so each template gets its own
            // cache entry.
            return "TriggerAlarmEventRepository_GetByTemplate_" + templateGuid;
        }

        #endregion

        #region Public methods

        public List<MarshalTriggerAlarmEvent> GetByTemplate(Guid guid)
        {
            var sTemplateGuid = guid.ToString();
            var cacheKey = GetByTemplateCacheKey(sTemplateGuid);

            List<MarshalTriggerAlarmEvent> mListList;
            // A hit returns without opening a database context.
            if (_repositoryCache.GetList(cacheKey, out mListList))
            {
                return mListList;
            }

            using (var context = GarvolixVmsManager.Get)
            {
                var mList = new List<MarshalTriggerAlarmEvent>();
                // Rows with no template fail the null check and are skipped.
                foreach (
                    var dbEntity in
                        context.ALARM_TRIGGER_ALARM_EVENT.Where(
                            ata => ata.ALARM_TEMPLATE != null && ata.ALARM_TEMPLATE.GUID == sTemplateGuid))
                {
                    var mEntity = new MarshalTriggerAlarmEvent();
                    Update(mEntity, dbEntity, context);
                    mList.Add(mEntity);
                }
                // An empty list is still put into the cache, so a template with no triggers also
                // skips the query next time.
                _repositoryCache.Put(cacheKey, mList);
                return mList;
            }
        }

        public void DeleteConfigClient(Guid configClientGuid)
        {
            using (var context = GarvolixVmsManager.Get)
            {
                var sConfigClientGuidGuid = configClientGuid.ToString();
                // Only triggers already linked to this client are selected, and for each one just
                // the link is removed, not the client row.
                foreach (
                    var dbEntity in
                        context.ALARM_TRIGGER_ALARM_EVENT.Where(ac => ac.CONFIG_CLIENT.Any(cc => cc.GUID == sConfigClientGuidGuid)))
                {
                    var configClient = dbEntity.CONFIG_CLIENT.FirstOrDefault(cc => cc.GUID == sConfigClientGuidGuid);
                    if (configClient != null)
                    {
                        dbEntity.CONFIG_CLIENT.Remove(configClient);
                        // Both the client's and the trigger's cache entries are dropped, so
                        // neither keeps the removed link.
                        _repositoryCache.Remove(configClient.GUID);
                        _repositoryCache.Remove(dbEntity.GUID);
                    }
                    // Changes are saved once per matching trigger, inside the loop over the query.
                    context.SaveChanges();
                }
            }
        }

        #endregion

        #region Protected mehtods

        protected override MarshalTriggerAlarmEvent CreateMarshalEntity()
        {
            return new MarshalTriggerAlarmEvent();
        }


        protected override void BeforeRemove(ALARM_TRIGGER_ALARM_EVENT dbEntity)
        {
            // Users and clients are unlinked first, so the row no longer references them when it
            // is removed.
            dbEntity.USERS.Clear();
            dbEntity.CONFIG_CLIENT.Clear();
        }

        protected override int GetId(ALARM_TRIGGER_ALARM_EVENT dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(ALARM_TRIGGER_ALARM_EVENT dbEntity)
        {
            return dbEntity.GUID;
        }

        protected override void Update(MarshalTriggerAlarmEvent mEntity, ALARM_TRIGGER_ALARM_EVENT dbEntity,
            GarvolixVmsManager context)
        {
            // Guid.Parse throws if the stored GUID text is malformed.
            mEntity.Guid = Guid.Parse(dbEntity.GUID);

            mEntity.TemplateGuid = GetDbGuid<ALARM_TEMPLATE>(dbEntity.ALARM_TEMPLATE_ID, template => template.GUID);
            mEntity.Type = TemplateTriggerType.AlarmEvent;

            var mParams = (MarshalTriggerWindowParameters) mEntity.Parameters;
            mParams.Logins = dbEntity.USERS.Select(user => user.LOGIN).ToList();
            // Only the value 1 reads as true; any other stored value reads as false.
            mParams.IsAllLogin = dbEntity.IS_ALL_USER == 1;
            mParams.Monitor = dbEntity.MONITOR;
            mParams.Ips = dbEntity.CONFIG_CLIENT.Select(cl => cl.IP).ToList();
        }

        protected override void Update(ALARM_TRIGGER_ALARM_EVENT dbEntity, MarshalTriggerAlarmEvent mEntity,
            GarvolixVmsManager context,
            bool isCreating = false)
        {
            // The database ID is resolved from the marshal GUID, not taken from the marshal
            // object.
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            dbEntity.ALARM_TEMPLATE_ID = GetDbId<ALARM_TEMPLATE>(mEntity.TemplateGuid, template => template.ID, "GUID");

            var mParams = (MarshalTriggerWindowParameters) mEntity.Parameters;
            dbEntity.IS_ALL_USER = (short)(mParams.IsAllLogin ? 1 : 0);
            dbEntity.MONITOR = mParams.Monitor;

            // The links are replaced with the rows that match a login, so logins with no USERS row
            // are dropped without error; for example, logins a and b with only a stored give one
            // link.
            var users = mParams.Logins.ToList();
            dbEntity.USERS.Clear();
            dbEntity.USERS =
                context.USERS.Where(user => users.Contains(user.LOGIN))
                    .ToList();

            // Client links are rebuilt the same way from the IP list, matched against
            // CONFIG_CLIENT.IP.
            var ips = mParams.Ips.ToList();
            dbEntity.CONFIG_CLIENT.Clear();
            dbEntity.CONFIG_CLIENT =
                context.CONFIG_CLIENT.Where(cl => ips.Contains(cl.IP))
                    .ToList();
        }

        #endregion
    }
}
