using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks.Devices;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.PluginCore.Info.Connect;
using GARVOLIX.PluginCore.Info.Settings;
using GARVOLIX.PluginCore.Results;
using GARVOLIX.PluginCore.Results.Connect;
using GARVOLIX.PluginCore.Results.DeviceInformation;
using GARVOLIX.TaskServer.BusinessLogic.Configs.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Devices.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Util;
using GARVOLIX.TaskServer.Domains.Factory;
using GARVOLIX.TaskServer.Handlers.Device;
using Xunit;

namespace GARVOLIX.Tests.TaskServer
{
    /// <summary>
    /// Adding a device as the server's handlers do, against a device that, like an ONVIF camera,
    /// accepts every login at connect and refuses a wrong one only when its details are read.
    /// </summary>
    public class DeviceAddTests
    {
        private readonly List<string> _connects = new List<string>();
        private readonly List<bool> _onlySdk = new List<bool>();
        private readonly List<Guid> _existChecks = new List<Guid>();
        private readonly List<MarshalDevice> _saved = new List<MarshalDevice>();

        public DeviceAddTests()
        {
            var server = TestServer.Instance;
            server.Fake<IVendorFactory>(
                TestServer.Call("ConnectToDeviceAsync", args =>
                {
                    var info = (ConnectToDeviceInfo)args[1];
                    _connects.Add(info.DeviceInfo.AutorizationInfo.Login + ":" + info.DeviceInfo.AutorizationInfo.Password);
                    _onlySdk.Add((bool)args[4]);
                    return System.Threading.Tasks.Task.FromResult(new ConnectToDeviceResult(5, info, new TaskExecuteResult(TimeSpan.Zero)));
                }),
                TestServer.Call("GetDeviceInformationAsync", args =>
                {
                    var info = (DeviceInformationInfo)args[1];
                    var refused = info.DeviceInfo.AutorizationInfo.Password != "right";
                    return System.Threading.Tasks.Task.FromResult(refused
                        ? new DeviceInformationResult(info, null, new TaskExecuteResult(TimeSpan.Zero, "not authorized"))
                        : new DeviceInformationResult(info, new DeviceInitializationResult(0, 0, 0, 0, "SN1", null, null, 1, "mac", "model", 80, 554, "1.0"),
                            new TaskExecuteResult(TimeSpan.Zero)));
                }));
            server.Fake<IDeviceImp>(
                TestServer.Call("Exist", args => { _existChecks.Add((Guid)args[2]); return Guid.Empty; }),
                TestServer.Call("Save", args => { _saved.Add((MarshalDevice)args[0]); return Guid.Empty; }));
            server.Fake<IDefaultPasswordsManager>(TestServer.Call("GetDefaultPasswords", args => new List<MarshalDevicePassword>
            {
                new MarshalDevicePassword(null) { Login = "admin", Password = "wrong" },
                new MarshalDevicePassword(null) { Login = "admin", Password = "right" },
                new MarshalDevicePassword(null) { Login = "root", Password = "other" }
            }));
        }

        private static MarshalConfigServer Server(string serverId)
        {
            return new MarshalConfigServer { Guid = Guid.NewGuid(), ServerId = serverId, DisplayName = serverId };
        }

        /// <summary>
        /// A device found by search carries no login: the default passwords are tried in their order
        /// until one reads the device's details, and the device is saved with that login, the one every
        /// later session connects with.
        /// </summary>
        [Fact]
        public void FoundDeviceIsSavedWithTheFirstDefaultPasswordThatReadsItsDetails()
        {
            var device = new MarshalDevice(Server("node-1")) { Guid = Guid.NewGuid(), Ip = "127.0.0.1", Port = 80, Name = "cam", VendorId = 5, Vendor = MarshalVendor.Onvif };

            new DeviceAddOneTaskServerHandler().Execute(new DeviceAddOneServerTask("node-1", device, false, false, true));

            Assert.Equal(new[] { "admin:wrong", "admin:right" }, _connects);
            Assert.All(_onlySdk, onlySdk => Assert.True(onlySdk));
            var saved = Assert.Single(_saved);
            Assert.Equal("admin", saved.Login);
            Assert.Equal("right", saved.Password);
        }

        /// <summary>
        /// A device added by hand lands on the server the operator chose, not on the configuration
        /// server that runs the task: the duplicate check, the saved device and the clients' event name
        /// it; with ONVIF chosen it is added as an ONVIF device.
        /// </summary>
        [Fact]
        public void ManuallyAddedDeviceLandsOnTheChosenServer()
        {
            var configServer = Server("config");
            var chosen = Server("node-2");
            TestServer.Instance.Fake<IConfigServerImp>(
                TestServer.Call("GetByServerId", args => configServer),
                TestServer.Call("GetByGuid", args => (Guid)args[0] == chosen.Guid ? chosen : null));
            var task = new DeviceAddManualServerTask("config", "127.0.0.1", "80", false, false, "", "", chosen.Guid, false);
            var events = TestServer.Events();

            var device = ((List<MarshalDevice>)typeof(DeviceAddManualTaskServerHandler)
                .GetMethod("MakeDevices", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { task })).Single();
            new DeviceAddOneTaskServerHandler().Execute(new DeviceAddOneServerTask("config", device, true, false, task.UseSdkControlProtocol));

            Assert.Equal(MarshalVendor.Onvif, device.Vendor);
            Assert.Equal(new[] { chosen.Guid }, _existChecks);
            Assert.Equal(chosen.Guid, Assert.Single(_saved).DeviceConfigServerGuid);
            Assert.True(SpinWait.SpinUntil(() => events.OfType<PerimeterDeviceAdd>().Any(e => e.Device.Guid == device.Guid), 5000));
            Assert.Equal(chosen.Guid, events.OfType<PerimeterDeviceAdd>().Single(e => e.Device.Guid == device.Guid).Server.Guid);
        }
    }
}
