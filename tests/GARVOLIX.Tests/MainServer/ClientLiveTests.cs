using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.Remoting.Messaging;
using System.ServiceModel;
using System.Threading;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.Integration;
using GARVOLIX.IntegrationInterface.XmlSchemas;
using GARVOLIX.IntegrationInterface.XmlSchemas.Common;
using GARVOLIX.IntegrationInterface.XmlSchemas.Video;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Retranslator;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Retranslator;
using GARVOLIX.MarshalObjects.WCF;
using GARVOLIX.OnvifCamera;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.TaskClient.Tasks.Device;
using GARVOLIX.TaskServer.BusinessLogic.Security.Interfaces;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.MultiNodes.Configuration;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.Interface.Interfaces;
using Ninject;
using Xunit;

namespace GARVOLIX.Tests.MainServer
{
    /// <summary>
    /// The live jobs on the started server that go through 039's relay, whose native library stubs/RtspRelay stands
    /// in for, with the camera stand-in added by hand with RTSP: the operator's live request for a channel as 012's
    /// RtspStreamStub asks for it, and the integration service's VideoRtspStreamingStart, each answering a link that
    /// plays; a relay whose clients are gone stops after its grace period.
    /// </summary>
    public class ClientLiveTests : IClassFixture<ClientLiveTests.Node>
    {
        private const int CameraPort = 41520;
        private readonly clConfigServer _server;
        private readonly clChannel _channel;
        private readonly TaskDispatcher _client;

        public sealed class Node : IDisposable
        {
            private readonly Camera _camera = new Camera(CameraPort, "admin", "admin", CameraPort + 1, 0);

            public Node()
            {
                _camera.Start();
            }

            public void Dispose()
            {
                _camera.Dispose();
            }
        }

        public ClientLiveTests(Node node)
        {
            _server = TestMainServer.Instance.Login("admin", "admin");
            _client = TaskDispatcher.Instance;
            var device = clDevice.GetAllFromBd().SingleOrDefault(d => d.Port == CameraPort);
            if (device == null)
            {
                // The manual add dialog's add with RTSP.
                Assert.True(DeviceAddManualClientTask.RunAsync(ClientParameters.ConfigurationServerId, "127.0.0.1", CameraPort.ToString(), true, true, "admin", "admin", _server.Guid, false)
                    .WaitFor(TimeSpan.FromSeconds(90)));
                Assert.True(SpinWait.SpinUntil(() => (device = clDevice.GetAllFromBd().SingleOrDefault(d => d.Port == CameraPort)) != null, 60000), "the camera is not saved");
                TestMainServer.Instance.LoadPerimeter();
            }
            _channel = device.Channels.Single();
        }

        /// <summary>A cell's live video: RtspStreamStub's start of the channel's relay gives a link that plays, and its stop is answered.</summary>
        [Fact]
        public void LiveRequest_AsTheCellAsksIt_AnswersALinkThatPlays()
        {
            var id = Guid.NewGuid();
            var result = TestMainServer.OnServer(() => ((StartOnlineRetranslatorServerTask)_client.RunTask(new StartOnlineRetranslatorServerTask(_server.ServerId,
                new MarshalStartOnlineInfo(_channel.Guid, (uint)MarshalStreamTypes.MainStream), ClientParameters.IP, id))).ResultEx);

            Assert.True(result.IsSuccessful, result.ErrorMessage);
            Assert.Equal("h264", TestMedia.Probe(result.RtspLink)["codec_name"]);
            Assert.NotNull(TestMainServer.OnServer(() => _client.RunTask(new StopRetranslatorServerTask(_server.ServerId, ClientParameters.IP, id))));
        }

        /// <summary>
        /// An outside system's VideoRtspStreamingStart for the channel gives a link that plays. It never stops it: once no
        /// player holds the link, the relay stops after its grace period (the server's CanBeStopped check, then the stop's).
        /// </summary>
        [Fact]
        public void IntegrationRtspStreamingStart_AnswersALinkThatPlays_WhoseRelayStopsOnceItsClientsAreGone()
        {
            var admin = TestServer.Instance.Get<IUserImp>().GetFirstAdmin();
            CallContext.SetData("CallContextData", new CallContextData(Environment.MachineName, admin.Login, admin.Login));
            ServerHolder.Instance.SetActive(ServerNodeParameters.Instance.CurrentServer.ServerId);
            var factory = new ChannelFactory<IIntegration>(WCFAutomationHelper.GetBinding(new IntegrationElement { Protocol = "http" }, TransferMode.Buffered),
                "http://127.0.0.1:" + (TestMainServer.Instance.Port + 50) + "/Integration");
            try
            {
                var integration = factory.CreateChannel();
                var session = Guid.NewGuid();
                Assert.Equal(0, integration.SessionInitialiazation(new SessionInitialiazationIn
                    { Header = new HeaderRequest { Session = session, Request = Guid.NewGuid() }, Login = "admin", Password = "admin" }).Header.HeaderResponseMessage.Code);

                var answer = TestMainServer.OnServer(() => integration.VideoRtspStreamingStart(new ChannelRtspStreamingStartIn
                    { Header = new HeaderRequest { Session = session, Request = Guid.NewGuid() }, ChannelGuid = _channel.Guid, StreamNumber = 0 }));

                Assert.Equal(0, answer.Header.HeaderResponseMessage.Code);
                Assert.Equal("h264", TestMedia.Probe(answer.Uri)["codec_name"]);
                var port = new Uri(answer.Uri).Port;
                Assert.True(TestMainServer.OnServer(() => SpinWait.SpinUntil(() => !IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners().Any(e => e.Port == port), 120000)),
                    "the relay still runs");
            }
            finally
            {
                factory.Abort();
            }
        }
    }
}
