using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Devices;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Enums;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources;
using GARVOLIX.MarshalObjects.Marshal.Device.GroupConfig;
using GARVOLIX.TaskServer.BusinessLogic.AlarmServices;
using GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Interfaces;
using GARVOLIX.TaskServer.TaskServerFacade.Devices.GroupConfig;
using GARVOLIX.TaskServer.TaskServerFacade.Ptz;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.OnvifCamera;
using GARVOLIX.PluginCore.Enums;
using GARVOLIX.TaskServer;
using GARVOLIX.TaskServer.BusinessLogic.Configs.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Devices.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.EntitySystemPerimeter;
using GARVOLIX.TaskServer.BusinessLogic.Helpers;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.Core.Tasks.Messages;
using GARVOLIX.TaskServer.Domains;
using GARVOLIX.TaskServer.Domains.Factory;
using GARVOLIX.TaskServer.Handlers.Device;
using GARVOLIX.TaskServer.TaskServerFacade.Devices;
using Ninject;
using Xunit;

namespace GARVOLIX.Tests.TaskServer
{
    /// <summary>
    /// The server's device jobs against the ONVIF camera stand-in: the server's device tasks run through its
    /// task dispatcher on a fresh configuration database, and reach plug-in 022 through VendorFactory and
    /// PluginsManager's ONVIF worker, which loads the plug-in from Plugins/ beside the server's assemblies in a
    /// domain of its own, as the server's config has it.
    /// </summary>
    public class OnvifDeviceServerTests : IClassFixture<OnvifDeviceServerTests.ServerFixture>
    {
        private const int CameraPort = 41400;
        private readonly ServerFixture _fixture;

        public OnvifDeviceServerTests(ServerFixture fixture)
        {
            _fixture = fixture;
        }

        public sealed class ServerFixture : IDisposable
        {
            private TestDatabase _database;
            public MarshalConfigServer Server;
            public Camera Camera;
            public MarshalDevice Device;
            public readonly System.Collections.Concurrent.ConcurrentQueue<GARVOLIX.MarshalObjects.Tasks.Events.EventDataBase> Events = TestServer.Events();
            private TaskDispatcher _savedDispatcher;
            private readonly MarshalConfigServer _savedServer = ServerNodeParameters.Instance.CurrentServer;

            public ServerFixture()
            {
                // Outside any ambient transaction an earlier test left on this thread, as the server starts.
                using (new System.Transactions.TransactionScope(System.Transactions.TransactionScopeOption.Suppress))
                {
                    Start();
                }
            }

            private void Start()
            {
                var server = TestServer.Instance;
                // The server's own parts throughout, none of the fakes other tests left.
                server.Fakes.Clear();
                _database = TestDatabase.Create();
                // As the main server reads its settings: the database's connection string that its executed tasks are logged with.
                ServerNodeParameters.Instance.InitializeFromConfigFile();
                // As the server's start: this server is registered in the configuration and becomes the current one.
                server.Get<IConfigSystemImp>().RegisterConfigurationIfNotExist(new string[0]);
                Server = ServerNodeParameters.Instance.CurrentServer;
                server.Get<ISystemPerimeter>().Load(false);

                _savedDispatcher = TaskDispatcher.Instance;
                // As MainServerStarter.InitializeTaskDispatcher starts the server's dispatcher.
                TaskDispatcherClientAdapter.Instance = new TaskDispatcherClientAdapter();
                var dispatcher = new MainServerTaskDispatcher(null);
                TaskDispatcher.Instance = dispatcher;
                dispatcher.Start(server.Get<IExecutedTaskRepository>());
                var handlers = ServerTaskHandlerHolder.Instance;
                handlers.RegisterHandlerType(DeviceAddManualServerTask.ID, typeof(DeviceAddManualTaskServerHandler));
                handlers.RegisterHandlerType(DeviceAddOneServerTask.ID, typeof(DeviceAddOneTaskServerHandler));
                handlers.RegisterHandlerType(DeviceTryDefineServerTask.ID, typeof(DeviceTryDefineTaskServerHandler));
                handlers.RegisterHandlerType(DeviceReconnectServerTask.ID, typeof(DeviceReconnectServerHandler));
                handlers.RegisterHandlerType(ChannelReconnectServerTask.ID, typeof(ChannelReconnectServerHandler));

                Camera = new Camera(CameraPort, "admin", "secret", CameraPort + 1, 0);
                Camera.Start();
                Device = AddByHand(Server, CameraPort, "secret");
            }

            public void Dispose()
            {
                // The plug-in stays loaded in its domain, as in the server until it stops: under Mono, unloading a
                // domain whose plug-in still has reads running crashes the process.
                Camera.Dispose();
                // Stopped as MainServerStarter.OnServerStopped stops them (the status holder is an internal class).
                ClientMessageDispatcher.Instance.Stop();
                ClientRemoteMessageDispatcher.Instance.Stop();
                var holder = typeof(TaskDispatcherClientAdapter).Assembly.GetType("GARVOLIX.TaskServer.Core.Tasks.TaskStatusHolder");
                holder.GetMethod("Stop").Invoke(holder.GetField("Instance").GetValue(null), null);
                TaskDispatcher.Instance = _savedDispatcher;
                ServerNodeParameters.Instance.LoadConfiguration(_savedServer);
                _database.Dispose();
            }
        }

