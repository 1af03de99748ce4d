/*
 * Generic base for the business logic of one trigger type, where T is the marshal type and TR is
 * its repository. It loads triggers by template and runs each through the FillData hook. It
 * removes a config client and then soft-deletes triggers whose client IP list held only that
 * client. On removal it also deletes the owning template when this trigger was its last one.
 * Subclasses adapt the hooks FillData, BeforeSave and SaveAsRemovedInternal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Base;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Validator;
using GARVOLIX.Repository.Interfaces.Alarm.Templates;
using GARVOLIX.Repository.Interfaces.Configs;
using GARVOLIX.TaskServer.BusinessLogic.Alarm.Interfaces.Templates;
using GARVOLIX.TaskServer.BusinessLogic.Devices.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Surveillance.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.Alarm.Templates.Base
{
    internal abstract class TriggerBaseImp <T, TR> :
        BusinessLogicBaseImp <T, TR, IValidator <T> >
        where T : MarshalTriggerBase
        where TR: class, ITriggerBaseRepository<T>
    {
        /// <summary>
        /// The repository is resolved for the concrete TR of each subclass.
        /// </summary>
        protected readonly TR _triggerRepository = IoCServiceServer.Instance.Get<TR>();
        protected readonly IChannelImp _channelImp = IoCServiceServer.Instance.Get<IChannelImp>();
        protected readonly ISurvGridImp _survGridImp = IoCServiceServer.Instance.Get<ISurvGridImp>();
        /// <summary>
        /// The template service is wrapped in Lazy, so it is resolved only on first use in
        /// RemoveTemplateIfNoTriggers.
        /// </summary>
        protected readonly Lazy<IAlarmTemplateImp> _alarmTemplateImp = new Lazy<IAlarmTemplateImp>(IoCServiceServer.Instance.Get<IAlarmTemplateImp>);

        public List<T> GetByTemplate(Guid guid)
        {
            var lTriggers = new List<T>();
            var templateRepository = IoCServiceServer.Instance.Get<IAlarmTemplateRepository>();
            MarshalTemplate mTemplate = templateRepository.GetByGuid(guid);
            // An unknown template Guid yields an empty list and no repository query.
            if (mTemplate != null)
            {
                foreach (T mTrigger in _triggerRepository.GetByTemplate(mTemplate.Guid))
                {
                    // FillData runs on every trigger before it is added, so callers get triggers
                    // that are already filled.
                    FillData(mTrigger);
                    lTriggers.Add(mTrigger);
                }
            }
            return lTriggers;
        }

        public void DeleteConfigClient(Guid configClientGuid)
        {
            _triggerRepository.DeleteConfigClient(configClientGuid);
            // The repository removal runs first, and the scan of all triggers runs after it.
            RemoveTriggersWithOnlyClient(configClientGuid);
        }

        private void RemoveTriggersWithOnlyClient(Guid configClientGuid)
        {
            List<T> lTriggers = GetAll();
            MarshalConfigClient mConfigClient = IoCServiceServer.Instance.Get<IConfigClientRepository>().GetByGuid(configClientGuid);
            foreach (var trigger in lTriggers)
            {
                // Only triggers whose Parameters are MarshalTriggerOnClientParameters are checked.
                // Every other trigger is left as it is.
                var parameters = trigger.Parameters as MarshalTriggerOnClientParameters;
                if (parameters != null)
                {
                    // All is true when every listed IP equals the client's IP. For client IP A,
                    // the list [A, A] deletes the trigger and [A, B] keeps it. An empty Ips list
                    // also counts as a match, because All on an empty sequence returns true.
                    if (parameters.Ips.All(x=>x==mConfigClient.IP))
                    {
                        trigger.SetDeleted();
                        Save(trigger);
                    }
                }
                
            }

        }

        

        protected override void RemoveEntityInternal(T mEntity)
        {
            // The subclass hook runs first, then the base removal, then the template check.
            SaveAsRemovedInternal(mEntity);
            base.RemoveEntityInternal(mEntity);
            RemoveTemplateIfNoTriggers(mEntity);
        }

        /// <summary>
        /// The default does nothing. Subclasses override it to clear data when a trigger is
        /// removed.
        /// </summary>
        protected virtual void SaveAsRemovedInternal(T mTrigger)
        {
            
        }

        private void RemoveTemplateIfNoTriggers(T mEntity)
        {
            var aTemplateMarshal = _alarmTemplateImp.Value.GetByGuid(mEntity.TemplateGuid);
            // The template is deleted when its trigger list is empty or holds only this trigger.
            // For example, the triggers [this] delete it, while [this, other] keep it.
            if (aTemplateMarshal.Triggers.All(t => t.Guid == mEntity.Guid))
            {
                aTemplateMarshal.SetDeleted();
                _alarmTemplateImp.Value.Save(aTemplateMarshal);
            }
        }
    }
}
