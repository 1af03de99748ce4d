/*
 * Manages alarm templates and the triggers attached to them, on top of the generic business-logic
 * base. Reads load templates from the repository and then fill each one's Triggers list through
 * the trigger service. Saving a newly created template first removes any stored template with the
 * same name. The base add or update then runs, and SaveTriggers writes the trigger list. Updates
 * and removals clear the rule service's GetAll cache, because rules hold their own Templates
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates;
using GARVOLIX.MarshalObjects.Validator;
using GARVOLIX.Repository.Interfaces.Alarm.Templates;
using GARVOLIX.TaskServer.BusinessLogic.Alarm.Interfaces.Rules;
using GARVOLIX.TaskServer.BusinessLogic.Alarm.Interfaces.Templates;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Interface.Interfaces;
using GARVOLIX.Exceptions;
using System.Data.Entity.Infrastructure;

namespace GARVOLIX.TaskServer.BusinessLogic.Alarm.Templates
{
    class AlarmTemplateImp : 
        BusinessLogicBaseImp<MarshalTemplate, IAlarmTemplateRepository, IValidator<MarshalTemplate>>,
        IAlarmTemplateImp, IAlarmTemplateFacade
    {
        /// <summary>
        /// Both dependencies are resolved from the IoC container once per instance, when the object
        /// is constructed.
        /// </summary>
        private readonly IAlarmTemplateRepository _alarmTemplateRepository = IoCServiceServer.Instance.Get<IAlarmTemplateRepository>();
        private readonly IAlarmTemplateTriggerImp _alarmTemplateTriggerImp = IoCServiceServer.Instance.Get<IAlarmTemplateTriggerImp>();

        public MarshalTemplate GetByGuid(Guid guid)
        {
            // A template that is not found comes back as null, and FillData is skipped for it.
            var template = _alarmTemplateRepository.GetByGuid(guid);
            if (template != null)
            {
                FillData(template);
            }
            return template;
        }
        public bool CheckUniqueName(string name)
        {
            return _alarmTemplateRepository.CheckUniqueName(name);
        }

        public List<MarshalTemplate> GetByAlarmGuid(Guid guid)
        {
            var templates = _alarmTemplateRepository.GetByAlarmGuid(guid);
            foreach (var template in templates)
            {
                FillData(template);
            }
            return templates;
        }

        public bool IsExist(Guid guid)
        {
            return _alarmTemplateRepository.IsExist(guid);
        }

        public void DeleteConfigClient(Guid configClientGuid)
        {
            _alarmTemplateTriggerImp.DeleteConfigClient(configClientGuid);
        }

        public void DeleteTriggersWithSurvGrid(Guid survGrid)
        {
            _alarmTemplateTriggerImp.DeleteTriggersWithSurvGrid(survGrid);
        }

        /// <summary>
        /// The template whose Guid matches the configured SecurityTemplateGuid is filtered out.
        /// With stored templates A, B and the security template, only A and B are returned and
        /// filled.
        /// </summary>
        public override List<MarshalTemplate> GetAll()
        {
            var templates =
                _alarmTemplateRepository.GetAll().Where(
                    t => t.Guid != ServerNodeParameters.Instance.CommonParameters.SecurityTemplateGuid).ToList();
            foreach (var template in templates)
            {
                FillData(template);
            }
            return templates;
        }

        /// <summary>
        /// This runs only for entities flagged as created, so edits never trigger the same-name
        /// cleanup. An existing template with the new name is fully removed first, so the new
        /// template takes over that name.
        /// </summary>
        protected override void BeforeSave(MarshalTemplate mEntity)
        {
            if (!mEntity.IsCreated)
            {
                return;
            }

            var foundedTemplate = _alarmTemplateRepository.FindByName(mEntity.Name);
            if (foundedTemplate != null )
            {
                RemoveTemplate(foundedTemplate);
            }
        }

        protected override void AddEntityInternal(MarshalTemplate mEntity)
        {
            base.AddEntityInternal(mEntity);
            // Triggers are written after the base add, and SaveTriggers stamps each one with this
            // template's Guid.
            SaveTriggers(mEntity);
        }

        protected override void UpdateEntityInternal(MarshalTemplate mEntity)
        {
            base.UpdateEntityInternal(mEntity);
            SaveTriggers(mEntity);
            // Rules carry their Templates list, so the cached rule list is cleared after an update
            // to keep it from serving stale template data.
            IoCServiceServer.Instance.Get<IAlarmRuleImp>().ClearGetAllCache();
        }

        /// <summary>
        /// Removal runs in a fixed order. Each trigger is marked deleted and saved, then rules that
        /// depend only on this template are disabled, then the template row is deleted.
        /// </summary>
        private void RemoveTemplate(MarshalTemplate mTemplate)
        {
            try
            {
                var triggers = _alarmTemplateTriggerImp.GetTriggers(mTemplate.Guid);
                foreach (var trigger in triggers)
                {
                    trigger.SetDeleted();
                    _alarmTemplateTriggerImp.Save(trigger);
                }
                //disable rules with this template
                var alarmRuleImp = IoCServiceServer.Instance.Get<IAlarmRuleImp>();
                // Only rules whose every template is this one are disabled. When template A is
                // removed, a rule using [A] is disabled, while a rule using [A, B] is left as it
                // is.
                var rules = alarmRuleImp.GetByTemplate(mTemplate.Guid).Where(rule => rule.Templates.All(template => template.Guid == mTemplate.Guid));
                foreach (var rule in rules)
                {
                    rule.Mode = MarshalObjects.Marshal.Alarm.Rules.Enums.MarshalAlarmRuleMode.Disable;
                    rule.SetEdited();
                    alarmRuleImp.Save(rule);
                }
                _alarmTemplateRepository.Delete(mTemplate);
            }
            catch (DbUpdateException e)
            {
                // A database update failure anywhere in the removal is rethrown as a
                // BusinessLogicException that names the template, with the original exception kept
                // as its inner exception.
                throw new BusinessLogicException(string.Format(TaskServerResources.Template_NotDeleteForeignKey, mTemplate.Name), e);
            }
        }

        protected override void RemoveEntityInternal(MarshalTemplate mEntity)
        {
            var alarmRuleImp = IoCServiceServer.Instance.Get<IAlarmRuleImp>();
            // The rules are read before RemoveTemplate runs, so their Guids are still at hand for
            // clearing caches after the template is gone.
            var rules = alarmRuleImp.GetByTemplate(mEntity.Guid);
            RemoveTemplate(mEntity);
            alarmRuleImp.ClearGetAllCache();
            // For each affected rule, the repository's GetByAlarmGuid cache entry keyed by that
            // rule's Guid is dropped.
            rules.ForEach(rule => _repository.ClearGetByAlarmGuidCache(rule.Guid));
        }

        /// <summary>
        /// Incoming triggers are saved, and for an edited template, stored triggers missing from
        /// the incoming list are marked deleted. For example, stored {T1, T2} and incoming {T1, T3}
        /// save T1 and T3 and delete T2.
        /// </summary>
        private void SaveTriggers(MarshalTemplate mTemplate)
        {
            IEnumerable<MarshalObjects.Marshal.Alarm.Templates.Base.MarshalTriggerBase> oldTriggers = null;
            if (mTemplate.IsEdited)
            {
                var triggers = _alarmTemplateTriggerImp.GetTriggers(mTemplate.Guid);
                // The Where filter is deferred and runs when it is enumerated below, after the
                // incoming triggers have been saved, over the list fetched here.
                oldTriggers =
                    triggers.Where(dbEntity => mTemplate.Triggers.All(mEntity => mEntity.Guid != dbEntity.Guid));
            }
            foreach (var item in mTemplate.Triggers)
            {
                var unitedTrigger = item;
                // Each trigger is stamped with the owning template's Guid so that it is linked to
                // this template when saved.
                unitedTrigger.TemplateGuid = mTemplate.Guid;
                _alarmTemplateTriggerImp.Save(unitedTrigger);
            }
            if (mTemplate.IsEdited && oldTriggers != null)
            {
                foreach (var item in oldTriggers)
                {
                    var unitedTrigger = item;
                    unitedTrigger.SetDeleted();
                    _alarmTemplateTriggerImp.Save(unitedTrigger);
                }
            }
        }

        protected override void FillData(MarshalTemplate mEntity, bool isLoadChild = true)
        {
            // A null entity is ignored, so callers may pass a lookup result without checking it
            // first.
            if (mEntity == null)
                return;

            mEntity.Triggers = _alarmTemplateTriggerImp.GetTriggers(mEntity.Guid);
        }
    }
}
