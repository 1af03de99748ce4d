using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GARVOLIX.Client.Alarm;
using GARVOLIX.Client.Alarm.Rules.Sources;
using GARVOLIX.Client.Alarm.Templates;
using GARVOLIX.Client.Alarm.Templates.Alarms;
using GARVOLIX.Client.Alarm.Templates.OpenWindows;
using GARVOLIX.Client.Alarm.Templates.Sound;
using GARVOLIX.Client.Alarm.Templates.TriggerParameters;
using GARVOLIX.Client.Alarm.Templates.TriggerSource;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Helper;
using GARVOLIX.Client.Schedule;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Enums;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Windows;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Events;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.TaskClient.Core.Tasks.Events;
using GARVOLIX.TaskServer;
using GARVOLIX.TaskServer.BusinessLogic.Configs.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Devices.Interfaces;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.Interface.Interfaces;
using GARVOLIX.TaskServer.Wcf.Contracts;
using GARVOLIX.ViewModels.AlarmWindow;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.Base;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.PlaySound;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.WizardStepStrategy;
using Xunit;

namespace GARVOLIX.Tests.MainServer
{
    /// <summary>
    /// The alarm job on the started server: the operator's client objects, as the rule wizard and the template and
    /// schedule editors save them, and the events of a raised rule in the client's event list (what the operator's
    /// App hands on each second to the main and alarm windows).
    /// </summary>
    public class ClientAlarmTests
    {
        [Fact]
        public void ARuleSavedByTheClient_RaisedFromOutside_PutsItsTriggersEventsInTheClientsEventList_AndStopsThem()
        {
            var configServer = TestMainServer.Instance.Login("admin", "admin");
            var user = CurrentUserHelper.GetCurrentUser();
            var schedule = new clSchedule { Guid = Guid.NewGuid(), IsCreated = true, Name = "always" };
            schedule.Save();
            var sound = new clTriggerPlaySound { Guid = Guid.NewGuid(), IsCreated = true };
            ((clTriggerSoundSource)sound.Source).PresetNumber = 4;
            sound.GetParameters<clTriggerSoundParameters>().IsAllLogin = true;
            // An external source has no channel of its own: the alarm window shows a camera of this server.
            var window = new clTriggerAlarmChannel { Guid = Guid.NewGuid(), IsCreated = true, Channel = new clChannel(Channel(configServer.ServerId)) };
            window.GetParameters<clTriggerWindowParameters>().IsAllLogin = true;
            var template = new clTemplate { Guid = Guid.NewGuid(), IsCreated = true, Name = "door alarm" };
            template.Triggers.Add(sound);
            template.Triggers.Add(window);
            template.Save();
            var rule = new clAlarmRule { Guid = Guid.NewGuid(), IsCreated = true, Name = "door", Type = MarshalAlarmEventType.External,
                Mode = MarshalAlarmRuleMode.Active, Schedule = schedule,
                Source = new clAlarmSourceExternal { Guid = Guid.NewGuid(), IsCreated = true, UserGuid = user.Guid } };
            rule.Templates.Add(template);
            rule.Save();
            // The client's poll has asked the server once, so the next answer holds what is raised from now on.
            Thread.Sleep(2500);
            EventHolder.Instance.ConsumeEvents();

            // The server's tasks run on the server's dispatcher, as in the server's own process (the client's
            // starter put its own in TaskDispatcher.Instance in this process).
            var received = TestMainServer.OnServer(() =>
            {
                // As the integration's AlarmRuleExecute raises the rule's external source.
                var source = (MarshalAlarmSourceExternal)IoCServiceServer.Instance.Get<IAlarmRuleFacade>().GetByGuid(rule.Guid).Source;
                var execute = IoCServiceServer.Instance.Get<IAlarmServiceExecuteFacade>();
                execute.StartAsync(source, DateTime.Now, Guid.NewGuid());
                var events = new List<EventDataBase>();
                Assert.True(SpinWait.SpinUntil(() => Received(events).OfType<PlaySoundEvent>().Any() && events.OfType<AlarmEvent>().Any(), 30000));
                execute.StopAsync(source, DateTime.Now);

                Assert.True(SpinWait.SpinUntil(() => Received(events).OfType<AlarmEvent>().Any(e => !e.IsActive), 30000));
                return events;
            });
            Assert.Equal(4, received.OfType<PlaySoundEvent>().Single().PresetNumber);
            var started = received.OfType<AlarmEvent>().First();
            Assert.True(started.IsActive);
            Assert.Equal(rule.Guid, started.AlarmRule.Guid);
            Assert.Equal(configServer.ServerId, started.SourceServerId);
        }

