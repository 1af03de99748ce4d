/*
 * Maps open-window alarm triggers between ALARM_TRIGGER_OPEN_WINDOW rows and
 * MarshalTriggerOpenWindow objects, supplying the hooks that the generic trigger base class calls.
 * Each public method opens its own GarvolixVmsManager context. GetByTemplate stores its result in
 * the shared _repositoryCache under a key built from the template GUID, while GetBySurvGrid
 * queries the database on every call. DeleteConfigClient unlinks one client config from triggers
 * and evicts cache entries. The two Update overloads copy fields in each direction, resolving the
 * template, grid, users and client configs by GUID, login or IP.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.OpenWindows;
using GARVOLIX.Repository.Interfaces.Alarm.Templates;

namespace GARVOLIX.Repository.Alarm.Templates
{
    public class TriggerOpenWindowRepository : TriggerRepositoryBase<ALARM_TRIGGER_OPEN_WINDOW, MarshalTriggerOpenWindow>, ITriggerOpenWindowRepository
    {
        /// <summary>
        /// The key is the fixed prefix followed by the template GUID string, so each template gets
        /// its own cache entry.
        /// </summary>
        protected override string GetByTemplateCacheKey(string templateGuid)
        {
            return "TriggerOpenWindowRepository_GetByTemplate_" + templateGuid;
        }

        public List<MarshalTriggerOpenWindow> GetByTemplate(Guid guid)
        {
            var sTemplateGuid = guid.ToString();
            var sCacheKey = GetByTemplateCacheKey(sTemplateGuid);

            List<MarshalTriggerOpenWindow> cachedEntities;
            // On a cache hit the stored list is returned without opening a context; a miss falls
            // through to the query.
            if (_repositoryCache.GetList(sCacheKey, out cachedEntities))
                return cachedEntities;

            using (var context = GarvolixVmsManager.Get)
            {
                var aTriggersOpenWindow = new List<MarshalTriggerOpenWindow>();

                // Triggers with no template are skipped. GUIDs are compared as strings, so stored
                // values must match Guid.ToString's lowercase hyphenated form.
                foreach (var ata in context.ALARM_TRIGGER_OPEN_WINDOW.Where(ata => ata.ALARM_TEMPLATE != null && ata.ALARM_TEMPLATE.GUID == sTemplateGuid))
                {
                    var mTriggerOpenWindow = new MarshalTriggerOpenWindow();
                    Update(mTriggerOpenWindow, ata, context);
                    aTriggersOpenWindow.Add(mTriggerOpenWindow);
                }

                // An empty list is cached too, so a template with no triggers is also answered
                // from the cache afterwards.
                _repositoryCache.Put(sCacheKey, aTriggersOpenWindow);

                return aTriggersOpenWindow;
            }
        }

        public void DeleteConfigClient(Guid configClientGuid)
        {
            using (var context = GarvolixVmsManager.Get)
            {
                var sConfigClientGuidGuid = configClientGuid.ToString();

                // Only triggers linked to this client are visited, and SaveChanges runs once per
                // trigger inside the loop, not once at the end.
                foreach (var ac in context.ALARM_TRIGGER_OPEN_WINDOW.Where(a => a.CONFIG_CLIENT.Any(cc => cc.GUID == sConfigClientGuidGuid)))
                {
                    var config = ac.CONFIG_CLIENT.FirstOrDefault(cc => cc.GUID == sConfigClientGuidGuid);
                    if (config != null)
                    {
                        ac.CONFIG_CLIENT.Remove(config);
                        // Both the client config GUID and the trigger GUID are removed as cache
                        // keys.
                        _repositoryCache.Remove(config.GUID);
                        _repositoryCache.Remove(ac.GUID);
                    }
                    context.SaveChanges();
                }
            }
        }

        public List<MarshalTriggerOpenWindow> GetBySurvGrid(Guid survGridGuid)
        {
            var guidStr = survGridGuid.ToString();

            using (var context = GarvolixVmsManager.Get)
            {
                var _mTrigers = new List<MarshalTriggerOpenWindow>();

                // No cache lookup or store here, so the result always reflects the current
                // database.
                foreach (var atac in context.ALARM_TRIGGER_OPEN_WINDOW.Where(atac => atac.SURV_GRID != null && atac.SURV_GRID.GUID == guidStr))
                {
                    var triggerCugs = new MarshalTriggerOpenWindow();
                    Update(triggerCugs, atac, context);
                    _mTrigers.Add(triggerCugs);
                }
                return _mTrigers;
            }
        }

        protected override MarshalTriggerOpenWindow CreateMarshalEntity()
        {
            return new MarshalTriggerOpenWindow();
        }

        protected override void BeforeRemove(ALARM_TRIGGER_OPEN_WINDOW dbEntity)
        {
            // The user and client links are cleared before removal so the many-to-many
            // associations are dropped together with the row.
            dbEntity.USERS.Clear();
            dbEntity.CONFIG_CLIENT.Clear();
        }

        protected override int GetId(ALARM_TRIGGER_OPEN_WINDOW dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(ALARM_TRIGGER_OPEN_WINDOW dbEntity)
        {
            return dbEntity.GUID;
        }

        protected override void Update(MarshalTriggerOpenWindow mEntity, ALARM_TRIGGER_OPEN_WINDOW dbEntity, GarvolixVmsManager context)
        {
            // Guid.Parse throws FormatException if the stored GUID text is not a valid GUID.
            mEntity.Guid = Guid.Parse(dbEntity.GUID);
            mEntity.TemplateGuid = GetDbGuid<ALARM_TEMPLATE>(dbEntity.ALARM_TEMPLATE_ID, template => template.GUID);
            mEntity.Type = MarshalObjects.Marshal.Alarm.Templates.TemplateTriggerType.OpenWindow;

            // The cast throws InvalidCastException if Source holds another trigger source type; a
            // trigger with no SURV_GRID fails on the next line.
            var msSource = (MarshalObjects.Marshal.Alarm.Templates.TriggerSource.MarshalTriggerSurvSource)mEntity.Source;
            msSource.SurvGuid = Guid.Parse(dbEntity.SURV_GRID.GUID);

            var msParameters = (MarshalObjects.Marshal.Alarm.Templates.TriggerParameters.MarshalTriggerWindowParameters)mEntity.Parameters;
            msParameters.Logins = dbEntity.USERS.Select(user => user.LOGIN).ToList();
            // Any stored value other than 1, including 0, reads as false.
            msParameters.IsAllLogin = dbEntity.IS_ALL_USER == 1;
            msParameters.Monitor = dbEntity.MONITOR;
            msParameters.Ips = dbEntity.CONFIG_CLIENT.Select(cl => cl.IP).ToList();
        }

        protected override void Update(ALARM_TRIGGER_OPEN_WINDOW dbEntity, MarshalTriggerOpenWindow mEntity, GarvolixVmsManager context, bool isCreating = false)
        {
            // The database ID is looked up from the marshal GUID rather than carried on the
            // marshal object.
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            dbEntity.ALARM_TEMPLATE_ID = GetDbId<ALARM_TEMPLATE>(mEntity.TemplateGuid, template => template.ID, "GUID");

            var msSource = (MarshalObjects.Marshal.Alarm.Templates.TriggerSource.MarshalTriggerSurvSource)mEntity.Source;
            dbEntity.SURV_ID = GetDbId<SURV_GRID>(msSource.SurvGuid, grid => grid.ID, "GUID");

            var msParameters = (MarshalObjects.Marshal.Alarm.Templates.TriggerParameters.MarshalTriggerWindowParameters)mEntity.Parameters;
            // Stored as a short flag: true becomes 1, false becomes 0, matching the read side
            // above.
            dbEntity.IS_ALL_USER = msParameters.IsAllLogin ? (short)1 : (short)0;
            dbEntity.MONITOR = msParameters.Monitor;
            var aLogins = msParameters.Logins.ToList();
            dbEntity.USERS.Clear();
            // Logins with no matching user are dropped silently; for Logins ["a","b"] with only
            // "a" in USERS, one user is linked.
            dbEntity.USERS = context.USERS.Where(user => aLogins.Contains(user.LOGIN)).ToList();
            var aIps = msParameters.Ips.ToList();
            dbEntity.CONFIG_CLIENT.Clear();
            // Every client config whose IP is listed is linked, so two configs sharing an IP are
            // both attached.
            dbEntity.CONFIG_CLIENT = context.CONFIG_CLIENT.Where(cl => aIps.Contains(cl.IP)).ToList();
        }
    }
}
