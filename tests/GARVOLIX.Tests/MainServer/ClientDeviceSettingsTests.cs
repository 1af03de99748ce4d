using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using GARVOLIX.Client;
using GARVOLIX.Client.Alarm;
using GARVOLIX.Client.Alarm.Rules.Sources;
using GARVOLIX.Client.Alarm.Templates;
using GARVOLIX.Client.Alarm.Templates.Alarms;
using GARVOLIX.Client.Alarm.Templates.TriggerParameters;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Schedule;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Enums;
using GARVOLIX.MarshalObjects.Marshal.Device.GroupConfig;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Events;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.OnvifCamera;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.TaskClient.Core.Tasks.Events;
using GARVOLIX.TaskClient.Tasks.Device;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.ViewModels.Configs.ConfigDevices.GroupConfig;
using GARVOLIX.ViewModels.Configs.ConfigDevices.GroupConfig.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigDevices.Templates.TemplateView;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.Ptz;
using Ninject;
using Xunit;

namespace GARVOLIX.Tests.MainServer
{
    /// <summary>
    /// The device jobs the operator starts on the started main server against the ONVIF camera stand-in, added
    /// as the manual add dialog adds it: the group settings tab's stream template, the PTZ panel's presets, and a
    /// motion rule saved by the client whose alarm reaches the client's event list.
    /// </summary>
    public class ClientDeviceSettingsTests : IClassFixture<ClientDeviceSettingsTests.CameraFixture>
    {
        private const int CameraPort = 41450;
        private readonly CameraFixture _fixture;

        public ClientDeviceSettingsTests(CameraFixture fixture)
        {
            _fixture = fixture;
        }

        public sealed class CameraFixture : IDisposable
        {
            public readonly clConfigServer Server;
            public readonly Camera Camera;
            public readonly clChannel Channel;

            public CameraFixture()
            {
                Server = TestMainServer.Instance.Login("admin", "admin");
                // The client's container, as the operator's starter registers it (the PTZ panel takes its cache there).
                IoCClient.Instance.Register(new StandardKernel());
                // The user's operations, as the main window reads them at each login.
                UserSecurityOperationsHelper.UpdateOperations();
                Camera = new Camera(CameraPort, "admin", "secret", CameraPort + 1, 0);
                Camera.Start();
                // The manual add dialog's add (005's ManualFindDeviceControlVm through 030's task).
                var state = DeviceAddManualClientTask.RunAsync(ClientParameters.ConfigurationServerId, "127.0.0.1", CameraPort.ToString(),
                    true, false, "admin", "secret", Server.Guid, false);
                Assert.True(state.WaitFor(TimeSpan.FromSeconds(90)), "The add task did not end");
                Assert.True(SpinWait.SpinUntil(() => clDevice.GetAllFromBd().Any(d => d.Port == CameraPort), 60000), "The added camera is not saved");
                TestMainServer.Instance.LoadPerimeter();
                Channel = clDevice.GetAllFromPerimeter(ClientParameters.ConfigurationServerId).Single(d => d.Port == CameraPort).Channels.Single();
            }

            public void Dispose()
            {
                Camera.Dispose();
            }
        }

        /// <summary>
        /// The group settings tab (GroupConfigDevicesVm): a stream template made in its template window is applied
        /// to the camera's channel, the camera's encoder takes it, and the channel's current settings read back show it.
        /// </summary>
        [Fact]
        public void StreamTemplateAppliedFromTheGroupSettingsTabReachesTheCameraAndIsReadBack()
        {
            var tab = new GroupConfigDevicesVm();
            tab.Initialization();
            tab.SelectedTemplateType = tab.TemplateTypes.Single(type => type.Guid == ClientParameters.GroupConfig_StreamSettingsTypeGuid);
            // The template window (its view model, as the tab's create command makes it), filled in by the operator: a
            // title and the main stream's resolution; saved as its create command saves it (whose message box for a
            // title already taken is WPF's, not loaded under Mono).
            var window = new GroupTemplateViewVm { TemplateTypes = tab.TemplateTypes.ToList() };
            window.Reset(tab.SelectedTemplateType);
            window.TemplateTitle = "HD";
            window.TemplateVm.Values.Single(value => value.Setting.Abbrv == "VID_RES").Value = "1920;1080";
            window.Template.Values = window.TemplateVm.Values.ToList();
            tab.SelectedTemplate = window.Template.Save();
            var row = tab.GroupConfigCollection.Single(item => item.Channel.Guid == _fixture.Channel.Guid);
            row.IsSelected = true;
            tab.SaveVisibleRow(new List<IGroupConfigItemVm> { row });

            // What the tab's apply command runs on its worker (the command itself ends in WPF's CommandManager, which
            // Mono has not).
            typeof(GroupConfigDevicesVm).GetMethod("ApplyInternal", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tab, null);

            Assert.Equal(ApplicationStatus.Done, row.LastStatus);
            Assert.Equal(new[] { 1920, 1080 }, _fixture.Camera.Resolution);
            GroupTemplateViewVm shown = null;
            tab.OnShowSettings += (sender, e) => shown = (GroupTemplateViewVm)e.WindowVm.TemplateViewVm;
            tab.GetSettingsCommand.Execute(row);
            Assert.Equal("1920;1080", shown.Template.Values.Single(value => value.Setting.Abbrv == "VID_RES").Value);
        }