        /// <summary>
        /// The alarm template's trigger wizard, its pages walked as AlarmTemplateTriggerWizardVm walks them (the page's
        /// ApplyChanges, then the step context's next page): the play-sound type, an alarm sound, a workplace for all
        /// users and a duration make a play-sound trigger, which the template saves. The wizard's Add starts on a
        /// record trigger, whose device tree page is WPF's (not loaded under Mono): this walk starts on a new
        /// open-window trigger.
        /// </summary>
        [Fact]
        public void PlaySoundTriggerMadeByTheTriggerWizardIsSavedWithItsSoundWorkplaceAndDuration()
        {
            var configServer = TestMainServer.Instance.Login("admin", "admin");
            // A workplace of the configuration, as the settings' workplace list saves it: the wizard offers these.
            var configSystem = clConfigSystem.GetByGuid(configServer.ConfigSystemGuid, configServer);
            configSystem.ConfigClients.Add(new clConfigClient(new MarshalConfigClient { Guid = Guid.NewGuid(), IsCreated = true, ConfigSystemGuid = configSystem.Guid, IP = "10.0.0.7" }));
            configSystem.SetEdited();
            configSystem.Save();
            var wizard = new WizardTriggers(new TriggerVm(new clTriggerOpenWindow { Guid = Guid.NewGuid(), IsCreated = true }));
            var context = new WizardTriggerStepContext();
            context.Initialization(wizard);

            var type = (WisardTriggerTypeStepBase)context.Next(0);
            type.SelectedItem = type.Types.Single(item => item.Type == WizardTriggerType.PlaySound);
            type.ApplyChanges();
            var sound = (WizardSourcePlaySoundStep)context.Next(1);
            Assert.False(sound.IsValid());
            sound.SelectedPresetNumber = sound.PresetNumbers.Last();
            sound.ApplyChanges();
            var parameters = (WizardParameterPlaySoundStep)context.Next(2);
            parameters.Ips.Single(ip => ip.Name == "10.0.0.7").IsChecked = true;
            parameters.IsAllLogin = true;
            Assert.False(parameters.IsValid());
            parameters.Duration = 5;
            Assert.True(parameters.IsValid());
            parameters.ApplyChanges();

            var trigger = (clTriggerPlaySound)wizard.Triggers.Single().GetTrigger();
            var template = new clTemplate { Guid = Guid.NewGuid(), IsCreated = true, Name = "siren" };
            template.Triggers.Add(trigger);
            template.Save();
            var saved = clTemplate.GetByGuid(template.Guid).Triggers.OfType<clTriggerPlaySound>().Single();
            Assert.Equal(sound.PresetNumbers.Last(), ((clTriggerSoundSource)saved.Source).PresetNumber);
            var savedParameters = saved.GetParameters<clTriggerSoundParameters>();
            Assert.Equal(5, savedParameters.Duration);
            Assert.Equal(new[] { "10.0.0.7" }, savedParameters.Ips);
            Assert.True(savedParameters.IsAllLogin);
        }

        /// <summary>
        /// The alarm window's settings as the operator's main window makes the alarm window after the login: the
        /// client's starter has read them from the client's config file (a first start's: shown at once, minimized
        /// when alarms end, four cells).
        /// </summary>
        [Fact]
        public void AlarmWindowSettingsAreTheOnesTheClientsStarterRead()
        {
            TestMainServer.Instance.Login("admin", "admin");

            var settings = new AlarmWindowSettingsVm();

            Assert.Equal(AlarmWindowStatusOnNewEvents.Show, settings.StatusOnNewEvents);
            Assert.Equal(AlarmWindowStatusFinishEvents.Minimized, settings.StatusFinishEvents);
            Assert.Equal(4, settings.CellsCount);
        }

        /// <summary>A camera channel of the server, saved as the device-add handler saves a found device.</summary>
        private static MarshalChannel Channel(string serverId)
        {
            var server = IoCServiceServer.Instance.Get<IConfigServerImp>().GetByServerId(serverId);
            var device = new MarshalDevice(server) { Guid = Guid.NewGuid(), IsCreated = true, Name = "cam", Ip = "127.0.0.1", Port = 80, Vendor = MarshalVendor.Onvif,
                VendorId = MarshalVendor.Onvif.Id, DeviceTypeId = 1, DeviceConfigServerGuid = server.Guid };
            var channel = new MarshalChannel { Guid = Guid.NewGuid(), IsCreated = true, Name = "cam:1", CoupledDevice = device, Streams = new List<MarshalStream>() };
            channel.RecordSettings = new MarshalChannelRecordSettings { Guid = Guid.NewGuid(), IsCreated = true, RecordMode = RecordMode.Stop, Channel = channel, ChannelGuid = channel.Guid };
            channel.PreRecordSettings = new MarshalChannelPreRecordSettings { Guid = Guid.NewGuid(), IsCreated = true, Channel = channel, ChannelGuid = channel.Guid, Duration = 3, Bitrate = 1024 };
            device.Channels.Add(channel);
            IoCServiceServer.Instance.Get<IDeviceImp>().Save(device);
            return IoCServiceServer.Instance.Get<IChannelImp>().GetByGuid(channel.Guid);
        }

        private static List<EventDataBase> Received(List<EventDataBase> received)
        {
            received.AddRange(EventHolder.Instance.ConsumeEvents());
            Thread.Sleep(100);
            return received;
        }
    }
}
