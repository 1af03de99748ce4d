/*
 * Exercises the alarm configuration view models. The rules wizard switches event types and
 * replaces an edited rule, and changing a rule's mode sets its edit flag. Triggers are cloned deep
 * and shallow, and the triggers wizard changes type. NewRuleVm gives each rules test one created,
 * disabled detection rule to start from.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GARVOLIX.Client.Alarm;
using GARVOLIX.Client.Alarm.Rules.Base;
using GARVOLIX.Client.Alarm.Rules.Sources;
using GARVOLIX.Client.Alarm.Templates.Alarms;
using GARVOLIX.Client.Alarm.Templates.Records;
using GARVOLIX.Client.Alarm.Templates.TriggerParameters;
using GARVOLIX.Client.Schedule;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Enums;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.WizardPages;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages;
using Xunit;

namespace GARVOLIX.Tests.ViewModelsConfigs
{
    public class ConfigAlarmsTests
    {
        /// <summary>
        /// Builds a created, disabled rule with a detection source and an empty schedule list,
        /// wrapped in its view model.
        /// </summary>
        private static AlarmRuleVm NewRuleVm(MarshalAlarmEventType type)
        {
            var rule = new clAlarmRule
                           {
                               IsCreated = true,
                               Guid = Guid.NewGuid(),
                               Type = type,
                               Mode = MarshalAlarmRuleMode.Disable,
                               Source = new clAlarmSourceDetection { IsCreated = true, Guid = Guid.NewGuid() }
                           };
            return new AlarmRuleVm(rule, new ObservableCollection<clSchedule>());
        }

        [Fact]
        public void RuleWizardDropsSourcesOfAnotherEventTypeAndReportsReplacedRulesAsRemoved()
        {
            var edited = NewRuleVm(MarshalAlarmEventType.Detection);
            var wizard = new WizardAlarmRules(edited) { IsEditor = true };
            // The editor starts with the edited rule's single detection source.
            Assert.Single(wizard.GetAlarmSources<clAlarmSourceDetection>());

            // Adding the type the wizard already has keeps its sources.
            wizard.AddEventType(MarshalAlarmEventType.Detection);
            Assert.Single(wizard.Sources);

            // Switching to another type clears the sources of the old type.
            wizard.AddEventType(MarshalAlarmEventType.External);
            Assert.Empty(wizard.Sources);
            Assert.Equal(MarshalAlarmEventType.External, wizard.Type);

            var external = new clAlarmSourceExternal { IsCreated = true, Guid = Guid.NewGuid() };
            // After the switch, a source of the new type is accepted and found by its own type.
            wizard.AddSource(new List<clAlarmSourceBase> { external });
            Assert.Same(external, wizard.GetAlarmSources<clAlarmSourceExternal>().Single());
            Assert.Empty(wizard.GetAlarmSources<clAlarmSourceDetection>());

            var replacement = NewRuleVm(MarshalAlarmEventType.External);
            // The replacement rule takes the edited rule's place in the result.
            wizard.AddResult(new List<IAlarmRuleVm> { replacement });

            Assert.Same(replacement, wizard.GetResult().Single());
            // The edited rule is reported as removed and flagged deleted, while the replacement is
            // not flagged.
            Assert.Same(edited, wizard.GetRemovedResult().Single());
            Assert.True(edited.GetAlarmRule().IsDeleted);
            Assert.False(replacement.GetAlarmRule().IsDeleted);
        }

        /// <summary>
        /// A rule without a schedule whose mode is switched counts as edited, so the rules' Save stores it.
        /// </summary>
        [Fact]
        public void ModeChangeOfARuleWithoutAScheduleCountsAsAnEdit()
        {
            var vm = NewRuleVm(MarshalAlarmEventType.Detection);
            Assert.False(vm.IsEdited);

            vm.AlarmRuleModeVm.Mode = MarshalAlarmRuleMode.Active;

            Assert.True(vm.IsEdited);
        }

        [Fact]
        public void DeepTriggerCloneGetsItsOwnClientParametersSoSplitTriggersStayApart()
        {
            var trigger = new clTriggerAlarmChannel { Guid = Guid.NewGuid(), IsEdited = true };
            // GetParameters hands out the trigger's own client parameters object, which the test
            // fills with two addresses and one login.
            var parameters = trigger.GetParameters<clTriggerOnClientParameters>();
            parameters.Ips = new List<string> { "10.0.0.1", "10.0.0.2" };
            parameters.Logins = new List<string> { "operator" };
            // The trigger is given number 4, which the clone must carry over.
            var triggerVm = new TriggerVm(trigger, 4);

            // Clone(true) copies the trigger and its parameters, and the next line changes the
            // copied parameters only.
            var deep = triggerVm.Clone(true);
            deep.GetTrigger().GetParameters<clTriggerOnClientParameters>().Ips = new List<string> { "10.0.0.2" };

            Assert.NotSame(trigger, deep.GetTrigger());
            // The source stays shared between original and clone, and the Guid and number are
            // carried over.
            Assert.Same(trigger.Source, deep.GetTrigger().Source);
            Assert.Equal(trigger.Guid, deep.TriggerGuid);
            Assert.Equal(4, deep.Number);
            // The original still has both addresses, so the clone's parameters are a separate
            // object.
            Assert.Equal(new[] { "10.0.0.1", "10.0.0.2" }, parameters.Ips);
            // Logins, which the clone never changed, still match the original.
            Assert.Equal(new[] { "operator" }, deep.GetTrigger().GetParameters<clTriggerOnClientParameters>().Logins);

            // Clone(false) shares the original trigger instance.
            Assert.Same(trigger, triggerVm.Clone(false).GetTrigger());
        }

        [Fact]
        public void TriggerWizardKeepsRemovedStoredTriggersAndDropsNewOnesWhenTheTypeChanges()
        {
            var stored = new clTriggerRecordChannel { Guid = Guid.NewGuid() };
            var wizard = new WizardTriggers(new TriggerVm(stored, 1)) { IsEditor = true };
            // The wizard's type follows the kind of the stored trigger.
            Assert.Equal(WizardTriggerType.Record, wizard.Type);

            var added = new clTriggerRecordEvent { Guid = Guid.NewGuid(), IsCreated = true };
            wizard.Add(added);
            // A trigger added after the stored one gets the next number, 2.
            Assert.Equal(2, wizard.Triggers.Last().Number);

            // Changing the type empties the trigger list.
            wizard.Type = WizardTriggerType.Alarm;

            Assert.Empty(wizard.Triggers);
            // The stored trigger moves to RemoveTriggers and is flagged deleted, while the newly
            // created one is dropped with no delete flag.
            Assert.Same(stored, wizard.RemoveTriggers.Single().GetTrigger());
            Assert.True(stored.IsDeleted);
            Assert.False(added.IsDeleted);
        }
    }
}