        private static MarshalDevice AddByHand(MarshalConfigServer server, int port, string password)
        {
            // As the operator's manual add (003/005's dialog through 030's DeviceAddManualClientTask) asks the server.
            var task = new DeviceAddManualServerTask(server.ServerId, "127.0.0.1", port.ToString(), true, false, "admin", password, server.Guid, false);
            Assert.True(task.RunAsync().WaitFor(TimeSpan.FromSeconds(90)));
            return new DeviceFacade().GetAll(server.ServerId).SingleOrDefault(d => d.Port == port);
        }

        private MarshalDevice Device
        {
            get { return _fixture.Device; }
        }

        private Guid Channel
        {
            get { return _fixture.Device.Channels.Single().Guid; }
        }

        /// <summary>
        /// The operator adds the camera by address, port, user and password: the server defines it through the
        /// ONVIF plug-in and saves it with its channel, and the clients are told of it and read it back.
        /// </summary>
        [Fact]
        public void CameraAddedByHandIsSavedWithItsChannel()
        {
            Assert.NotNull(Device);
            Assert.Equal((int)Vendor.Onvif, Device.VendorId);
            Assert.Equal("OC" + CameraPort, Device.SerialNo);
            Assert.Equal("admin", Device.Login);
            Assert.Equal(Device.Guid, Assert.Single(new ChannelFacade().GetByDeviceGuid(Device.Guid)).DeviceGuid);
            Assert.True(SpinWait.SpinUntil(() => _fixture.Events.OfType<PerimeterDeviceAdd>().Any(e => e.Device.Guid == Device.Guid), 5000));
        }

        /// <summary>
        /// A wrong password is refused where the plug-in reports it, when the device's details are read: nothing
        /// is saved, and the clients hear why.
        /// </summary>
        [Fact]
        public void WrongPasswordIsRefusedAndNothingIsSaved()
        {
            using (var other = new Camera(CameraPort + 2, "admin", "secret", CameraPort + 3, 0))
            {
                other.Start();
                var events = TestServer.Events();

                Assert.Null(AddByHand(_fixture.Server, CameraPort + 2, "wrong"));

                Assert.True(SpinWait.SpinUntil(() => events.OfType<PerimeterDeviceNotAdd>().Any(e => e.Device.Port == CameraPort + 2), 5000));
                Assert.NotEmpty(events.OfType<PerimeterDeviceNotAdd>().Single(e => e.Device.Port == CameraPort + 2).Errors);
            }
        }

        /// <summary>
        /// A device added by hand as undefined (the manual add dialog with the SDK protocol chosen, 005's
        /// ManualAddDeviceControlVm through 006's clDevice) is defined from its settings window (ConfigDeviceVm): the
        /// server finds the ONVIF camera behind it and saves what the plug-in reads.
        /// </summary>
        [Fact]
        public void UndefinedDeviceIsDefinedThroughThePlugin()
        {
            using (var other = new Camera(CameraPort + 4, "admin", "secret", CameraPort + 5, 0))
            {
                var device = new clDevice(new clConfigServer(_fixture.Server))
                {
                    Name = "gate", Ip = "127.0.0.1", Port = CameraPort + 4, Login = "admin", Password = "secret", Vendor = MarshalVendor.Undefined,
                    Channels = new List<clChannel>()
                };
                device.Channels.Add(new clChannel { CoupledDevice = device, Name = "gate 1", Number = 0, RecordSettings = new clChannelRecordSettings(), PreRecordSettings = new clChannelPreRecordSettings(), Streams = new List<clStream>() });
                var added = new DeviceFacade().ManualAddDevice(device.CreateMarshalWithChannel());
                // The add starts a define of its own, which finds no camera listening yet: once the dispatcher has
                // logged it as executed, the camera starts and the settings window's define alone runs.
                var dispatcher = (ServerTaskDispatcher)TaskDispatcher.Instance;
                Assert.True(SpinWait.SpinUntil(() => dispatcher.GetAllTaskFromDatabase().OfType<DeviceTryDefineServerTask>().Any(), 60000));
                other.Start();

                var result = DeviceTryDefineServerTask.RunSync(_fixture.Server.ServerId, added, false);

                Assert.True(result.ConnectionSuccess);
                Assert.True(result.UpdateSuccess);
                var saved = new DeviceFacade().GetByGuid(added.Guid);
                Assert.Equal((int)Vendor.Onvif, saved.VendorId);
                Assert.Equal("OC" + (CameraPort + 4), saved.SerialNo);
            }
        }

