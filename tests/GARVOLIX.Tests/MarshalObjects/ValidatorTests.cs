/*
 * Case tables for the ValidateHelper patterns, the schedule interval check, and the device and
 * alarm template validators. Each case pairs one input with whether it must be accepted. The
 * template tests build triggers whose source channel is either set or left unset.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Alarms;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Records;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerSource;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Validator;
using GARVOLIX.MarshalObjects.Validator.Alarm;
using GARVOLIX.MarshalObjects.Validator.Devices;
using GARVOLIX.MarshalObjects.Validator.Schedule;
using Xunit;

namespace GARVOLIX.Tests.MarshalObjects
{
    public class ValidatorTests
    {
        [Theory]
        [InlineData("192.168.1.10", true)]
        [InlineData("10.0.0.1", true)]
        [InlineData("0.1.1.1", false)]
        [InlineData("192.168.01.1", false)]
        [InlineData("192.168.1", false)]
        [InlineData("server", false)]
        public void IpAddressPattern(string ip, bool accepted)
        {
            // A zero first octet, a leading zero in an octet, only three octets and a host name
            // are all refused.
            Assert.Equal(accepted, ValidateHelper.IsMatchIp(ip));
        }

        [Theory]
        [InlineData("1", true)]
        [InlineData("8090", true)]
        [InlineData("65535", true)]
        [InlineData("65536", false)]
        [InlineData("0", false)]
        [InlineData("080", false)]
        public void PortPattern(string port, bool accepted)
        {
            // Accepted ports run from 1 to 65535 and have no leading zero, so "0", "65536" and
            // "080" fail.
            Assert.Equal(accepted, ValidateHelper.IsMatchPort(port));
        }

        [Theory]
        [InlineData("  camera 1", true)]
        [InlineData("   ", false)]
        [InlineData("--", false)]
        public void NameNeedsALetterOrDigit(string name, bool accepted)
        {
            // Leading spaces are allowed once a letter or digit is present; only spaces or only
            // dashes fail.
            Assert.Equal(accepted, ValidateHelper.IsMatchAtLeastOneLetterOrNumber(name));
        }

        [Theory]
        [InlineData(8, 9, true)]
        [InlineData(9, 9, false)]
        [InlineData(10, 9, false)]
        public void ScheduleIntervalMustStartBeforeItStops(int startHour, int stopHour, bool accepted)
        {
            // A start of 8h and a stop of 9h passes, while an equal or later start fails, so the
            // start must be strictly earlier.
            var result = ScheduleIntervalValidator.ValidatePeriod(TimeSpan.FromHours(startHour), TimeSpan.FromHours(stopHour));

            Assert.Equal(accepted, result.Succeeded);
        }

        [Theory]
        [InlineData("Camera", "10.0.0.5", true)]
        [InlineData(" ", "10.0.0.5", false)]
        [InlineData("Camera", "", false)]
        public void DeviceNeedsNameAndAddress(string name, string ip, bool accepted)
        {
            // The port is fixed, so only the name and the IP vary. A failing result raises
            // BusinessLogicAggregateException from ThrowIfHasException.
            var device = new MarshalDevice(null) { Name = name, Ip = ip, Port = 37777 };

            var result = new DeviceValidator().Validate(device);

            Assert.Equal(accepted, result.Succeeded);
            if (!accepted)
            {
                Assert.Throws<GARVOLIX.Exceptions.BusinessLogicAggregateException>(() => result.ThrowIfHasException());
            }
        }

        [Fact]
        public void RecordChannelTriggerIsCheckedAsARecordTrigger()
        {
            // The channel is set through a cast of the trigger's Source. The trigger's type is
            // RecordChannel, and the template validates with it.
            var trigger = new MarshalTriggerRecordChannel();
            ((MarshalTriggerChannelSource)trigger.Source).Channel = new MarshalChannel();
            var template = new MarshalTemplate { Name = "night", Triggers = { trigger } };

            Assert.Equal(TemplateTriggerType.RecordChannel, trigger.Type);
            Assert.True(new TemplateValidator().Validate(template).Succeeded);
        }

        [Fact]
        public void TemplateWithAnInvalidSecondTriggerFails()
        {
            // The first trigger has a channel and the second has none, so one invalid trigger
            // fails the whole template.
            var valid = new MarshalTriggerAlarmChannel();
            ((MarshalTriggerChannelSource)valid.Source).Channel = new MarshalChannel();
            var template = new MarshalTemplate { Name = "night", Triggers = { valid, new MarshalTriggerAlarmChannel() } };

            Assert.False(new TemplateValidator().Validate(template).Succeeded);
        }
    }
}