        /// <summary>
        /// The PTZ panel (PtzVm) lists the camera's presets, shown one higher for ONVIF, and going to the chosen one
        /// moves the camera's head there.
        /// </summary>
        [Fact]
        public void PresetChosenInThePtzPanelMovesTheCamerasHead()
        {
            var panel = new PtzVm(_fixture.Channel);
            Assert.True(panel.LoadAsync().Result);
            Assert.Equal(new[] { 1, 2, 3 }, panel.PtzPresetNumberCollection);

            panel.SelectedPtzPresetNumber = 3;
            panel.PtzGoToPresetCommand.Execute(null);

            Assert.Equal(new[] { 0.7f, -0.4f, 0.6f }, _fixture.Camera.Position);
        }

        /// <summary>
        /// An active motion rule on the camera's channel, saved through the client's objects as the rule wizard saves
        /// it: the camera's motion starts the rule on the server, and its end stops it, in the client's event list.
        /// </summary>
        [Fact]
        public void CameraMotionRaisesTheClientsDetectionRuleInTheClientsEventList()
        {
            var schedule = new clSchedule { Guid = Guid.NewGuid(), IsCreated = true, Name = "always" };
            schedule.Save();
            var window = new clTriggerAlarmChannel { Guid = Guid.NewGuid(), IsCreated = true, Channel = _fixture.Channel };
            window.GetParameters<clTriggerWindowParameters>().IsAllLogin = true;
            var template = new clTemplate { Guid = Guid.NewGuid(), IsCreated = true, Name = "motion window" };
            template.Triggers.Add(window);
            template.Save();
            var rule = new clAlarmRule { Guid = Guid.NewGuid(), IsCreated = true, Name = "motion", Type = MarshalAlarmEventType.Detection,
                Mode = MarshalAlarmRuleMode.Active, Schedule = schedule,
                Source = new clAlarmSourceDetection { Guid = Guid.NewGuid(), IsCreated = true, Channel = _fixture.Channel, GuidChannel = _fixture.Channel.Guid } };
            rule.Templates.Add(template);
            rule.Save();

            // The server's tasks run on the server's dispatcher, as in the server's own process (the client's
            // starter put its own in TaskDispatcher.Instance in this process).
            var clientDispatcher = TaskDispatcher.Instance;
            TaskDispatcher.Instance = TestMainServer.ServerDispatcher;
            var received = new List<EventDataBase>();
            try
            {
                // The plug-in subscribes its pull point on the camera in the background: the motion is made again
                // until the rule's start is heard.
                var motion = false;
                Assert.True(SpinWait.SpinUntil(() =>
                {
                    motion = !motion;
                    _fixture.Camera.SetMotion(motion);
                    return SpinWait.SpinUntil(() => RuleEvents(received, rule).Any(e => e.IsActive), 3000);
                }, 60000));
                _fixture.Camera.SetMotion(false);
                Assert.True(SpinWait.SpinUntil(() => RuleEvents(received, rule).Any(e => !e.IsActive), 30000));
            }
            finally
            {
                TaskDispatcher.Instance = clientDispatcher;
                // The rule is switched off and saved, as its wizard saves an edited rule: the server stops listening to
                // the camera (under Mono, a plug-in domain still reading at the process's end crashes it).
                rule.Mode = MarshalAlarmRuleMode.Disable;
                rule.SetEdited();
                rule.Save();
            }
            Assert.Equal(_fixture.Server.ServerId, RuleEvents(received, rule).First().SourceServerId);
        }

        private static IEnumerable<AlarmEvent> RuleEvents(List<EventDataBase> received, clAlarmRule rule)
        {
            received.AddRange(EventHolder.Instance.ConsumeEvents());
            Thread.Sleep(100);
            return received.OfType<AlarmEvent>().Where(e => e.AlarmRule.Guid == rule.Guid).ToList();
        }
    }
}
