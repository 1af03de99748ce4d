using System;
using System.Linq;
using System.Reflection;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.OnvifCamera;
using GARVOLIX.PluginCore.Enums;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.TaskClient.Tasks.Device;
using GARVOLIX.TaskServer.Domains;
using GARVOLIX.TaskServer.Domains.Plugins;
using Xunit;

namespace GARVOLIX.Tests.MainServer
{
    /// <summary>
    /// The operator's manual add of a camera on the started main server: the client code starts 030's
    /// DeviceAddManualClientTask as 005's ManualFindDeviceControlVm does, the server defines the ONVIF camera
    /// stand-in through plug-in 022 and saves it, and the client reads the devices back.
    /// </summary>
    public class ClientDeviceTests
    {
        private const int CameraPort = 41450;

        private static clConfigServer Start()
        {
            var server = TestMainServer.Instance;
            var configServer = server.Login("admin", "admin");
            // The plug-ins are beside the tests, not in a Plugins/ folder: the ONVIF worker's domain is made on
            // the tests' folder (as OnvifDeviceServerTests does).
            var domain = typeof(PluginWorkerBase).GetField("_pluginsDomain", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(PluginsManager.GetWorker(Vendor.Onvif));
            var folder = AppDomain.CurrentDomain.BaseDirectory;
            if (!folder.Equals(Field("_pathToAssemblies").GetValue(domain)))
            {
                Field("_domain").SetValue(domain, AppDomain.CreateDomain("OnvifDomain", null, new AppDomainSetup { ApplicationBase = folder }));
                Field("_pathToAssemblies").SetValue(domain, folder);
            }
            return configServer;
        }

        private static FieldInfo Field(string name)
        {
            return typeof(PluginsDomain).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
        }

        /// <summary>The manual add dialog's add: address, port, user and password, through the client's task dispatcher.</summary>
        private static void AddByHand(clConfigServer server, int port, string password)
        {
            var state = DeviceAddManualClientTask.RunAsync(ClientParameters.ConfigurationServerId, "127.0.0.1", port.ToString(),
                true, false, "admin", password, server.Guid, false);
            Assert.True(state.WaitFor(TimeSpan.FromSeconds(90)));
        }

        /// <summary>The camera added by hand is defined through the ONVIF plug-in and saved with its channel.</summary>
        [Fact]
        public void CameraAddedByHandIsDefinedSavedAndReadBackByTheClient()
        {
            var server = Start();
            using (var camera = new Camera(CameraPort, "admin", "secret", CameraPort + 1, 0))
            {
                camera.Start();

                AddByHand(server, CameraPort, "secret");

                var device = clDevice.GetAllFromBd().Single(d => d.Port == CameraPort);
                Assert.IsType<MarshalVendorOnvif>(device.Vendor);
                Assert.Equal("admin", device.Login);
                Assert.NotEmpty(device.Channels);
            }
        }
    }
}
