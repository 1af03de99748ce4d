using System;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.ServiceModel;
using GARVOLIX.Integration;
using GARVOLIX.IntegrationInterface.Exceptions;
using GARVOLIX.IntegrationInterface.XmlSchemas;
using GARVOLIX.IntegrationInterface.XmlSchemas.Alarm;
using GARVOLIX.IntegrationInterface.XmlSchemas.Common;
using GARVOLIX.IntegrationInterface.XmlSchemas.Operator;
using GARVOLIX.IntegrationInterface.XmlSchemas.Perimeter;
using GARVOLIX.IntegrationInterface.XmlSchemas.RecordFile;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.WCF;
using GARVOLIX.OnvifCamera;
using GARVOLIX.Tests.MainServer;
using GARVOLIX.TaskServer.BusinessLogic.Security.Interfaces;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.MultiNodes.Configuration;
using GARVOLIX.Client.Alarm;
using GARVOLIX.Client.Alarm.Rules.Sources;
using GARVOLIX.Client.Alarm.Templates;
using GARVOLIX.Client.Alarm.Templates.Sound;
using GARVOLIX.Client.Alarm.Templates.TriggerParameters;
using GARVOLIX.Client.Alarm.Templates.TriggerSource;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Enums;
using GARVOLIX.TaskServer.Interface.Interfaces;
using Ninject;
using Xunit;

namespace GARVOLIX.Tests.Integration
{
    public class IntegrationServerTests
    {
        private const int CameraPort = 41570;

        /// <summary>
        /// An always active rule with an external source (as the operator's rule wizard saves it) whose template plays sound 3.
        /// </summary>
        private static Guid ExternalRule(Guid user)
        {
            var sound = new clTriggerPlaySound { Guid = Guid.NewGuid(), IsCreated = true };
            ((clTriggerSoundSource)sound.Source).PresetNumber = 3;
            sound.GetParameters<clTriggerSoundParameters>().IsAllLogin = true;
            var template = new clTemplate { Guid = Guid.NewGuid(), IsCreated = true, Name = "sound" };
            template.Triggers.Add(sound);
            template.Guid = TestServer.Instance.Get<IAlarmTemplateFacade>().Save(template.CreateMarshal());
            var rule = new clAlarmRule
            {
                IsCreated = true,
                Guid = Guid.NewGuid(),
                Name = "gate",
                Type = MarshalAlarmEventType.External,
                Mode = MarshalAlarmRuleMode.Active,
                Source = new clAlarmSourceExternal { Guid = Guid.NewGuid(), IsCreated = true, UserGuid = user }
            };
            rule.Templates.Add(template);
            return TestServer.Instance.Get<IAlarmRuleFacade>().Save(rule.CreateMarshal());
        }

        /// <summary>An outside system's client of the integration endpoint (SOAP over http).</summary>
        private static ChannelFactory<IIntegration> Integration(int port)
        {
            return new ChannelFactory<IIntegration>(
                WCFAutomationHelper.GetBinding(new IntegrationElement { Protocol = "http" }, TransferMode.Buffered),
                "http://127.0.0.1:" + port + "/Integration");
        }

        /// <summary>
        /// The main server started on a fresh database with HTTP integration enabled by its first-start arguments
        /// (TestMainServer): an outside system's session on the integration endpoints that its start opened.
        /// </summary>
        [Fact]
        public void OutsideSystemWorksThroughTheIntegrationEndpointsOfTheStartedServer()
        {
            var port = TestMainServer.Instance.Port + 50;
            var admin = TestServer.Instance.Get<IUserImp>().GetFirstAdmin();
            CallContext.SetData("CallContextData", new CallContextData(Environment.MachineName, admin.Login, admin.Login));
            var rule = ExternalRule(admin.Guid);
            // As the servers' availability poller finds this server up.
            ServerHolder.Instance.SetActive(ServerNodeParameters.Instance.CurrentServer.ServerId);
            var factory = Integration(port);
            ChannelFactory<IIntegrationVideoStreaming> streaming = null;
            try
            {
                var client = factory.CreateChannel();
                var session = Guid.NewGuid();
                Func<HeaderRequest> header = () => new HeaderRequest { Session = session, Request = Guid.NewGuid() };

                Assert.Equal(0, client.SessionInitialiazation(new SessionInitialiazationIn { Header = header(), Login = "admin", Password = "admin" }).Header.HeaderResponseMessage.Code);
                var servers = client.GetServerList(new ServerListIn { Header = header() });
                Assert.Equal(0, servers.Header.HeaderResponseMessage.Code);
                Assert.Equal(2, servers.ServerList.Count);
                Assert.Contains(servers.ServerList, s => s.Protocol == "http" && s.Port == port && s.Url.EndsWith(":" + port + "/Integration"));
                Assert.Equal(0, client.ServerPoll(new ServerPollIn { Header = header() }).Header.HeaderResponseMessage.Code);
                var perimeter = client.GetPerimeter(new PerimeterIn { Header = header() });
                Assert.Equal(0, perimeter.Header.HeaderResponseMessage.Code);
                var logins = client.GetLoginList(new LoginListIn { Header = header() });
                Assert.Contains("admin", logins.Login);
                var clients = client.GetClientList(new ClientListIn { Header = header() });
                Assert.Equal(0, clients.Header.HeaderResponseMessage.Code);
                var windows = client.GetWindowList(new WindowListIn { Header = header() });
                Assert.Equal(0, windows.Header.HeaderResponseMessage.Code);
                var rules = client.GetAlarmRules(new AlarmRulesIn { Header = header() });
                Assert.Equal(rule, rules.AlarmRules.Single().Guid);
                Assert.Equal(new AlarmRuleExternalEventGuidIsEmpty().Code, client.AlarmRuleExecute(new AlarmRuleExecuteIn { Header = header(), AlarmRuleGuid = rule }).Header.HeaderResponseMessage.Code);
                Assert.Equal(0, client.AlarmRuleExecute(new AlarmRuleExecuteIn { Header = header(), AlarmRuleGuid = rule, ExternalEventGuid = Guid.NewGuid() }).Header.HeaderResponseMessage.Code);
                Assert.Equal(0, client.AlarmRuleStopExecution(new AlarmRuleStopExecutionIn { Header = header(), AlarmRuleGuid = rule }).Header.HeaderResponseMessage.Code);
                var files = client.GetRecordFilesFromLocalArchive(new RecordFilesFromLocalArchiveIn { Header = header(), DeviceGuid = Guid.NewGuid(), TimeStart = DateTime.Today, TimeStop = DateTime.Now });
                Assert.Equal(new PerimeterChannelIsErrorException().Code, files.Header.HeaderResponseMessage.Code);

                streaming = new ChannelFactory<IIntegrationVideoStreaming>(
                    WCFAutomationHelper.GetBinding(new IntegrationElement { Protocol = "http" }, TransferMode.Streamed),
                    "http://127.0.0.1:" + port + "/IntegrationVideoStreaming");
                var fragment = streaming.CreateChannel().GetChannelVideoFragmentFromLocalArchive(new ChannelVideoFragmentStreamingFromLocalArchiveIn
                    { Session = session, Request = Guid.NewGuid(), DeviceGuid = Guid.NewGuid(), TimeStart = DateTime.Today, TimeStop = DateTime.Now });
                Assert.Equal(new PerimeterChannelIsErrorException().Code, fragment.ErrorCode);
            }
            finally
            {
                factory.Abort();
                if (streaming != null) streaming.Abort();
            }
        }

