using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GARVOLIX.Client.Alarm.Templates.Base;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages
{
    /// <summary>
    /// Объект мастера триггеров: триггеры, которые получит шаблон, и удалённые из них. It starts
    /// from the trigger being edited (or the new trigger), whose kind gives the wizard's type.
    /// </summary>
    public class WizardTriggers : IWizardTriggers
    {
        private readonly List<ITriggerVm> _triggers = new List<ITriggerVm>();
        private readonly List<ITriggerVm> _removeTriggers = new List<ITriggerVm>();
        private WizardTriggerType _type;

        public WizardTriggers(ITriggerVm triggerVm)
        {
            if (triggerVm == null)
            {
                throw new ArgumentNullException("triggerVm");
            }

            _type = GetWizardType(triggerVm.Type);
            _triggers.Add(triggerVm);
        }

        public bool IsEditor { get; set; }

        public ReadOnlyCollection<ITriggerVm> Triggers
        {
            get { return _triggers.AsReadOnly(); }
        }

        public ReadOnlyCollection<ITriggerVm> RemoveTriggers
        {
            get { return _removeTriggers.AsReadOnly(); }
        }

        /// <summary>
        /// Triggers of one type do not fit another, so a change of type removes them all.
        /// </summary>
        public WizardTriggerType Type
        {
            get { return _type; }
            set
            {
                if (_type != value)
                {
                    RemoveAll();
                }

                _type = value;
            }
        }

        /// <summary>
        /// The trigger joins the list under the next row number.
        /// </summary>
        public void Add(clTriggerBase trigger)
        {
            _triggers.Add(new TriggerVm(trigger, _triggers.Count + 1));
        }

        /// <summary>
        /// A trigger the template already had is kept as removed, marked deleted; a trigger added
        /// in this wizard is just dropped.
        /// </summary>
        public void Remove(ITriggerVm triggerVm)
        {
            if (!_triggers.Remove(triggerVm))
            {
                return;
            }

            var trigger = triggerVm.GetTrigger();
            if (!trigger.IsCreated)
            {
                trigger.SetDeleted();
                _removeTriggers.Add(triggerVm);
            }
        }

        public void Remove(clTriggerBase trigger)
        {
            var triggerVm = _triggers.FirstOrDefault(vm => vm.GetTrigger() == trigger);
            if (triggerVm != null)
            {
                Remove(triggerVm);
            }
        }

        public void RemoveAll()
        {
            foreach (var triggerVm in _triggers.ToList())
            {
                Remove(triggerVm);
            }
        }

        private static WizardTriggerType GetWizardType(TemplateTriggerType type)
        {
            switch (type)
            {
                case TemplateTriggerType.RecordChannel:
                case TemplateTriggerType.RecordEvent:
                    return WizardTriggerType.Record;
                case TemplateTriggerType.AlarmChannel:
                case TemplateTriggerType.AlarmEvent:
                    return WizardTriggerType.Alarm;
                case TemplateTriggerType.OpenWindow:
                    return WizardTriggerType.OpenWindow;
                case TemplateTriggerType.PlaySound:
                    return WizardTriggerType.PlaySound;
                default:
                    return WizardTriggerType.PresetTransfer;
            }
        }
    }
}