        /// <summary>
        /// A stream template is applied to the camera through the device settings facade, as the group settings
        /// screen does, and the camera's settings read back through it show the change.
        /// </summary>
        [Fact]
        public void EncoderSettingsAreChangedAndReadThroughTheSettingsFacade()
        {
            var templates = new GroupTemplatesFacade();
            var stream = templates.GetGroupTemplateTypes().Single(type => type.Guid == GARVOLIX.PluginCore.Info.Settings.SettingsTypes.EncodeSettings);
            // A new template as the template window's client objects make it (006 clGroupTemplate.CreateMarshal).
            var template = new MarshalGroupTemplate { Guid = Guid.NewGuid(), IsCreated = true, Title = "HD", TemplateTypeGuid = stream.Guid };
            template.Values = new List<MarshalSettingValue>
            {
                new MarshalSettingValue { Guid = Guid.NewGuid(), IsCreated = true, TemplateGuid = template.Guid, SettingGuid = stream.Settings.Single(s => s.Abbrv == "VID_RES").Guid, Value = "1920;1080" }
            };
            templates.SaveTemplate(template);
            var facade = new SettingsFacade();

            var set = facade.SetSettings(Device.Guid, new List<int> { 0 }, template.Guid);

            Assert.True(Assert.Single(set.ResultsCollection).IsSuccess);
            Assert.Equal("1920;1080", facade.GetSettings(Device.Guid, Channel, template.Guid).Settings["VID_RES"]);
        }

        /// <summary>
        /// The channel's presets are listed through the PTZ facade, and going to one moves the camera's head there.
        /// </summary>
        [Fact]
        public void PresetIsListedAndGoneTo()
        {
            var ptz = new PtzFacade();
            Assert.True(ptz.CheckPtzEnable(Channel));
            Assert.Equal(new List<int> { 0, 1, 2 }, ptz.GetPresetNumbers(Channel));

            ptz.PtzGoToPreset(Channel, 2);

            Assert.Equal(new[] { 0.7f, -0.4f, 0.6f }, _fixture.Camera.Position);
        }

        /// <summary>
        /// With the device listened to for detections (as an active rule has it), the camera's motion starts and
        /// ends the channel's detection alarm on the server.
        /// </summary>
        [Fact]
        public void MotionRaisesTheChannelsDetectionAlarm()
        {
            var starts = new System.Collections.Concurrent.BlockingCollection<object>();
            TestServer.Instance.Fake<IAlarmServiceExecuteImp>(
                TestServer.Call("StartAsync", args => { starts.Add(args[0]); return null; }),
                TestServer.Call("StopAsync", args => { starts.Add(args[0]); return null; }));
            var alarms = new AlarmService();
            try
            {
                alarms.SubscribeToAlarmServiceEvents();
                alarms.SubscribeToDevice(Device, MarshalAlarmEventType.Detection, 0);
                // The plug-in subscribes its pull point on the camera in the background.
                Thread.Sleep(2000);

                _fixture.Camera.SetMotion(true);
                object source;
                Assert.True(starts.TryTake(out source, TimeSpan.FromSeconds(20)));
                Assert.Equal(Channel, ((MarshalAlarmSourceDetection)source).GuidChannel);
                _fixture.Camera.SetMotion(false);
                Assert.True(starts.TryTake(out source, TimeSpan.FromSeconds(20)));
            }
            finally
            {
                // The plug-in stops listening before the service's token is cancelled: the service's own unsubscribe runs in
                // the background, and its Dispose could cancel it before it ran, leaving the plug-in's pull loop calling
                // back into this domain until the test domain was unloaded under it (a native crash at the process's end).
                TestServer.Instance.Get<IVendorFactory>().StopDeviceAlarmListen(Device.VendorId, Device.ToStopDeviceAlarmListenInfo(MarshalAlarmEventType.Detection), null).Wait(TimeSpan.FromSeconds(20));
                alarms.Dispose();
                TestServer.Instance.Fakes.Remove(typeof(IAlarmServiceExecuteImp));
            }
        }

        /// <summary>
        /// A device reconnect while the camera is stopped leaves it unavailable; once the camera runs again, the
        /// next reconnect connects it, and its channel's streams are reconnected.
        /// </summary>
        [Fact]
        public void DeviceIsReconnectedAfterTheCameraIsStoppedAndStartedAgain()
        {
            var perimeter = TestServer.Instance.Get<ISystemPerimeter>();
            _fixture.Camera.Dispose();
            new DeviceReconnectServerTask(Device).RunAsync().WaitFor(TimeSpan.FromSeconds(30));
            Assert.True(SpinWait.SpinUntil(() => perimeter.GetDevice(Device.Guid).Status == MarshalDeviceStatuses.NotAvailable, 20000));

            _fixture.Camera = new Camera(CameraPort, "admin", "secret", CameraPort + 1, 0);
            _fixture.Camera.Start();
            new DeviceReconnectServerTask(Device).RunAsync().WaitFor(TimeSpan.FromSeconds(30));
            Assert.True(SpinWait.SpinUntil(() => perimeter.GetDevice(Device.Guid).Status == MarshalDeviceStatuses.Connected, 20000));

            var channel = perimeter.GetDevice(Device.Guid).Channels.Single();
            var reconnect = new ChannelReconnectServerTask(channel, new List<MarshalStreamTypes> { MarshalStreamTypes.MainStream }, _fixture.Server.ServerId).Run();
            Assert.Equal("StageEnd", reconnect.Progress.StageId);
        }
    }
}
