/*
 * Tests of the settings window's view models, built over transparent proxies: StandIn turns an
 * interface into an object whose calls all go to one lambda, and Tab and LoadStep use it to record
 * calls in a shared log that the asserts compare in order. Tests that need a server host a facade
 * through TestWcfHost.WithServer, register a MarshalConfigServer on the port it hands over and
 * make it the main server through ProcessManager, resetting that in finally because the state is
 * process-wide. Non-public members (ApplyInternal, CanApplyRecordFolderSettings, the
 * OnSelectedServerChanged field) are reached by reflection.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.FileSystemBrowser.Server;
using GARVOLIX.Client.Wcf;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.TaskServer.Interface.Interfaces;
using GARVOLIX.ViewModels;
using GARVOLIX.ViewModels.AppMenuItems;
using GARVOLIX.ViewModels.Configs.ConfigAlarms;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.SnapshotArchiveDialogs.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigClient;
using GARVOLIX.ViewModels.Configs.ConfigClient.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigDevices.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigSync;
using GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces;
using GARVOLIX.ViewModels.FileBrowserDialog.Module.ServerBrowser.Data;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.Configs.ConfigWindows;
using GARVOLIX.ViewModels.ListServers;
using GARVOLIX.ViewModels.ConfigPerimeters.Interfaces;
using GARVOLIX.ViewModels.ConfigSchedules.Interfaces;
using GARVOLIX.ViewModels.ConfigSecurity.Interfaces;
using Xunit;

namespace GARVOLIX.Tests.ViewModelsConfigs
{
    /// <summary>The main server's system facade: refuses every client rename, as for a name already taken.</summary>
    public class RefusingConfigSystemFacade : IConfigSystemFacade
    {
        public List<MarshalConfigSystem> GetAll() { return new List<MarshalConfigSystem>(); }
        public Guid Save(MarshalConfigSystem configSystem) { return Guid.Empty; }
        public void SaveClient(Guid configSystemGuid, string clientIp) { }
        public MarshalConfigSystem GetByGuid(Guid guidConfigSystem) { return null; }
        public bool IsCheckClient(string ip) { return false; }
        public MarshalCheckManualAddServerResult CheckManualAddServer(string protocol, string ip, ushort port) { return null; }
        /// <summary>
        /// Returning false is the refusal the workplace rename test relies on; the other members
        /// answer empty, null or false and are not what that test checks.
        /// </summary>
        public bool TryRenameClient(string currentWorkplaceName, string newWorkplaceName) { return false; }
    }

    /// <summary>The main server's archive settings facade: every server's settings are empty.</summary>
    public class EmptyArchiveSettingsFacade : IArchiveSettingsFacade
    {
        /// <summary>
        /// Each call yields new settings with a fresh Guid and nothing else set, so a load through
        /// this facade always succeeds with empty settings.
        /// </summary>
        public MarshalArchiveSettings GetOrCreate(Guid configServerGuid) { return new MarshalArchiveSettings { Guid = Guid.NewGuid() }; }
        public Guid Save(MarshalArchiveSettings settings) { return Guid.Empty; }
    }

    /// <summary>
    /// The settings window's tabs: the window selects its tab by the AppSettingTabs index the
    /// settings view model activates, and that tab opens the asked child tab.
    /// </summary>
    public class SettingsTabsTests
    {
        [Fact]
        public void ActivatingATabSelectsItsIndexOpensTheChildAndResetsThePreviousTab()
        {
            var log = new List<string>();
            // The seventh argument is null: none of these tests selects that tab, and every other
            // tab logs into the same list.
            var vm = new AppSettingsViewModel(Tab<IAddDeviceViewModel>(log), Tab<IConfigDevicesVm>(log), Tab<IAccountsViewModel>(log),
                Tab<IArchiveSystemSettingsControlVm>(log), Tab<IConfigAlarmRuleSettingsVm>(log), Tab<ISchedulesViewModel>(log), null,
                Tab<IConfigSystemVm>(log), Tab<IConfigWindowsVm>(log), Tab<IConfigSyncVm>(log), Tab<IConfigClientVm>(log));

            // The second argument is the child tab to open; the log shows it passed through as
            // Activate(1), while the selected index is the tab's place on the strip.
            vm.Activate(AppSettingTabs.ConfigSystemVm, 1);
            Assert.Equal(6, vm.SelectedIndexTabItem);
            Assert.Equal(new[] { "IConfigSystemVm.Activate(1)" }, log);
            // The header is the resource format filled with the text that Tab answers for
            // get_SelectedTabItemHeader.
            Assert.Equal(string.Format(Resources.AppSettingsViewModel_Header, "IConfigSystemVm header"), vm.SelectedHeaderTabItem);

            // Clearing the log leaves only the switch's calls: the previous tab is reset before
            // the new one is activated, and with no child given the new tab receives 0.
            log.Clear();
            vm.Activate(AppSettingTabs.ConfigClientVm);
            Assert.Equal(9, vm.SelectedIndexTabItem);
            Assert.Equal(new[] { "IConfigSystemVm.ResetActivate()", "IConfigClientVm.Activate(0)" }, log);
        }

        /// <summary>
        /// The settings window's tab strip writes the clicked header's index (SettingsWindow's
        /// SelectedIndex binding): that tab is initialised as the menu's Activate does it.
        /// </summary>
        [Fact]
        public void ATabChosenByItsHeaderIsActivatedAndThePreviousOneReset()
        {
            var log = new List<string>();
            var vm = new AppSettingsViewModel(Tab<IAddDeviceViewModel>(log), Tab<IConfigDevicesVm>(log), Tab<IAccountsViewModel>(log),
                Tab<IArchiveSystemSettingsControlVm>(log), Tab<IConfigAlarmRuleSettingsVm>(log), Tab<ISchedulesViewModel>(log), null,
                Tab<IConfigSystemVm>(log), Tab<IConfigWindowsVm>(log), Tab<IConfigSyncVm>(log), Tab<IConfigClientVm>(log));

            // Written as the tab strip's SelectedIndex binding would write it, not through
            // Activate.
            vm.SelectedIndexTabItem = (int)AppSettingTabs.SchedulesViewModel;
            Assert.Equal(5, vm.SelectedIndexTabItem);
            Assert.Equal(new[] { "ISchedulesViewModel.Activate(0)" }, log);
            Assert.Equal(string.Format(Resources.AppSettingsViewModel_Header, "ISchedulesViewModel header"), vm.SelectedHeaderTabItem);

            log.Clear();
            // Writing the index already selected must log nothing, so a repeated write neither
            // resets nor reinitialises the current tab.
            vm.SelectedIndexTabItem = (int)AppSettingTabs.SchedulesViewModel;
            Assert.Empty(log);

            vm.SelectedIndexTabItem = (int)AppSettingTabs.ArchiveSystemSettingsControlVm;
            Assert.Equal(3, vm.SelectedIndexTabItem);
            Assert.Equal(new[] { "ISchedulesViewModel.ResetActivate()", "IArchiveSystemSettingsControlVm.Activate(0)" }, log);
        }

        /// <summary>
        /// The folder tab's model, disposed while the shared server list lives on, no longer
        /// listens to the list's selection (else it would keep loading on every change).
        /// </summary>
        [Fact]
        public void DisposedFolderTabStopsListeningToTheServerList()
        {
            var log = new List<string>();
            using (var servers = new ListServersControlVm())
            {
                // The folder tab model is built and disposed at once while the shared list stays
                // alive, which is the case where a leftover handler would keep the model loading.
                new VideoArchiveVm(servers, Tab<IVideoArchiveCatalogsVm>(log), Tab<IVideoArchiveCatalogsRecordingVm>(log), Tab<ISnapshotArchiveVm>(log)).Dispose();

                // A field-like event's backing field is null once no handler is left, so null
                // shows that no subscriber of any kind remains on the list.
                Assert.Null(typeof(ListServersControlVm).GetField("OnSelectedServerChanged", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(servers));
            }
        }

        /// <summary>
        /// The folder tab's Apply, pressed while the folders of a newly chosen server are being
        /// loaded, waits for that load, so it never works on half-loaded child models.
        /// </summary>
        [Fact]
        public void FolderTabApplyWaitsForTheLoadInProgress()
        {
            var log = new List<string>();
            // The first child sets loading and then blocks on release, holding the load in
            // progress; the third child sets loaded when its Initialization runs, marking the end
            // of the load.
            var loading = new ManualResetEventSlim();
            var release = new ManualResetEventSlim();
            var loaded = new ManualResetEventSlim();
            var server = new MarshalConfigServer { Guid = Guid.NewGuid(), ServerId = "archive-apply", Protocol = "net.tcp", IP = "127.0.0.1" };
            using (var servers = new ListServersControlVm())
            {
                // The server is selected before the model is built, so Initialization has a server
                // whose folders it can load.
                servers.SelectedServer = new clConfigServer(server);
                var vm = new VideoArchiveVm(servers,
                    LoadStep<IVideoArchiveCatalogsVm>(log, () => { loading.Set(); release.Wait(); }),
                    LoadStep<IVideoArchiveCatalogsRecordingVm>(log, null), LoadStep<ISnapshotArchiveVm>(log, loaded.Set));
                // ApplyInternal is non-public, so it is called by reflection, on a thread of its
                // own further down.
                var apply = typeof(VideoArchiveVm).GetMethod("ApplyInternal", BindingFlags.Instance | BindingFlags.NonPublic);

                // The body runs on WithServer's own thread and gets the port the facade listens
                // on.
                TestWcfHost.WithServer(typeof(EmptyArchiveSettingsFacade), typeof(IArchiveSettingsFacade), "ArchiveSettingsFacade", port =>
                {
                    // Port, registration and main server id together route the model's archive
                    // settings calls to the hosted facade.
                    server.Port = port;
                    ServerHolder.Instance.Register(new List<MarshalConfigServer> { server });
                    ProcessManager.ResetMainServer();
                    ProcessManager.MainServerId = "archive-apply";
                    try
                    {
                        vm.Initialization();
                        // Waiting here ensures the load has reached the first child and is blocked
                        // before Apply is started.
                        Assert.True(loading.Wait(10000));
                        // Apply runs on its own thread because it is expected to block until the
                        // load ends, which would otherwise hang the test.
                        var applying = new Thread(() => apply.Invoke(vm, null));
                        applying.Start();
                        // The pause gives Apply time to run ahead; if it did not wait,
                        // ISnapshotArchiveVm.Apply would be logged before the third Initialization
                        // and the final assert would fail.
                        Thread.Sleep(500);
                        release.Set();
                        applying.Join();
                        Assert.True(loaded.Wait(10000));
                    }
                    finally
                    {
                        // Released again so that a failed assert cannot leave the load thread
                        // blocked forever.
                        release.Set();
                        ProcessManager.ResetMainServer();
                        ServerHolder.Instance.RemoveIfNotList(new List<string>());
                    }
                });
                vm.Dispose();
            }

            // The lock in LoadStep keeps the log's order intact across the load and apply threads;
            // this order, Apply last, is what shows that Apply waited for the load.
            Assert.Equal(new[] { "IVideoArchiveCatalogsVm.Initialization", "IVideoArchiveCatalogsRecordingVm.Initialization",
                "ISnapshotArchiveVm.Initialization", "ISnapshotArchiveVm.Apply" }, log);
        }

        /// <summary>
        /// The folder tab reloaded when the server can no longer be reached: the failed load
        /// leaves no settings of the earlier load for Apply to save.
        /// </summary>
        [Fact]
        public void FolderTabLoadThatCannotReachTheServerLeavesNothingToApply()
        {
            // Counts ended loads: the recording child releases it each time IsLoading is set to
            // false.
            var loadsEnded = new SemaphoreSlim(0);
            var server = new MarshalConfigServer { Guid = Guid.NewGuid(), ServerId = "archive-unreachable", Protocol = "net.tcp", IP = "127.0.0.1" };
            using (var servers = new ListServersControlVm())
            {
                servers.SelectedServer = new clConfigServer(server);
                // The catalogs child reports an edit in progress through IsEdit; the snapshot
                // child logs into a list nobody reads.
                var vm = new VideoArchiveVm(servers, StandIn.Create<IVideoArchiveCatalogsVm>(call => call.MethodName == "get_IsEdit" ? (object)true : null),
                    StandIn.Create<IVideoArchiveCatalogsRecordingVm>(call =>
                    {
                        if (call.MethodName == "set_IsLoading" && !(bool)call.Args[0])
                            loadsEnded.Release();
                        return null;
                    }), LoadStep<ISnapshotArchiveVm>(new List<string>(), null));
                var canApply = typeof(VideoArchiveVm).GetMethod("CanApplyRecordFolderSettings", BindingFlags.Instance | BindingFlags.NonPublic);
                try
                {
                    TestWcfHost.WithServer(typeof(EmptyArchiveSettingsFacade), typeof(IArchiveSettingsFacade), "ArchiveSettingsFacade", port =>
                    {
                        server.Port = port;
                        ServerHolder.Instance.Register(new List<MarshalConfigServer> { server });
                        ProcessManager.ResetMainServer();
                        ProcessManager.MainServerId = "archive-unreachable";
                        // The first load runs while the facade is hosted, so it succeeds and
                        // leaves settings that Apply could save.
                        vm.Initialization();
                        Assert.True(loadsEnded.Wait(10000));
                    });
                    // Checked after WithServer returns, so the settings of the successful load are
                    // still held.
                    Assert.True((bool)canApply.Invoke(vm, null));

                    // WithServer has closed its host by now, so this reload cannot reach the
                    // server; the longer wait covers the failed connection.
                    vm.Refresh();
                    Assert.True(loadsEnded.Wait(60000));
                    // The failed reload must leave nothing for Apply: the settings of the earlier
                    // load are gone.
                    Assert.False((bool)canApply.Invoke(vm, null));
                }
                finally
                {
                    ProcessManager.ResetMainServer();
                    ServerHolder.Instance.RemoveIfNotList(new List<string>());
                }
                vm.Dispose();
            }
        }

        /// <summary>
        /// The client tab's workplace name: a rename the server refuses keeps the old name, and
        /// the edit stays to be saved.
        /// </summary>
        [Fact]
        public void RefusedWorkplaceRenameKeepsTheOldNameAndTheEditUnsaved()
        {
            var vm = new ConfigCurrentWorkplaceVm();
            vm.Initialization();
            // The stored name is read before Save, so the final assert can tell whether the
            // refused rename changed it.
            var saved = ClientParameters.WorkplaceName;
            vm.WorkplaceName = "Taken workplace";
            var server = new MarshalConfigServer { Guid = Guid.NewGuid(), ServerId = "workplace-rename", Protocol = "net.tcp", IP = "127.0.0.1" };

            TestWcfHost.WithServer(typeof(RefusingConfigSystemFacade), typeof(IConfigSystemFacade), "ConfigSystemFacade", port =>
            {
                server.Port = port;
                ServerHolder.Instance.Register(new List<MarshalConfigServer> { server });
                ProcessManager.ResetMainServer();
                ProcessManager.MainServerId = "workplace-rename";
                try
                {
                    // The facade's TryRenameClient answers false, so Save meets a refusal from the
                    // server, not an unreachable one.
                    vm.Save();
                }
                finally
                {
                    ProcessManager.ResetMainServer();
                    ServerHolder.Instance.RemoveIfNotList(new List<string>());
                }
            });

            Assert.Equal(saved, ClientParameters.WorkplaceName);
            // CanSave stays true, so the refused edit is still pending and can be saved again.
            Assert.True(vm.CanSave);
        }

        /// <summary>
        /// The archive folder dialog's server folders: a rename whose save cannot reach the server
        /// fails, not passes as saved.
        /// </summary>
        [Fact]
        public void FolderRenameThatCannotReachTheServerFails()
        {
            // FreePort has stopped its listener again, so nothing answers on this port and the
            // save cannot connect.
            var server = new clConfigServer(new MarshalConfigServer { Guid = Guid.NewGuid(), ServerId = "folder-rename", Protocol = "net.tcp", IP = "127.0.0.1", Port = TestWcfHost.FreePort() });
            var node = new FolderNodeData(server, new clFolder(server) { Name = "a", Path = "/archive/a" });
            node.SetName("b");

            // Any exception counts: the rule is only that the save does not end as if it had
            // succeeded.
            Assert.ThrowsAny<Exception>(() => node.Save("b"));
        }

        /// <summary>
        /// The record mode tab's schedule list, which each load refills with ReplaceRange
        /// (ContinuousRecordModeVm.LoadData): refilled with no schedules, it is emptied.
        /// </summary>
        [Fact]
        public void ScheduleListReplacedByNoSchedulesIsEmptied()
        {
            var schedules = new AsyncObservableCollection<string> { "day", "night" };

            // Refilled with an empty range, the list must lose both earlier items rather than keep
            // them.
            schedules.ReplaceRange(new string[0]);

            Assert.Empty(schedules);
        }

        /// <summary>Stands in for a settings tab: logs Activate and ResetActivate and names its header.</summary>
        private static T Tab<T>(List<string> log) where T : class
        {
            // Every call goes to this lambda; answers other than the header are null, which
            // StandIn turns into defaults for value types.
            return StandIn.Create<T>(call =>
            {
                if (call.MethodName == "get_SelectedTabItemHeader")
                    return typeof(T).Name + " header";
                if (call.MethodName == "Activate" || call.MethodName == "ResetActivate")
                    log.Add(typeof(T).Name + "." + call.MethodName + "(" + string.Join(",", call.Args) + ")");
                return null;
            });
        }

        /// <summary>
        /// Stands in for a child model of the folder tab: logs Initialization (then runs the given
        /// step) and Apply, and offers a change to apply.
        /// </summary>
        private static T LoadStep<T>(List<string> log, Action onInitialization) where T : class
        {
            return StandIn.Create<T>(call =>
            {
                // Every child offers a change to apply, so the folder tab's own checks are not
                // held back by its children.
                if (call.MethodName == "get_CanApply")
                    return true;
                if (call.MethodName == "Initialization" || call.MethodName == "Apply")
                {
                    // Initialization and Apply can be logged from different threads, so the list
                    // is locked.
                    lock (log)
                        log.Add(typeof(T).Name + "." + call.MethodName);
                    // The step runs after logging, so a step that blocks still leaves its
                    // Initialization recorded first.
                    if (call.MethodName == "Initialization" && onInitialization != null)
                        onInitialization();
                }
                return null;
            });
        }

        /// <summary>An interface whose calls the given answer takes; any other value type result is its default.</summary>
        private class StandIn : RealProxy, IRemotingTypeInfo
        {
            private readonly Func<IMethodCallMessage, object> _answer;

            private StandIn(Type type, Func<IMethodCallMessage, object> answer) : base(type)
            {
                _answer = answer;
            }

            public static T Create<T>(Func<IMethodCallMessage, object> answer) where T : class
            {
                return (T)new StandIn(typeof(T), answer).GetTransparentProxy();
            }

            /// <summary>
            /// Required by IRemotingTypeInfo; the proxy neither reads nor sets it.
            /// </summary>
            public string TypeName { get; set; }

            public bool CanCastTo(Type fromType, object o)
            {
                // Through IRemotingTypeInfo, a cast of the transparent proxy to any interface
                // succeeds, not only to the one it was made for; calls through such a cast also
                // reach the answer.
                return fromType.IsInterface;
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var returnType = ((MethodInfo)call.MethodBase).ReturnType;
                var value = _answer(call);
                // The proxy cannot return null for a value type, so a null answer becomes the
                // type's default (false for a bool getter, 0 for an int); void is skipped because
                // Activator cannot create it, and reference types stay null.
                if (value == null && returnType.IsValueType && returnType != typeof(void))
                    value = Activator.CreateInstance(returnType);
                // No out arguments are returned, so a method with out or ref parameters keeps the
                // values it was given.
                return new ReturnMessage(value, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