        /// <summary>
        /// The camera stand-in's channel recorded by hand through the client code (as MainServer/ClientArchiveTests records
        /// it), then a range of its record asked for by an outside system as a video fragment from the local archive: the
        /// first answer brings the first segment of the exported file, each next request with the answer's ExportedFile and
        /// NextSegmentNumber the next one; joined they are H.264 video, and after the last one the exported file is gone.
        /// </summary>
        [Fact]
        public void ARecordedRange_AskedAsAVideoFragment_ComesInSegmentsOfH264_AndTheFileIsGoneAfterTheLast()
        {
            var folder = Path.Combine(Path.GetTempPath(), "garvolix-integration-" + Guid.NewGuid().ToString("N"));
            var factory = Integration(TestMainServer.Instance.Port + 50);
            using (var camera = new Camera(CameraPort, "admin", "admin", CameraPort + 1, 0))
            {
                try
                {
                    camera.Start();
                    var server = TestMainServer.Instance.Login("admin", "admin");
                    var device = ClientArchiveTests.AddCamera(server, CameraPort, folder);
                    // Long enough for more than one segment (1024000 bytes) of the camera stand-in's video.
                    var archive = ClientArchiveTests.RecordByHand(server, device.Channels.Single(), 30);
                    ServerHolder.Instance.SetActive(ServerNodeParameters.Instance.CurrentServer.ServerId);
                    var client = factory.CreateChannel();
                    var session = Guid.NewGuid();
                    Func<HeaderRequest> header = () => new HeaderRequest { Session = session, Request = Guid.NewGuid() };
                    Assert.Equal(0, client.SessionInitialiazation(new SessionInitialiazationIn { Header = header(), Login = "admin", Password = "admin" }).Header.HeaderResponseMessage.Code);

                    var asked = new ChannelVideoFragmentFromLocalArchiveIn { Header = header(), DeviceGuid = device.Guid, ChannelNumber = 0,
                        TimeStart = archive.RecordFiles.Min(f => f.StartRecord).AddSeconds(1), TimeStop = archive.RecordFiles.Max(f => f.StopRecord.Value).AddSeconds(-1) };
                    var fragment = Path.Combine(folder, "fragment.mkv");
                    var segments = 0;
                    ChannelVideoFragmentFromLocalArchiveOut answer;
                    using (var content = File.Create(fragment))
                    {
                        do
                        {
                            answer = client.GetChannelVideoFragmentFromLocalArchive(asked);
                            Assert.Equal(0, answer.Header.HeaderResponseMessage.Code);
                            content.Write(answer.FileContent, 0, answer.FileContent.Length);
                            segments++;
                            asked = new ChannelVideoFragmentFromLocalArchiveIn { Header = header(), ExportedFile = answer.ExportedFile, SegmentNumber = answer.NextSegmentNumber };
                        } while (answer.HasNextSegment);
                    }

                    Assert.True(segments > 1, segments + " segment");
                    Assert.Equal("h264", TestMedia.Probe(fragment)["codec_name"]);
                    // Neither in the export folder beside the integration's assembly nor where the export pipeline leaves it.
                    Assert.False(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ArchiveTemp", answer.ExportedFile)));
                    Assert.False(File.Exists(answer.ExportedFile));
                }
                finally
                {
                    factory.Abort();
                    if (Directory.Exists(folder)) Directory.Delete(folder, true);
                }
            }
        }
    }
}
