/*
 * Drives the manual add form end to end against a hosted WCF service. RecordingDeviceFacade takes
 * the place of the main server's device service and keeps the device it receives. The test sizes
 * and edits the channel list, fills the form, and runs the add command twice: once with an invalid
 * address, which must send nothing, and once with an IP. For the second run it registers the
 * server with ServerHolder and makes it the main server through ProcessManager, undoing both in a
 * finally block. The sent device is checked after the host and the server list are disposed.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Wcf;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.TaskServer.Interface.Interfaces;
using GARVOLIX.ViewModels.ConfigPerimeters;
using GARVOLIX.ViewModels.ListServers;
using Xunit;

namespace GARVOLIX.Tests.ViewModelsConfigs
{
    /// <summary>The main server's device facade: keeps the device a manual add sends.</summary>
    public class RecordingDeviceFacade : IDeviceFacade
    {
        /// <summary>
        /// Static because the host is given only the facade's type and builds the instance itself;
        /// the test has no instance to read, so it reads this field.
        /// </summary>
        public static MarshalDevice Added;

        /// <summary>
        /// The only member the test inspects; every other member returns an empty or default
        /// result.
        /// </summary>
        public MarshalDevice ManualAddDevice(MarshalDevice newDevice) { Added = newDevice; return newDevice; }
        public List<MarshalDevice> GetAll() { return new List<MarshalDevice>(); }
        public MarshalDevice GetByGuid(Guid guid) { return null; }
        public Guid Save(MarshalDevice mEntity) { return Guid.Empty; }
        public void Save(List<MarshalDevice> list) { }
        public List<MarshalConfigServer> GetServers(MarshalDevice device) { return new List<MarshalConfigServer>(); }
        public void RemoveDevices(List<MarshalDevice> devices) { }
        public bool InPerimeter(MarshalDevice device) { return false; }
        public List<MarshalDevicePassword> GetDefaultPasswordForDevices() { return new List<MarshalDevicePassword>(); }
        public void SaveDefaultPasswordForDevices(List<MarshalDevicePassword> passwords) { }
        public bool InPerimeterServer(Guid deviceGuid, string serverId) { return false; }
        public List<MarshalDevice> GetAll(string serverId) { return new List<MarshalDevice>(); }
        public bool IsExist(Guid deviceGuid) { return false; }
    }

    /// <summary>
    /// The settings' manual device form: the channel count sizes the channel list the added
    /// device is built from, and the device goes to the main server with the form's fields, the
    /// address as its IP.
    /// </summary>
    public class ManualAddDeviceTests
    {
        [Fact]
        public void ChannelCountKeepsTheEditedChannelsAndAddSendsTheFormsDeviceByIp()
        {
            // The form is filled on the test's thread, whose context its collections notify on.
            var server = new MarshalConfigServer { Guid = Guid.NewGuid(), ServerId = "manual-add", Protocol = "net.tcp", IP = "127.0.0.1" };
            // ListServersControlVm supplies the selected server that the form reads in
            // Initialization. It is disposed when the using block ends.
            using (var servers = new ListServersControlVm())
            {
                servers.SelectedServer = new clConfigServer(server);
                var vm = new ManualAddDeviceControlVm();
                vm.Initialization(servers);
                // With the form still empty, the add command can't run.
                Assert.False(vm.ManualAddDeviceCommand.CanExecute(null));

                // Growing to 3 channels and then shrinking to 2 checks that shrinking trims from
                // the end and keeps the edit made at index 1.
                vm.ChannelsNumber = 3;
                vm.NewChannels[1].RtspMain = "rtsp://gate/1";
                vm.ChannelsNumber = 2;
                Assert.Equal(2, vm.NewChannels.Count);
                Assert.Equal("rtsp://gate/1", vm.NewChannels[1].RtspMain);

                // Mono's WCF client serializes without reference tracking, so the device is sent
                // without channels (a channel refers back to its device).
                vm.ChannelsNumber = 0;
                vm.DeviceName = "Gate";
                vm.DevicePort = 37777;
                vm.DeviceLogin = "viewer";
                // With the SDK control protocol off, the sent device is expected to have
                // RtspEnabled set, as the last assertion checks.
                vm.UseSdkControlProtocol = false;

                // WithServer hosts the facade at the "DeviceFacade" endpoint and passes in the
                // port it listens on. The server's Port is set to that port before the server is
                // registered.
                TestWcfHost.WithServer(typeof(RecordingDeviceFacade), typeof(IDeviceFacade), "DeviceFacade", port =>
                {
                    server.Port = port;
                    ServerHolder.Instance.Register(new List<MarshalConfigServer> { server });
                    // The main server is reset first, then named by the ServerId of the server
                    // just registered.
                    ProcessManager.ResetMainServer();
                    ProcessManager.MainServerId = "manual-add";
                    try
                    {
                        RecordingDeviceFacade.Added = null;
                        // An unparsable address: the command runs but nothing reaches the facade,
                        // so Added stays null.
                        vm.DeviceAddress = "not an address!";
                        vm.ManualAddDeviceCommand.Execute(null);
                        Assert.Null(RecordingDeviceFacade.Added);

                        vm.DeviceAddress = "127.0.0.1";
                        vm.ManualAddDeviceCommand.Execute(null);
                    }
                    finally
                    {
                        // Runs even when an assertion above fails, so the main server and the
                        // registration don't carry over to other tests.
                        ProcessManager.ResetMainServer();
                        ServerHolder.Instance.RemoveIfNotList(new List<string>());
                    }
                });
            }

            // Read after the host and the server list are disposed; the static field still holds
            // what the second Execute sent.
            var device = RecordingDeviceFacade.Added;
            Assert.Equal("Gate", device.Name);
            Assert.Equal("127.0.0.1", device.Ip);
            // The address was given as an IP, so it lands in Ip and DomainName stays null.
            Assert.Null(device.DomainName);
            Assert.Equal(37777, device.Port);
            Assert.Equal("viewer", device.Login);
            Assert.True(device.RtspEnabled);
        }
    }
}
