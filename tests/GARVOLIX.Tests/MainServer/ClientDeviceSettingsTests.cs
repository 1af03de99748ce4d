using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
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
using GARVOLIX.Client.SurvGrid;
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
using GARVOLIX.ViewModels;
using GARVOLIX.ViewModels.AlarmWindow;
using GARVOLIX.ViewModels.Configs.ConfigDevices.GroupConfig;
using GARVOLIX.ViewModels.Configs.ConfigDevices.GroupConfig.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigDevices.Templates.TemplateView;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.Ptz;
using GARVOLIX.ViewModels.Surveillance;
using GARVOLIX.ViewModels.Surveillance.Alarm;
using GARVOLIX.ViewModels.Surveillance.Base;
using GARVOLIX.ViewModels.Surveillance.Online;
using GARVOLIX.ViewModels.Surveillance.ViewInterfaces;
using Ninject;
using Xunit;

namespace GARVOLIX.Tests.MainServer
{
    /// <summary>
    /// The device jobs the operator starts on the started main server against the ONVIF camera stand-in, added
    /// as the manual add dialog adds it: the group settings tab's stream template, the PTZ panel's presets, a
    /// motion rule saved by the client whose alarm reaches the client's event list, and the camera's channel in the
    /// live grid (dropped, chosen for the PTZ panel) and in the alarm window's grid.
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
                // The view models' and the client's container, as the operator's starter registers them (the PTZ
                // panel takes its cache there, the live grid its cells' settings).
                var kernel = new StandardKernel();
                IoCServiceViewModels.Instance.Register(kernel);
                IoCClient.Instance.Register(kernel);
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
            var received = new List<EventDataBase>();
            try
            {
                TestMainServer.OnServer(() =>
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
                    return 0;
                });
            }
            finally
            {
                // The rule is switched off and saved, as its wizard saves an edited rule: the server stops listening to
                // the camera (under Mono, a plug-in domain still reading at the process's end crashes it).
                rule.Mode = MarshalAlarmRuleMode.Disable;
                rule.SetEdited();
                rule.Save();
            }
            Assert.Equal(_fixture.Server.ServerId, RuleEvents(received, rule).First().SourceServerId);
        }

        /// <summary>
        /// The live grid (the main window's surveillance view model, with the panel its panel view hands it): a
        /// channel dragged from the device tree and dropped on a cell goes from the panel view's AddChannel through
        /// SubscribeDragDrop to the window whose panel took it, which puts the channel's cell controller at that
        /// position; another window is left alone.
        /// </summary>
        [Fact]
        public void ChannelDroppedOnTheLiveGridReachesItsCellsController()
        {
            var window = LiveWindow();
            var other = LiveWindow();

            SubscribeDragDrop.Instance.AddChannels(window.GetPanel(), new[] { _fixture.Channel }, 2);

            var cell = window.GetPanel().CellVms.Single();
            Assert.Equal(2, cell.Position);
            Assert.Equal(_fixture.Channel.Guid, cell.Channel.Guid);
            Assert.Empty(other.GetPanel().CellVms);
        }

        /// <summary>
        /// The PTZ panel shows the chosen cell's PTZ model (SelectedCellVm.PtzVm): choosing the camera's cell checks
        /// its PTZ and fills its presets (shown one higher for ONVIF) and tours; choosing it again keeps the lists.
        /// </summary>
        [Fact]
        public void PtzPanelIsFilledForTheChosenPtzChannel()
        {
            var window = LiveWindow();
            var cell = window.AddChannel(_fixture.Channel, 0);
            Assert.False(cell.PtzVm.IsPtzEnabled);

            // As the panel view does when the user clicks the cell.
            window.SelectedCellVm = cell;
            // Done once the lists are filled and the load has ended (its speeds read).
            Assert.True(SpinWait.SpinUntil(() => cell.PtzVm.PtzPresetNumberCollection.Count() == 3 && !((PtzVm)cell.PtzVm).IsLoadingPtz, 30000));
            Assert.True(cell.PtzVm.IsPtzEnabled);
            Assert.Equal(new[] { 1, 2, 3 }, cell.PtzVm.PtzPresetNumberCollection);

            window.SelectedCellVm = null;
            window.SelectedCellVm = cell;
            Assert.False(((PtzVm)cell.PtzVm).IsLoadingPtz);
            Assert.Equal(new[] { 1, 2, 3 }, cell.PtzVm.PtzPresetNumberCollection);
        }

        /// <summary>
        /// The alarm window's grid (its ISurveillanceAlarmVm): laid out with the settings' cell count before the
        /// window's alarm panel is made (AlarmWindowVm.InitWindow, then the panel view's SetPanel), it places each
        /// alarm's channel in the first free cell with the event (as the alarm window's processing strategies add
        /// them), and an alarm on a full grid replaces the cell whose alarm has ended.
        /// </summary>
        [Fact]
        public void AlarmEventsChannelIsShownInTheAlarmWindowsGrid()
        {
            var grid = IoCServiceViewModels.Instance.Get<ISurveillanceAlarmVm>();
            grid.Initialization(4);
            var panel = new SurveillanceAlarmPanelController();
            panel.SetControllerView((IView)ViewStandIn<ISurveillanceAlarmPanelView>.Create());
            grid.SetPanel(panel);
            try
            {
                Assert.Equal(4, panel.Scheme.CellListLength);
                var events = Enumerable.Range(0, 5).Select(i => new AlarmEventVm { Name = "motion " + i, IsActive = true, StartTime = DateTime.Now.AddMinutes(i) }).ToList();
                var cells = events.Take(4).Select(ev =>
                {
                    var cell = grid.AddChannel(_fixture.Channel, ev);
                    cell.RelatedEventsCollection.Add(ev);
                    return cell;
                }).ToList();
                Assert.Equal(new[] { 0, 1, 2, 3 }, cells.Select(cell => cell.Position));
                Assert.All(cells, cell => Assert.Equal(_fixture.Channel.Guid, cell.Channel.Guid));

                events[2].IsActive = false;
                var fifth = grid.AddChannel(_fixture.Channel, events[4]);
                Assert.Equal(2, fifth.Position);
                Assert.Equal(4, grid.CellVms.Count);
                Assert.DoesNotContain(cells[2], grid.CellVms);
            }
            finally
            {
                grid.Dispose();
            }
        }

        /// <summary>
        /// The main window's surveillance view model with its panel, as the live panel view joins them (a view
        /// model from the container, the panel's controller with its view), showing the default layout. (Its
        /// Dispose and the panel's growing of the layout name WPF types, which Mono has not.)
        /// </summary>
        private static ISurveillanceOnlineVm LiveWindow()
        {
            var window = IoCServiceViewModels.Instance.Get<ISurveillanceOnlineVm>();
            var panel = new LivePanel();
            panel.SetControllerView((IView)ViewStandIn<ISurveillanceOnlinePanelView>.Create());
            window.SetPanel(panel);
            window.Initialization(clSurvGrid.GetDefaultSurvGrid());
            return window;
        }

        /// <summary>
        /// The live panel's controller; its layout doesn't grow here (that path warns through WPF's message box).
        /// </summary>
        private class LivePanel : SurveillanceOnlinePanelController
        {
            public override bool CheckChangeNextSheme(bool isCheckFullCells = true, int position = -1)
            {
                return false;
            }
        }

        /// <summary>
        /// Stands in for the WinForms panel and cell views (WPF hosts them, which Mono has not): every call does
        /// nothing and returns the type's default, except that a panel given a cell makes the cell's view, as the
        /// panel view does when it lays the cell out (the cell's Control).
        /// </summary>
        private class ViewStandIn<T> : RealProxy, IRemotingTypeInfo where T : class
        {
            private ViewStandIn() : base(typeof(T))
            {
            }

            public static T Create()
            {
                return (T)new ViewStandIn<T>().GetTransparentProxy();
            }

            public string TypeName { get; set; }

            public bool CanCastTo(Type fromType, object o)
            {
                return fromType.IsInterface;
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var returnType = ((MethodInfo)call.MethodBase).ReturnType;
                object value = returnType.IsValueType && returnType != typeof(void) ? Activator.CreateInstance(returnType) : null;
                if (call.MethodName == "AddCell")
                    ((ISurveillanceCellController)call.Args[0]).SetControllerView((IView)ViewStandIn<ISurveillanceCellView>.Create());
                else if (call.MethodName == "Equals")
                    value = ReferenceEquals(call.Args[0], GetTransparentProxy());
                else if (call.MethodName == "GetHashCode")
                    value = RuntimeHelpers.GetHashCode(this);
                return new ReturnMessage(value, null, 0, call.LogicalCallContext, call);
            }
        }

        private static IEnumerable<AlarmEvent> RuleEvents(List<EventDataBase> received, clAlarmRule rule)
        {
            received.AddRange(EventHolder.Instance.ConsumeEvents());
            Thread.Sleep(100);
            return received.OfType<AlarmEvent>().Where(e => e.AlarmRule.Guid == rule.Guid).ToList();
        }
    }
}
