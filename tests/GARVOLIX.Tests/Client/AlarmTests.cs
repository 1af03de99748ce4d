/*
 * Checks that the client alarm objects carry their data across the marshal boundary both ways, and
 * that templates built as the editor builds them pass validation. Each test builds marshal or
 * client objects by hand, converts them, and asserts on what comes back. A trigger's kind, source
 * and parameters, and a rule's source with its back-reference, are followed into the client
 * objects and back out through CreateMarshal.
 */
using System;
using System.Linq;
using GARVOLIX.Client.Alarm;
using GARVOLIX.Client.Alarm.Rules.Sources;
using GARVOLIX.Client.Alarm.Templates;
using GARVOLIX.Client.Alarm.Templates.Alarms;
using GARVOLIX.Client.Alarm.Templates.Base;
using GARVOLIX.Client.Alarm.Templates.OpenWindows;
using GARVOLIX.Client.Alarm.Templates.Records;
using GARVOLIX.Client.Alarm.Templates.TriggerSource;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.SurvGrid;
using GARVOLIX.Client.Alarm.Templates.TriggerParameters;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Alarms;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerSource;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.SurveillanceGrid;
using Xunit;

namespace GARVOLIX.Tests.Client
{
    public class AlarmTests
    {
        [Fact]
        public void TemplateTriggersKeepTheirKindSourceAndParametersBothWays()
        {
            var channelGuid = Guid.NewGuid();
            // The trigger's TemplateGuid is never set here; the assertion on back.TemplateGuid
            // shows that CreateMarshal fills it from the owning template.
            var mTrigger = new MarshalTriggerAlarmChannel { Guid = Guid.NewGuid() };
            ((MarshalTriggerChannelSource)mTrigger.Source).ChannelGuid = channelGuid;
            // The same holds for parameters: a new alarm-channel trigger must start with window
            // parameters, or this cast throws.
            var mParameters = (MarshalTriggerWindowParameters)mTrigger.Parameters;
            mParameters.Monitor = 2;
            mParameters.Ips.Add("10.0.0.5");
            var mTemplate = new MarshalTemplate { Guid = Guid.NewGuid(), Name = "night" };
            mTemplate.Triggers.Add(mTrigger);

            var template = new clTemplate(mTemplate);

            var trigger = Assert.IsType<clTriggerAlarmChannel>(template.Triggers.Single());
            // The trigger holds window parameters, so asking for record parameters gives null
            // rather than throwing.
            Assert.Null(trigger.GetParameters<clTriggerRecordParameters>());
            // The same parameters object can also be read as clTriggerOnClientParameters, and the
            // IP list set on the marshal side shows up there.
            Assert.Equal(new[] { "10.0.0.5" }, trigger.GetParameters<clTriggerOnClientParameters>().Ips);
            // This edit goes through the client object only; the assertion on Monitor 3 after
            // CreateMarshal proves the change is written back.
            trigger.GetParameters<clTriggerWindowParameters>().Monitor = 3;

            var back = Assert.IsType<MarshalTriggerAlarmChannel>(template.CreateMarshal().Triggers.Single());
            Assert.Equal(mTemplate.Guid, back.TemplateGuid);
            Assert.Equal(channelGuid, ((MarshalTriggerChannelSource)back.Source).ChannelGuid);
            Assert.Equal(3, ((MarshalTriggerWindowParameters)back.Parameters).Monitor);
        }

        [Fact]
        public void RuleSourceKnowsItsRuleAndInputSourcesMatchByDeviceAndInput()
        {
            var deviceGuid = Guid.NewGuid();
            var mRule = new MarshalAlarmRule
                            {
                                Guid = Guid.NewGuid(),
                                Name = "door",
                                Source = new MarshalAlarmSourceInput { Guid = Guid.NewGuid(), DeviceGuid = deviceGuid, AlarmInputNumber = 1 }
                            };

            var rule = new clAlarmRule(mRule);

            var source = Assert.IsType<clAlarmSourceInput>(rule.Source);
            // The converted source points back at the rule that owns it, so code holding only the
            // source can reach the rule.
            Assert.Same(rule, source.AlarmRule);
            Assert.Equal("door", rule.ToString());
            // Equality compares only the device guid and the input number. The new source here has
            // no Guid and no rule, yet with device and input 1 it is equal; with input 2 it is
            // not.
            Assert.True(source.Equals(new clAlarmSourceInput { GuidDevice = deviceGuid, AlarmInputNumber = 1 }));
            Assert.False(source.Equals(new clAlarmSourceInput { GuidDevice = deviceGuid, AlarmInputNumber = 2 }));
            var mSource = (MarshalAlarmSourceInput)rule.CreateMarshal().Source;
            // On the way out, the marshal source carries the owning rule's guid.
            Assert.Equal(rule.Guid, mSource.AlarmRuleGuid);
            Assert.Equal(deviceGuid, mSource.DeviceGuid);
        }

        /// <summary>
        /// The template editor (AlarmTemplateVm) enables Apply only when template.Validate() passes, and the server
        /// runs the same TemplateValidator on Save: a trigger made by the wizards, with the channel or grid chosen
        /// in the tree, must pass it.
        /// </summary>
        [Theory]
        [InlineData("alarm channel")]
        [InlineData("record channel")]
        [InlineData("open window")]
        public void TemplateWithAChosenChannelOrGridPassesTheValidator(string kind)
        {
            var channel = new clChannel(new MarshalChannel { Guid = Guid.NewGuid(), Name = "gate", RecordSettings = new MarshalChannelRecordSettings(), PreRecordSettings = new MarshalChannelPreRecordSettings() });
            clTriggerBase trigger;
            if (kind == "alarm channel")
            {
                // IsCreated is set as the wizards set it, and the channel is given as the tree
                // choice would give it.
                trigger = new clTriggerAlarmChannel { Guid = Guid.NewGuid(), IsCreated = true, Channel = channel };
            }
            else if (kind == "record channel")
            {
                trigger = new clTriggerRecordChannel { Guid = Guid.NewGuid(), IsCreated = true, Channel = channel };
            }
            else
            {
                trigger = new clTriggerOpenWindow { Guid = Guid.NewGuid(), IsCreated = true };
                // An open-window trigger takes a surveillance grid, not a channel, so its source
                // is set through clTriggerSurvSource.
                var grid = new clSurvGrid(new MarshalSurvGrid(Guid.NewGuid(), Guid.NewGuid()) { Name = "hall" });
                ((clTriggerSurvSource)trigger.Source).SurvGrid = grid;
                ((clTriggerSurvSource)trigger.Source).SurvGuid = grid.Guid;
            }
            var template = new clTemplate { Guid = Guid.NewGuid(), IsCreated = true, Name = "night" };
            template.Triggers.Add(trigger);

            var result = template.Validate();

            // The errors are joined into the failure message, so a failed run shows why validation
            // refused. A null Errors is treated as empty so it does not throw.
            Assert.True(result.Succeeded, string.Join("; ", result.Errors ?? new string[0]));
        }
    }
}
