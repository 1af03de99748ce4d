/*
 * Runs alarm rules end to end on a fresh test database. Helpers build the client objects for a
 * schedule, a template and its triggers, a rule, a channel and its record folder. Each helper
 * saves its object through the server facade and keeps the returned Guid. Start installs a
 * server-side task dispatcher built once per process through the server starter's private setup
 * methods. Device plug-ins and the archive manager are replaced by fakes that capture callbacks
 * and calls. The tests then raise a source and read the events that reach the clients.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using GARVOLIX.Client.Alarm;
using GARVOLIX.Client.Alarm.Rules.Base;
using GARVOLIX.Client.Alarm.Rules.Sources;
using GARVOLIX.Client.Alarm.Templates;
using GARVOLIX.Client.Alarm.Templates.Alarms;
using GARVOLIX.Client.Alarm.Templates.Base;
using GARVOLIX.Client.Alarm.Templates.Records;
using GARVOLIX.Client.Alarm.Templates.Sound;
using GARVOLIX.Client.Alarm.Templates.TriggerParameters;
using GARVOLIX.Client.Alarm.Templates.TriggerSource;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Schedule;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Enums;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources;
using GARVOLIX.MarshalObjects.Marshal.Schedule;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.PluginCore.Results.Alarm.Actions;
using GARVOLIX.PluginCore.Results.Alarm.Enum;
using GARVOLIX.PluginCore.Info.Alarm;
using GARVOLIX.TaskServer.ArchiveService.Manager.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.AlarmServices;
using GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Holders;
using GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Interfaces;
using GARVOLIX.TaskServer.Domains.Factory;
using GARVOLIX.TaskServer.BusinessLogic.Security.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Configs.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Devices.Interfaces;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.ServerParams;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.Interface.Interfaces;
using GARVOLIX.TaskServer.Starters.MainNode;
using Ninject;
using Xunit;

namespace GARVOLIX.Tests.TaskServerBusinessLogic
{
    /// <summary>
    /// The alarm job on a fresh database: the operator's client objects (as the rule wizard and the template and
    /// schedule editors fill them) are saved through the server's facades, and a raised source runs the rule's
    /// template as the server's tasks, whose events reach the clients.
    /// </summary>
    public class AlarmJobTests : IDisposable
    {
        /// <summary>
        /// Built on the first Start call and reused by every later call in the process.
        /// </summary>
        private static TaskDispatcher _serverDispatcher;
        /// <summary>
        /// The dispatcher current when the test instance is created; Dispose puts it back, so
        /// whatever Start installed does not outlive the test.
        /// </summary>
        private readonly TaskDispatcher _saved = TaskDispatcher.Instance;

        static AlarmJobTests()
        {
            // Runs once before the first test of the class and loads the server configuration into
            // ServerNodeParameters.
            ServerParamImp.ReadConfiguration(ServerNodeParameters.Instance);
        }

        /// <summary>
        /// xUnit creates a new instance for every test, so the fakes are cleared before each one.
        /// </summary>
        public AlarmJobTests()
        {
            // The server's own classes on the database, without the fakes other tests serve.
            TestServer.Instance.Fakes.Clear();
        }

        public void Dispose()
        {
            TaskDispatcher.Instance = _saved;
        }

        /// <summary>
        /// As the server's start: its task dispatcher and the task handlers it registers, once the database is there.
        /// The started server's operator client (TestMainServer) puts its own dispatcher in their place in this process.
        /// </summary>
        internal static void Start()
        {
            // Only the first call builds the dispatcher. It invokes the starter's private
            // InitializeTaskDispatcher with the executed-task repository, then
            // RegisterTaskHandlers, in that order. Handlers are registered on the dispatcher that
            // the first call set as TaskDispatcher.Instance.
            if (_serverDispatcher == null)
            {
                var starter = new ServerAppStarter();
                typeof(ServerAppStarter).GetMethod("InitializeTaskDispatcher", BindingFlags.NonPublic | BindingFlags.Instance)
                                        .Invoke(starter, new object[] { TestServer.Instance.Get<IExecutedTaskRepository>() });
                typeof(ServerAppStarter).GetMethod("RegisterTaskHandlers", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(starter, null);
                // Keeps the dispatcher that InitializeTaskDispatcher installed.
                _serverDispatcher = TaskDispatcher.Instance;
            }
            // Reinstalled on every call because other code in the process can replace
            // TaskDispatcher.Instance between tests.
            TaskDispatcher.Instance = _serverDispatcher;
        }

        /// <summary>
        /// Builds one daily schedule for every MarshalDayType, each with the single interval start
        /// to stop, so the window applies whatever day type a date falls on. The first six hex
        /// digits of a new Guid keep schedule names distinct within one database.
        /// </summary>
        private static clSchedule Schedule(TimeSpan start, TimeSpan stop)
        {
            var schedule = new clSchedule { Guid = Guid.NewGuid(), IsCreated = true, Name = "work " + Guid.NewGuid().ToString("N").Substring(0, 6) };
            foreach (MarshalDayType type in Enum.GetValues(typeof(MarshalDayType)))
            {
                var day = new clDailySchedule { Guid = Guid.NewGuid(), DayType = (int)type };
                day.SetCreated();
                day.Intervals.Add(new clScheduleInterval { Guid = Guid.NewGuid(), IsCreated = true, StartTime = start, StopTime = stop });
                schedule.DailySchedules.Add(day);
            }
            // The object's Guid is replaced by the id the facade returns, so the rule saved later
            // refers to the stored schedule.
            schedule.Guid = TestServer.Instance.Get<IScheduleFacade>().Save(schedule.CreateMarshal());
            return schedule;
        }

        private static clAlarmRule Rule(clSchedule schedule, clAlarmSourceBase source, params clTemplate[] templates)
        {
            // The dispatcher must be in place before the rule facade saves.
            Start();
            var rule = new clAlarmRule
                           {
                               IsCreated = true,
                               Guid = Guid.NewGuid(),
                               Name = "door",
                               Type = source is clAlarmSourceDetection ? MarshalAlarmEventType.Detection : MarshalAlarmEventType.External,
                               Mode = MarshalAlarmRuleMode.Schedule,
                               Schedule = schedule,
                               Source = source
                           };
            rule.Templates.AddRange(templates);
            // As with the schedule, the rule keeps the Guid returned by the save.
            rule.Guid = TestServer.Instance.Get<IAlarmRuleFacade>().Save(rule.CreateMarshal());
            return rule;
        }

        private static clTemplate Template(params clTriggerBase[] triggers)
        {
            var template = new clTemplate { Guid = Guid.NewGuid(), IsCreated = true, Name = "t " + Guid.NewGuid().ToString("N").Substring(0, 6) };
            // Triggers are added in the order given; the first test checks that execution order
            // does not follow this order.
            template.Triggers.AddRange(triggers);
            template.Guid = TestServer.Instance.Get<IAlarmTemplateFacade>().Save(template.CreateMarshal());
            return template;
        }

        private static clTriggerPlaySound Sound(int preset)
        {
            var trigger = new clTriggerPlaySound { Guid = Guid.NewGuid(), IsCreated = true };
            ((clTriggerSoundSource)trigger.Source).PresetNumber = preset;
            trigger.GetParameters<clTriggerSoundParameters>().IsAllLogin = true;
            return trigger;
        }

        /// <summary>A camera channel of this server, saved as the device-add handler saves a found device.</summary>
        internal static MarshalChannel Channel()
        {
            Start();
            TestServer.Instance.Get<IConfigSystemImp>().RegisterConfigurationIfNotExist(new string[0]);
            var server = TestServer.Instance.Get<IConfigServerImp>().GetByServerId(TestServer.Instance.Get<IConfigServerImp>().RegisterIfNotExistServerId().ServerId);
            var device = new MarshalDevice(server) { Guid = Guid.NewGuid(), IsCreated = true, Name = "cam", Ip = "127.0.0.1", Port = 80, Vendor = MarshalVendor.Onvif, VendorId = MarshalVendor.Onvif.Id, DeviceTypeId = 1, DeviceConfigServerGuid = server.Guid };
            var channel = new MarshalChannel { Guid = Guid.NewGuid(), IsCreated = true, Name = "cam:1", CoupledDevice = device, Streams = new List<MarshalStream>() };
            channel.RecordSettings = new MarshalChannelRecordSettings { Guid = Guid.NewGuid(), IsCreated = true, RecordMode = RecordMode.Stop, Channel = channel, ChannelGuid = channel.Guid };
            channel.PreRecordSettings = new MarshalChannelPreRecordSettings { Guid = Guid.NewGuid(), IsCreated = true, Channel = channel, ChannelGuid = channel.Guid, Duration = 3, Bitrate = 1024 };
            device.Channels.Add(channel);
            // The device is saved together with the channel added to it just before.
            TestServer.Instance.Get<IDeviceImp>().Save(device);
            // Returns the channel as read back from storage by its Guid, not the object built
            // here.
            return TestServer.Instance.Get<IChannelImp>().GetByGuid(device.Channels[0].Guid);
        }

        /// <summary>The channel in the server's default record folder, as the archive settings screen puts it.</summary>
        private static MarshalChannel RecordFolder(MarshalChannel channel)
        {
            // Gets or creates the archive settings of the channel's server. It then adds a default
            // record folder in the temp path with a maximum size of 1L << 30 = 1,073,741,824
            // bytes. The folder lists the channel both as an object and by Guid.
            var facade = TestServer.Instance.Get<IArchiveSettingsFacade>();
            var settings = facade.GetOrCreate(channel.CoupledDevice.Server.Guid);
            settings.RecordFolders.Add(new MarshalRecordFolder(settings.Server)
                                           {
                                               Guid = Guid.NewGuid(), IsCreated = true, Path = Path.GetTempPath(), MaxSize = 1L << 30, IsDefault = true, ArchiveSettingGuid = settings.Guid,
                                               Channels = new List<MarshalChannel> { channel }, ChannelGuids = new List<Guid> { channel.Guid }
                                           });
            facade.Save(settings);
            // The channel is read again after the settings are saved.
            return TestServer.Instance.Get<IChannelImp>().GetByGuid(channel.Guid);
        }

        /// <summary>The external source an outside client raises, as the administrator.</summary>
        private static MarshalAlarmSourceExternal Admin()
        {
            // The source holds both the first admin's Guid and the user object.
            var admin = TestServer.Instance.Get<IUserImp>().GetFirstAdmin();
            return new MarshalAlarmSourceExternal { UserGuid = admin.Guid, User = admin };
        }

        private static void Raise(DateTime date)
        {
            // Raises the external source synchronously at the given date, passing a new Guid on
            // every call.
            TestServer.Instance.Get<IAlarmServiceExecuteImp>().StartSync(Admin(), date, Guid.NewGuid());
        }

        /// <summary>
        /// A camera's motion detection, as its plug-in reports it to the alarm service that the server's start subscribes,
        /// runs the rule's template: its triggers in the order the server loads them (alarm windows before sounds), whatever
        /// order the editor added them in; the detection's end stops the alarm it started.
        /// </summary>
        [Fact]
        public void ARuleSavedByTheClient_RunsItsTemplateInTriggerOrderOnItsSourcesAlarm_AndItsEndStopsIt()
        {
            using (TestDatabase.Create())
            {
                // Set when the alarm service subscribes through the faked vendor factory; calling
                // it acts as the camera plug-in reporting an alarm.
                Action<EventDeviceAlarm> report = null;
                var listened = new List<StartDeviceAlarmListenInfo>();
                // SubscribeAlarmListen stores its first argument as the report callback.
                // StartDeviceAlarmListen records its second argument, the listen info, so the test
                // can see which device was listened to.
                TestServer.Instance.Fake<IVendorFactory>(
                    TestServer.Call("SubscribeAlarmListen", args => { report = (Action<EventDeviceAlarm>)args[0]; return null; }),
                    TestServer.Call("StartDeviceAlarmListen", args => { listened.Add((StartDeviceAlarmListenInfo)args[1]); return null; }));
                var recorded = new List<MarshalArchiveEvent>();
                var stopped = new List<MarshalArchiveEvent>();
                // The archive manager is faked, so the record trigger's start and stop are
                // captured instead of recorded.
                TestServer.Instance.Fake<IArchiveManager>(
                    TestServer.Call("StartSync", args => { recorded.Add(args[0] as MarshalArchiveEvent); return null; }),
                    TestServer.Call("StopSync", args => { stopped.Add(args[0] as MarshalArchiveEvent); return null; }));
                var channel = RecordFolder(Channel());
                var record = new clTriggerRecordChannel { Guid = Guid.NewGuid(), IsCreated = true, Channel = new clChannel(channel) };
                var alarm = new clTriggerAlarmChannel { Guid = Guid.NewGuid(), IsCreated = true, Channel = new clChannel(channel) };
                alarm.GetParameters<clTriggerWindowParameters>().IsAllLogin = true;
                var detection = new clAlarmSourceDetection { Guid = Guid.NewGuid(), IsCreated = true, GuidChannel = channel.Guid };
                // The schedule covers 00:00 to 23:59:59, so the rule is active whenever the test
                // runs. The template is given sound, alarm window and record in that order.
                var rule = Rule(Schedule(TimeSpan.Zero, new TimeSpan(23, 59, 59)), detection, Template(Sound(3), alarm, record));
                var events = TestServer.Events();

                // As OnServerStarted subscribes it (a service of its own: a server started earlier in this process keeps its one).
                new AlarmService().SubscribeToAlarmServiceEvents();
                // Subscribing starts listening on the device that owns the channel.
                Assert.Equal(channel.DeviceGuid, listened.Last().DeviceInfo.Guid);
                // Detection starts on the channel's number of that device.
                report(new EventDeviceAlarm(channel.DeviceGuid, AlarmType.SourceDetection, true, channel.ChannelNumber));
                // The end is reported once the start has run its whole template: the reaction holds the rule as executing.
                Assert.True(SpinWait.SpinUntil(() => AlarmExecutingHolder.Instance.IsExecuting(rule.CreateMarshal()), 10000));
                // Detection ends on the same channel.
                report(new EventDeviceAlarm(channel.DeviceGuid, AlarmType.SourceDetection, false, channel.ChannelNumber));

                // Two AlarmEvents are expected: one when the alarm starts and one when it stops.
                Assert.True(SpinWait.SpinUntil(() => events.OfType<AlarmEvent>().Count() == 2, 5000));
                // The record trigger started the archive for this channel with the MoveDetection
                // event type.
                Assert.Equal(MarshalRecordEventType.MoveDetection, recorded.Single().EventType);
                Assert.Equal(channel.Guid, recorded.Single().ChannelGuid);
                // Stop received the same event object that start received.
                Assert.Same(recorded.Single(), stopped.Single());
                // Expected order: [0] the active alarm window, [1] the preset 3 sound, [2] the
                // inactive alarm. The window comes before the sound even though the sound was
                // added first.
                var raised = events.Where(e => e is AlarmEvent || e is PlaySoundEvent).ToList();
                Assert.Equal(rule.Guid, ((AlarmEvent)raised[0]).AlarmRule.Guid);
                Assert.True(((AlarmEvent)raised[0]).IsActive);
                Assert.Equal(3, ((PlaySoundEvent)raised[1]).PresetNumber);
                Assert.False(((AlarmEvent)raised[2]).IsActive);
            }
        }

        [Fact]
        public void ARuleOutsideItsScheduleDoesNotRun()
        {
            using (TestDatabase.Create())
            {
                // The schedule gives every day type the same 08:00–10:00 window, so the weekday of
                // this date does not matter.
                var morning = new DateTime(2026, 12, 14, 9, 0, 0);
                var admin = TestServer.Instance.Get<IUserImp>().GetFirstAdmin();
                Rule(Schedule(new TimeSpan(8, 0, 0), new TimeSpan(10, 0, 0)), new clAlarmSourceExternal { Guid = Guid.NewGuid(), IsCreated = true, UserGuid = admin.Guid },
                     Template(Sound(5)));
                var events = TestServer.Events();

                // 12:00 is outside the 08:00–10:00 window, so this raise must not run the
                // template.
                Raise(morning.AddHours(3));
                // 09:00 is inside the window.
                Raise(morning);

                // The events reach the clients in the order raised.
                Assert.True(SpinWait.SpinUntil(() => events.OfType<PlaySoundEvent>().Any(), 5000));
                // The 12:00 raise came first, so any sound from it would already be here; exactly
                // one sound means only the 09:00 raise ran.
                Assert.Single(events.OfType<PlaySoundEvent>());
            }
        }
    }
}
