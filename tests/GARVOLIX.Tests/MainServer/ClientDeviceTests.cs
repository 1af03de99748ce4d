using System;
using System.Linq;
using System.Threading;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks.Devices;
using GARVOLIX.MarshalObjects.Tasks.Events;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.OnvifCamera;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.TaskClient.Perimeters;
using GARVOLIX.TaskClient.Tasks.Device;
using Xunit;

namespace GARVOLIX.Tests.MainServer
{
    /// <summary>
    /// The operator's device jobs on the started main server through the client code as 005's view models start
    /// them, against the ONVIF camera stand-in: the manual add (ManualFindDeviceControlVm through 030's
    /// DeviceAddManualClientTask, its report read from the server's per-device events as AutoFindDevicesControlVm
    /// reads them) and the device reconnect of the perimeter tree (DeviceReconnectHandler).
    /// </summary>
    public class ClientDeviceTests
    {
        private const int CameraPort = 41400;

        private static clConfigServer Start()
        {
            return TestMainServer.Instance.Login("admin", "admin");
        }

        /// <summary>
        /// The manual add dialog's add (address, port, user, password, ONVIF chosen). The server ends the task once
        /// its attempts are waited on, and tells each device's result by event: the one for the port is returned.
        /// </summary>
        private static EventDataBase AddByHand(clConfigServer server, int port, string password)
        {
            var events = TestServer.Events();
            var state = DeviceAddManualClientTask.RunAsync(ClientParameters.ConfigurationServerId, "127.0.0.1", port.ToString(),
                true, false, "admin", password, server.Guid, false);
            EventDataBase result = null;
            Assert.True(SpinWait.SpinUntil(() => (result = events.FirstOrDefault(e => (e as PerimeterDeviceAdd)?.Device.Port == port
                || (e as PerimeterDeviceNotAdd)?.Device.Port == port)) != null, TimeSpan.FromSeconds(120)));
            Assert.True(state.WaitFor(TimeSpan.FromSeconds(120)));
            return result;
        }

        /// <summary>The camera added by hand is defined through the ONVIF plug-in and saved with its channel, named by its number.</summary>
        [Fact]
        public void CameraAddedByHandIsDefinedSavedAndReadBackByTheClient()
        {
            var server = Start();
            using (var camera = new Camera(CameraPort, "admin", "secret", CameraPort + 1, 0))
            {
                camera.Start();

                Assert.IsType<PerimeterDeviceAdd>(AddByHand(server, CameraPort, "secret"));

                var device = clDevice.GetAllFromBd().Single(d => d.Port == CameraPort);
                Assert.IsType<MarshalVendorOnvif>(device.Vendor);
                Assert.Equal("admin", device.Login);
                // Each new channel is named by its number, from 1.
                Assert.Equal("Channel 1", Assert.Single(device.Channels).Name);
            }
        }

        /// <summary>A wrong password is refused where the plug-in reports it: the client hears why, nothing is saved.</summary>
        [Fact]
        public void WrongPasswordIsRefusedAndNothingIsSaved()
        {
            var server = Start();
            using (var camera = new Camera(CameraPort + 2, "admin", "secret", CameraPort + 3, 0))
            {
                camera.Start();

                var refused = Assert.IsType<PerimeterDeviceNotAdd>(AddByHand(server, CameraPort + 2, "wrong"));

                Assert.NotEmpty(refused.Errors);
                Assert.DoesNotContain(clDevice.GetAllFromBd(), d => d.Port == CameraPort + 2);
            }
        }

        /// <summary>
        /// The device settings' save (IndividualConfigDevicesVm: the device with its channels) that the database
        /// refuses, here for a name longer than its column, fails on the client and keeps none of the change.
        /// </summary>
        [Fact]
        public void DeviceSaveTheDatabaseRefusesFailsAndKeepsNoneOfTheChange()
        {
            var server = Start();
            using (var camera = new Camera(CameraPort + 6, "admin", "secret", CameraPort + 7, 0))
            {
                camera.Start();
                Assert.IsType<PerimeterDeviceAdd>(AddByHand(server, CameraPort + 6, "secret"));
                var device = clDevice.GetAllFromBd().Single(d => d.Port == CameraPort + 6);
                device.Name = new string('n', 300);
                device.SetEdited();
                device.Channels.Single().Name = "Gate";
                device.Channels.Single().SetEdited();

                Assert.ThrowsAny<Exception>(() => device.Save(true));
                Assert.Equal("Channel 1", clDevice.GetAllFromBd().Single(d => d.Port == CameraPort + 6).Channels.Single().Name);
            }
        }

        /// <summary>
        /// The tree's device reconnect while the camera is stopped shows the device unavailable on the client; once
        /// the camera runs again on the same ports, the next reconnect shows it connected.
        /// </summary>
        [Fact]
        public void DeviceComesBackAfterTheCameraIsStoppedAndStartedAgain()
        {
            var server = Start();
            var camera = new Camera(CameraPort + 4, "admin", "secret", CameraPort + 5, 0);
            try
            {
                camera.Start();
                Assert.IsType<PerimeterDeviceAdd>(AddByHand(server, CameraPort + 4, "secret"));
                TestMainServer.Instance.LoadPerimeter();
                var device = clDevice.GetAllFromBd().Single(d => d.Port == CameraPort + 4);

                camera.Dispose();
                camera = null;
                DeviceReconnectServerTask.RunSync(device.CreateMarshal());
                Assert.True(SpinWait.SpinUntil(() => SystemPerimeters.Instance.GetDevice(device.Guid).Status == MarshalDeviceStatuses.NotAvailable, TimeSpan.FromSeconds(60)));

                camera = new Camera(CameraPort + 4, "admin", "secret", CameraPort + 5, 0);
                camera.Start();
                DeviceReconnectServerTask.RunSync(device.CreateMarshal());
                Assert.True(SpinWait.SpinUntil(() => SystemPerimeters.Instance.GetDevice(device.Guid).Status == MarshalDeviceStatuses.Connected, TimeSpan.FromSeconds(60)));
            }
            finally
            {
                camera?.Dispose();
            }
        }
    }
}
