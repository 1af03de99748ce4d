/*
 * Maps sound-playing alarm triggers between database rows and marshal objects, and serves lookups
 * by template through a shared repository cache. The base class drives the generic work and calls
 * the overrides here to create marshal objects, read ids and GUIDs, copy fields in each direction
 * and detach links before removal. Reads copy the template GUID, preset number, user logins,
 * client IPs, all-users flag and duration. Writes resolve logins and IPs back to existing USERS
 * and CONFIG_CLIENT rows. GetByTemplate fills the cache on a miss, and DeleteConfigClient unlinks
 * one client from every trigger that holds it.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Sound;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerSource;
using GARVOLIX.Repository.Interfaces.Alarm.Templates;

#endregion

namespace GARVOLIX.Repository.Alarm.Templates
{
    public class TriggerPlaySoundRepository : 
        TriggerRepositoryBase<ALARM_TRIGGER_SOUND, MarshalTriggerPlaySound>,
        ITriggerPlaySoundRepository
    {
        protected override MarshalTriggerPlaySound CreateMarshalEntity()
        {
            return new MarshalTriggerPlaySound();
        }

        protected override int GetId(ALARM_TRIGGER_SOUND dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(ALARM_TRIGGER_SOUND dbEntity)
        {
            return dbEntity.GUID;
        }

        protected override void Update(MarshalTriggerPlaySound mEntity, ALARM_TRIGGER_SOUND dbEntity, GarvolixVmsManager context)
        {
            // Базовые поля
            mEntity.Guid = Guid.Parse(dbEntity.GUID);
            mEntity.TemplateGuid = GetDbGuid<ALARM_TEMPLATE>(dbEntity.ALARM_TEMPLATE_ID, template => template.GUID);
            mEntity.Type = MarshalObjects.Marshal.Alarm.Templates.TemplateTriggerType.PlaySound;

            // Source поля
            var mSource = (MarshalTriggerSoundSource) mEntity.Source;

            mSource.PresetNumber = dbEntity.PRESET_NUMBER;

            // Параметры
            var mParam = (MarshalTriggerSoundParameters) mEntity.Parameters;

            mParam.Logins = dbEntity.USERS.Select(user => user.LOGIN).ToList();
            // IS_ALL_USER is a short flag; only 1 reads as true, so any other value, such as 2,
            // reads as false.
            mParam.IsAllLogin = dbEntity.IS_ALL_USER == 1;
            mParam.Ips = dbEntity.CONFIG_CLIENT.Select(cl => cl.IP).ToList();

            // Таймаут
            mParam.Duration = dbEntity.DURATION;
        }

        protected override void Update(ALARM_TRIGGER_SOUND dbEntity, MarshalTriggerPlaySound mEntity, GarvolixVmsManager context, bool isCreating = false)
        {
            // Базовые поля
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            dbEntity.ALARM_TEMPLATE_ID = GetDbId<ALARM_TEMPLATE>(mEntity.TemplateGuid, template => template.ID, "GUID");

            // Source поля
            var mSource = (MarshalTriggerSoundSource) mEntity.Source;

            dbEntity.PRESET_NUMBER = mSource.PresetNumber;

            // Параметры
            var mParam = (MarshalTriggerSoundParameters) mEntity.Parameters;

            // Written as 1 or 0 so the read rule above round-trips it.
            dbEntity.IS_ALL_USER = (short) (mParam.IsAllLogin ? 1 : 0);

            // Таймаут
            dbEntity.DURATION = mParam.Duration;

            // The logins are copied into a list so the filter below checks against a fixed
            // snapshot of the marshal data.
            var logins = mParam.Logins.ToList();

            // The old link collection is emptied before a new list replaces it.
            dbEntity.USERS.Clear();
            // Only logins that exist in USERS get linked, and unknown ones are dropped silently.
            // For example, logins "a" and "x" with only "a" in USERS links one user.
            dbEntity.USERS = context.USERS
                .Where(user => logins.Contains(user.LOGIN))
                .ToList();

            var ips = mParam.Ips.ToList();

            dbEntity.CONFIG_CLIENT.Clear();
            // IPs follow the same rule: unmatched addresses are dropped without error.
            dbEntity.CONFIG_CLIENT = context.CONFIG_CLIENT
                .Where(cl => ips.Contains(cl.IP))
                .ToList();
        }

        protected override void BeforeRemove(ALARM_TRIGGER_SOUND dbEntity)
        {
            // Both many-to-many collections are emptied before removal, so no user or client link
            // remains for the deleted trigger.
            dbEntity.USERS.Clear();
            dbEntity.CONFIG_CLIENT.Clear();
        }

        protected override string GetByTemplateCacheKey(string templateGuid)
        {
            // The key embeds the template GUID, so each template gets its own cached list.
            return "TriggerPlaySoundRepository_GetByTemplate_" + templateGuid;
        }

        public List<MarshalTriggerPlaySound> GetByTemplate(Guid guid)
        {
            var sTemplateGuid = guid.ToString();
            var cacheKey = GetByTemplateCacheKey(sTemplateGuid);

            List<MarshalTriggerPlaySound> result;

            // On a cache hit, the stored list is returned without opening a database context.
            if (_repositoryCache.GetList(cacheKey, out result))
                return result;

            using (var context = GarvolixVmsManager.Get)
            {
                var mList = new List<MarshalTriggerPlaySound>();

                // Triggers with no template are excluded by the null check.
                var list = context.ALARM_TRIGGER_SOUND
                    .Where(ata => ata.ALARM_TEMPLATE != null && ata.ALARM_TEMPLATE.GUID == sTemplateGuid)
                    .ToList();

                foreach (var dbEntity in list)
                {
                    var mEntity = new MarshalTriggerPlaySound();

                    Update(mEntity, dbEntity, context);

                    mList.Add(mEntity);
                }

                // The list is cached even when empty, so a template with no triggers is not
                // queried again while the entry stays cached.
                _repositoryCache.Put(cacheKey, mList, false);

                return mList;
            }
        }

        public void DeleteConfigClient(Guid configClientGuid)
        {
            using(var context = GarvolixVmsManager.Get)
            {
                var sConfigClientGuidGuid = configClientGuid.ToString();

                // Selects triggers linked to the client by comparing its GUID as a string.
                var data = context.ALARM_TRIGGER_SOUND.Where(ac => ac.CONFIG_CLIENT.Any(cc => cc.GUID == sConfigClientGuidGuid));
                foreach (var item in data)
                {
                    var cl = item.CONFIG_CLIENT.FirstOrDefault(cc => cc.GUID == sConfigClientGuidGuid);
                    if (cl != null)
                    {
                        item.CONFIG_CLIENT.Remove(cl);
                        // Evicts the cache entries keyed by the client GUID and the trigger GUID.
                        _repositoryCache.Remove(cl.GUID);
                        _repositoryCache.Remove(item.GUID);
                    }
                    // SaveChanges runs once per matched trigger inside the loop, so each unlink is
                    // stored as it happens.
                    context.SaveChanges();
                }
            }
        }
    }
}
