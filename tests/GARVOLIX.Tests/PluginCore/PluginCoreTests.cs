/*
 * Tests the plug-in core's base classes through small subclasses that override only their Internal
 * hooks, so what is measured is the base classes' own bookkeeping: shared device logins and their
 * cleanup, device information read on a borrowed session, PTZ speeds kept per channel, record
 * search failures, logins that answer too late, downloads that end badly, stream viewers, lockers
 * and loading a plug-in type by name. CountingSession keeps static login and logout counts for the
 * whole run, so each test makes a new device with its own Guid and its counts start absent.
 * Devices point at one loopback listener opened once for the class, so the check that the device
 * can be reached succeeds. Tests that resolve parts from the container call TestIoC.Ensure first.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.PluginCore;
using GARVOLIX.PluginCore.Base.Alarm;
using GARVOLIX.PluginCore.Base.DeviceRecords;
using GARVOLIX.PluginCore.Base.Lockers;
using GARVOLIX.PluginCore.Base.Ptz;
using GARVOLIX.PluginCore.Base.SessionAutorization;
using GARVOLIX.PluginCore.Base.SessionAutorization.Info;
using GARVOLIX.PluginCore.Base.SessionAutorization.Results;
using GARVOLIX.PluginCore.Base.Settings;
using GARVOLIX.PluginCore.Base.Streams;
using GARVOLIX.PluginCore.Base.Streams.Results;
using GARVOLIX.PluginCore.Base.VendorPartImp;
using GARVOLIX.PluginCore.Helpers;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Info.Connect;
using GARVOLIX.PluginCore.Info.DeviceRecords;
using GARVOLIX.PluginCore.Info.Ptz;
using GARVOLIX.PluginCore.Info.Settings;
using GARVOLIX.PluginCore.Info.Streams.Observers;
using GARVOLIX.PluginCore.Results;
using GARVOLIX.PluginCore.Results.DeviceInformation;
using GARVOLIX.PluginCore.Results.DeviceRecords;
using GARVOLIX.PluginCore.Results.Ptz;
using GARVOLIX.PluginCore.Results.Settings;
using Xunit;
using ClientPtzDirection = GARVOLIX.MarshalObjects.Marshal.Ptz.PtzDirection;
using PtzDirection = GARVOLIX.PluginCore.Info.Ptz.Enums.PtzDirection;

namespace GARVOLIX.Tests.PluginCore
{
    public class PluginCoreTests
    {
        #region Fixtures

        /// <summary>
        /// Container for these tests; it adds the one binding the fixtures need to what the core
        /// registers.
        /// </summary>
        public sealed class TestIoC : IoCPluginCore
        {
            protected override void RegisterInternal()
            {
                // Concrete classes are built by the container without a binding; as in the
                // plug-ins, every authorization part shares one session holder.
                _container.Bind<CountingSessionHolder>().ToSelf().InSingletonScope();
            }

            public static void Ensure()
            {
                // Only the first call installs a TestIoC, so a container set earlier in the
                // process is kept and used by every later test.
                if (IoCPluginCore.Instance == null)
                    IoCPluginCore.Instance = new TestIoC();
                // Register runs on every call, also when the instance already existed.
                IoCPluginCore.Instance.Register();
            }
        }

        /// <summary>
        /// A device login that counts logins and logouts per device.
        /// </summary>
        public sealed class CountingSession : BaseSessionAutorization<int>
        {
            /// <summary>
            /// Static and concurrent because a login or logout may run off the test thread, and the
            /// counts outlive any one authorization object; they are keyed by device Guid.
            /// </summary>
            public static readonly ConcurrentDictionary<Guid, int> Logins = new ConcurrentDictionary<Guid, int>();
            public static readonly ConcurrentDictionary<Guid, int> Logouts = new ConcurrentDictionary<Guid, int>();

            protected override ISessionStartResult<int> StartInternal(int vendorId, ISessionKey sessionKey, CancellationToken token)
            {
                // AddOrUpdate puts in 1 for a device's first login and adds one for each later
                // one, so a count of 1 means exactly one login reached this hook.
                Logins.AddOrUpdate(sessionKey.DeviceInfo.Guid, 1, (k, v) => v + 1);
                // Always succeeds with session id 7; the first test expects a second Start on the
                // same device to hand back this same id.
                return new SessionStartResult<int>(vendorId, sessionKey, 7, new TaskExecuteResult(TimeSpan.Zero));
            }

            protected override ISessionStopResult<int> StopInternal(ISessionKey sessionKey)
            {
                // Counted per device like logins; the tests expect a logout here only after
                // cleanup, never after a plain Stop.
                Logouts.AddOrUpdate(sessionKey.DeviceInfo.Guid, 1, (k, v) => v + 1);
                return new SessionStopResult<int>(_sessionId, sessionKey, new TaskExecuteResult(TimeSpan.Zero));
            }
        }

        /// <summary>
        /// Adds nothing; all session keeping comes from BaseSessionHolder, with CountingSession as
        /// the session type made for each device.
        /// </summary>
        public sealed class CountingSessionHolder : BaseSessionHolder<CountingSession, int>
        {
        }

        public sealed class TestAutorization : BaseDeviceAutorization<CountingSessionHolder, CountingSession, int>
        {
            /// <summary>
            /// Takes its holder from outside, so a test can give it a fresh one or, through the
            /// container, the one shared singleton.
            /// </summary>
            public TestAutorization(CountingSessionHolder holder) : base(holder)
            {
            }

            /// <summary>
            /// Passed as vendorId to the session's StartInternal.
            /// </summary>
            protected override int VendorId => 1;

            protected override bool CanConnectingWithAutorization(DeviceInfo deviceInfo)
            {
                // A device with a null or empty login is refused; the first test expects such a
                // Start to fail without any login counted.
                return !string.IsNullOrEmpty(deviceInfo.AutorizationInfo.Login);
            }
        }

        /// <summary>
        /// Sends moves the way the vendor plug-ins do: with the speed kept for the channel.
        /// </summary>
        public sealed class RecordingPtz : BaseDevicePtz<int>
        {
            /// <summary>
            /// Speeds in the order moves reach the device-side hook; a refused move adds nothing.
            /// </summary>
            public readonly List<int> SentSpeeds = new List<int>();

            /// <summary>
            /// Only moves are exercised; the other PTZ hooks throw so any unexpected use fails the
            /// test.
            /// </summary>
            protected override void SetPtzPresetInternal(ISessionStartResult<int> s, PtzPresetInfo i, CancellationToken t) => throw new NotSupportedException();
            protected override void SetPtzTourInternal(ISessionStartResult<int> s, PtzTourInfo i, CancellationToken t) => throw new NotSupportedException();
            protected override void SetPtzLineScanInternal(ISessionStartResult<int> s, PtzLineScanInfo i, CancellationToken t) => throw new NotSupportedException();

            protected override void SetMoveOperationInternal(ISessionStartResult<int> s, PtzMoveOperationInfo i, CancellationToken t)
            {
                // GetSpeed reads the speed kept for this device and channel; the test expects 5 on
                // channel 2 after setting it and 1 on channel 3, where none was set.
                SentSpeeds.Add(GetSpeed(i.DeviceInfo, i.ChannelNumber));
            }
        }

        public sealed class ListRecords : BaseDeviceRecords<IBaseDeviceExportRecordStream<int>, IBaseDeviceOnlineRecordStream<int>, int>
        {
            /// <summary>
            /// Swapped by the test between returning a list and throwing, to check both outcomes of
            /// a search.
            /// </summary>
            public Func<List<DeviceRecordFile>> Search;

            /// <summary>
            /// Ignores the session and search info and returns whatever the delegate gives.
            /// </summary>
            protected override List<DeviceRecordFile> FindDeviceRecordsInternal(int sessionId, FindRecordInfo findRecordInfo, CancellationToken token) => Search();

            protected override RecordExporterInternalResult DeviceRecordRePackInternal(DeviceRecordExporterInfo exporterInfo, CancellationToken token) => throw new NotSupportedException();
        }

        /// <summary>
        /// Device settings with nothing cached, which read the device information on a session.
        /// </summary>
        public sealed class UncachedSettings : IBaseDeviceSettings<int>
        {
            /// <summary>
            /// Returns a null result, as a settings part with nothing cached would; the test still
            /// expects the vendor settings call to succeed with one login, so its answer comes from
            /// a session.
            /// </summary>
            public Task<DeviceInformationResult> GetDeviceInformationAsync(DeviceInformationInfo informationInfo, CancellationToken token) => TaskCoreExtensions.InTask<DeviceInformationResult>(null);
            /// <summary>
            /// Builds the answer from the device on the session key, with no error, so a read on a
            /// session always succeeds.
            /// </summary>
            public Task<DeviceInformationResult> GetDeviceInformationAsync(ISessionStartResult<int> session, CancellationToken token) =>
                new DeviceInformationResult(new DeviceInformationInfo(session.SessionKey.DeviceInfo), null, new TaskExecuteResult(TimeSpan.Zero)).InTask();
            /// <summary>
            /// Members the tests don't call throw, so any unexpected use shows up as a failure.
            /// </summary>
            public Task<PtzInformationResult> GetPtzInformationAsync(PtzInformationInfo ptzInfo, CancellationToken token) => throw new NotSupportedException();
            public Task<PtzInformationResult> GetPtzInformationAsync(ISessionStartResult<int> session, PtzInformationInfo ptzInfo, CancellationToken token) => throw new NotSupportedException();
            public Task<SettingsInformationResult> GetSettingsInformationAsync(SettingsInformationInfo informationInfo, CancellationToken token) => throw new NotSupportedException();
            public Task<SettingsInformationResult> GetSettingsInformationAsync(ISessionStartResult<int> session, SettingsInformationInfo settingsInfo, CancellationToken token) => throw new NotSupportedException();
            public Task<SetSettingsInformationResult> SetSettingsInformationAsync(SetSettingsInformationInfo setSettingsInfo, CancellationToken token) => throw new NotSupportedException();
            public Task<SetSettingsInformationResult> SetSettingsInformationAsync(ISessionStartResult<int> session, SetSettingsInformationInfo setSettingsInfo, CancellationToken token) => throw new NotSupportedException();
            public Task<RtspInformationResult> GetStreamRtspLinkAsync(RtspInformationInfo rtspInformationInfo, CancellationToken token) => throw new NotSupportedException();
            public Task<RtspInformationResult> GetStreamRtspLinkAsync(ISessionStartResult<int> session, RtspInformationInfo rtspInformationInfo, CancellationToken token) => throw new NotSupportedException();
            public Task<bool> DisposeDeviceAsync(DisposeDeviceInfo disposeInfo, CancellationToken token) => throw new NotSupportedException();
            public void AutoCloseSessionId(int sesionId) => throw new NotSupportedException();
            public void Dispose() { }
        }

        public sealed class TestVendorSettings : BaseVendorSettingsImp<TestAutorization, UncachedSettings, IBaseDeviceAlarm<int>, int>
        {
            /// <summary>
            /// Hands the base the authorization, an UncachedSettings and null for the alarm part.
            /// </summary>
            public TestVendorSettings(TestAutorization autorization) : base(autorization, new UncachedSettings(), null)
            {
            }
        }

        /// <summary>
        /// Found by its full type name in the last test, and also used as a plain stream viewer.
        /// </summary>
        public sealed class LoadablePlugin : IStreamObserver
        {
            /// <summary>
            /// A new Guid per instance, so no two observers share an id.
            /// </summary>
            public Guid Id { get; } = Guid.NewGuid();

            public void ReceiveNewFrame(byte[] buffer)
            {
            }
        }

        /// <summary>
        /// A device login that answers only after the session start has timed out. Like the
        /// vendor logins, it keeps the id it got and logs out the id it holds.
        /// </summary>
        public sealed class LateSession : BaseSessionAutorization<int>
        {
            /// <summary>
            /// Changed with Interlocked because the logout runs off the test thread, which polls
            /// this field.
            /// </summary>
            public int LoggedOut;

            protected override ISessionStartResult<int> StartInternal(int vendorId, ISessionKey sessionKey, CancellationToken token)
            {
                // Sleeps one second past TIMEOUT_AUTORIZATION_SESSION, taken here as seconds, so
                // the base's start has already given up by the time this returns.
                Thread.Sleep(TimeSpan.FromSeconds(TIMEOUT_AUTORIZATION_SESSION + 1));
                // The id is kept only after the wait, like a vendor login that stores the id it
                // got back.
                _sessionId = 7;
                return new SessionStartResult<int>(vendorId, sessionKey, 7, new TaskExecuteResult(TimeSpan.Zero));
            }

            protected override ISessionStopResult<int> StopInternal(ISessionKey sessionKey)
            {
                // Counts a logout only while an id is held and then clears it, so a repeated stop
                // is not counted twice.
                if (_sessionId != 0)
                    Interlocked.Increment(ref LoggedOut);
                _sessionId = 0;
                return new SessionStopResult<int>(0, sessionKey, new TaskExecuteResult(TimeSpan.Zero));
            }
        }

        /// <summary>A download that the device ends with a network error.</summary>
        public sealed class BrokenDownload : BaseDeviceExportRecordStream<int>
        {
            protected override StartDeviceExportRecordResult StartInternal(int sessionId, StartDeviceExportRecordInfo downloadedInfo, CancellationToken token)
            {
                // The error arrives only through DownloadCompleted(false) on a pool thread, after
                // StartInternal has already returned a success; the test expects the awaited
                // export to end failed anyway.
                System.Threading.Tasks.Task.Run(() => DownloadCompleted(false));
                return new StartDeviceExportRecordResult(downloadedInfo, new TaskExecuteResult(TimeSpan.Zero));
            }
        }

        public sealed class CountingStream : BaseStream<int>
        {
            /// <summary>
            /// Number of times the device stream was really stopped, as opposed to a viewer
            /// leaving.
            /// </summary>
            public int Stops;

            protected override IStreamStartResult<int> StartInternal(int sessionId, DeviceInfo deviceInfo, StreamInfo streamInfo, CancellationToken token) =>
                new StreamStartResult<int>(sessionId, streamInfo, new TaskExecuteResult(TimeSpan.Zero));

            protected override IStreamStopResult<int> StopInternal(int sessionId, DeviceInfo deviceInfo, StreamInfo streamInfo)
            {
                Stops++;
                return new StreamStopResult<int>(sessionId, streamInfo, new TaskExecuteResult(TimeSpan.Zero));
            }

            /// <summary>
            /// Never reached by the tests, so it throws.
            /// </summary>
            protected override ICurrentStreamInfoResult GetCurrentStreamInformation(int sessionId, DeviceInfo deviceInfo, StreamInfo streamInfo) => throw new NotSupportedException();
        }

        /// <summary>A client whose connection is gone.</summary>
        public sealed class GoneObserver : IStreamObserver
        {
            public Guid Id { get; } = Guid.NewGuid();

            /// <summary>
            /// Every frame throws a RemotingException, as a lost remoting client does; the stream
            /// test expects such a viewer to be dropped and not to keep the stream alive.
            /// </summary>
            public void ReceiveNewFrame(byte[] buffer) => throw new System.Runtime.Remoting.RemotingException("client gone");
        }

        /// <summary>A key that lockers share only by reference.</summary>
        public sealed class TestLockerKey : ILockerKey { }

        public sealed class TestLocker : BaseHybridLocker<TestLockerKey>
        {
            /// <summary>
            /// Two lockers built on the same key instance contend for one lock.
            /// </summary>
            public TestLocker(TestLockerKey key, CancellationToken token) : base(key, token) { }
        }

        /// <summary>The device's port, open: the plug-in pings a device before asking it.</summary>
        private static readonly System.Net.Sockets.TcpListener DevicePort = StartDevicePort();

        private static System.Net.Sockets.TcpListener StartDevicePort()
        {
            // Port 0 lets the system pick a free port; the listener never accepts, but once
            // started, connects to it succeed.
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            return listener;
        }

        private static DeviceInfo NewDevice(string login = "admin")
        {
            // The port is read back from the listener's endpoint; the login defaults to "admin" so
            // most devices pass the login check.
            return new DeviceInfo(new AutorizationInfo(login, "1"), Guid.NewGuid(), "127.0.0.1", ((System.Net.IPEndPoint)DevicePort.LocalEndpoint).Port, null, "SN1", false);
        }

        private static ISessionStartResult<int> Session(DeviceInfo device, string error = null)
        {
            // Passing an error makes the result unsuccessful; the tests use that as a session that
            // never logged in.
            var result = error == null ? new TaskExecuteResult(TimeSpan.Zero) : new TaskExecuteResult(TimeSpan.Zero, error);
            // Vendor id 1 and session id 7, the same values the authorization fixtures use.
            return new SessionStartResult<int>(1, new SessionKey(device, null), 7, result);
        }

        #endregion

        [Fact]
        public void SessionIsSharedAndLoggedOutOnlyByCleanupAfterTheLastUserStopped()
        {
            TestIoC.Ensure();
            var autorization = new TestAutorization(new CountingSessionHolder());
            var none = CancellationToken.None;

            var noLogin = NewDevice("");
            // Refused by CanConnectingWithAutorization, and no key in Logins shows no login was
            // tried.
            Assert.False(autorization.Start(new StartSessionInfo(noLogin), none).ExecuteResult.IsSuccess);
            Assert.False(CountingSession.Logins.ContainsKey(noLogin.Guid));

            var device = NewDevice();
            // Two starts on one device share a single login: the count stays 1 and the second gets
            // the first's id.
            var first = autorization.Start(new StartSessionInfo(device), none);
            var second = autorization.Start(new StartSessionInfo(device), none);
            Assert.True(first.ExecuteResult.IsSuccess);
            Assert.Equal(7, second.SessionId);
            Assert.Equal(1, CountingSession.Logins[device.Guid]);

            // The first stop leaves the session to its other user; the second parks it.
            Assert.False(autorization.Stop(new StopSessionInfo(device), none).ExecuteResult.IsSuccess);
            // The second stop succeeds but logs nothing out; the session only waits for cleanup.
            Assert.True(autorization.Stop(new StopSessionInfo(device), none).ExecuteResult.IsSuccess);

            // A parked session is taken back without a new login.
            Assert.True(autorization.Start(new StartSessionInfo(device), none).ExecuteResult.IsSuccess);
            Assert.Equal(1, CountingSession.Logins[device.Guid]);
            Assert.False(CountingSession.Logouts.ContainsKey(device.Guid));

            // Parks the session again; the short sleep puts time between this stop and a cleanup
            // given a zero idle limit, after which exactly one logout is expected.
            autorization.Stop(new StopSessionInfo(device), none);
            Thread.Sleep(20);
            autorization.ClearResources(TimeSpan.Zero);
            Assert.Equal(1, CountingSession.Logouts[device.Guid]);

            autorization.Start(new StartSessionInfo(device), none);
            // After cleanup has logged out, the next start logs in anew, so the count goes to 2.
            Assert.Equal(2, CountingSession.Logins[device.Guid]);
        }

        [Fact]
        public async System.Threading.Tasks.Task DeviceInformationNotCachedIsReadOnASessionThatIsFreedAfterwards()
        {
            TestIoC.Ensure();
            // Resolved from the container so it uses the shared singleton holder bound by TestIoC.
            var autorization = IoCPluginCore.Instance.Get<TestAutorization>();
            var device = NewDevice();

            var result = await new TestVendorSettings(autorization).GetDeviceInformationAsync(new DeviceInformationInfo(device), CancellationToken.None);
            Assert.True(result.ExecuteResult.IsSuccess);
            Assert.Equal(1, CountingSession.Logins[device.Guid]);

            // The session is handed back without waiting; once it is, cleanup logs out.
            for (var i = 0; i < 100 && !CountingSession.Logouts.ContainsKey(device.Guid); i++)
            {
                // Up to 100 rounds of 20 ms, about two seconds, wait for the session to be handed
                // back before cleanup can log it out.
                await System.Threading.Tasks.Task.Delay(20);
                autorization.ClearResources(TimeSpan.Zero);
            }
            Assert.Equal(1, CountingSession.Logouts[device.Guid]);
        }

        [Fact]
        public async System.Threading.Tasks.Task PtzMovesUseTheSpeedSetForTheirChannelAndNeedAnOpenSession()
        {
            var ptz = new RecordingPtz();
            var device = NewDevice();
            var session = Session(device);
            var none = CancellationToken.None;
            var up = new PtzParams(PtzDirection.Up);

            // Sets speed 5 on channel 2 only; channel 3 is left at whatever the base gives an
            // unset channel.
            Assert.True((await ptz.SetPtzSpeedAsync(session, new PtzSpeedInfo(device, 2, 5), none)).ExecuteResult.IsSuccess);
            Assert.True(ptz.SetMoveOperation(session, new PtzMoveOperationInfo(device, 2, up, true), none).ExecuteResult.IsSuccess);
            ptz.SetMoveOperation(session, new PtzMoveOperationInfo(device, 3, up, true), none);
            Assert.Equal(new[] { 5, 1 }, ptz.SentSpeeds);

            // A session carrying an error makes the move fail before the hook, so SentSpeeds keeps
            // its two entries.
            var failed = ptz.SetMoveOperation(Session(device, "no login"), new PtzMoveOperationInfo(device, 2, up, false), none);
            Assert.False(failed.ExecuteResult.IsSuccess);
            Assert.Equal(2, ptz.SentSpeeds.Count);
        }

        [Theory]
        [InlineData(ClientPtzDirection.Up, PtzDirection.Up)]
        [InlineData(ClientPtzDirection.Right, PtzDirection.Right)]
        [InlineData(ClientPtzDirection.LeftDown, PtzDirection.LeftDown)]
        [InlineData(ClientPtzDirection.ZoomDec, PtzDirection.ZoomOut)]
        [InlineData(ClientPtzDirection.AppertureInc, PtzDirection.IrisOpen)]
        [InlineData(ClientPtzDirection.FocusDec, PtzDirection.FocusFar)]
        [InlineData(ClientPtzDirection.FastGoTo, PtzDirection.ZoomFrame)]
        public void ClientPtzCommandKeepsItsMeaningInThePlugins(ClientPtzDirection command, PtzDirection expected)
        {
            // The enums are compared by number: the client's command must carry the same value as
            // the plug-ins' direction, so for example ZoomDec arrives as ZoomOut and FastGoTo as
            // ZoomFrame.
            Assert.Equal(expected, (PtzDirection)(int)command);
        }

        [Fact]
        public async System.Threading.Tasks.Task RecordSearchReportsFailuresWithAnEmptyFileList()
        {
            var device = NewDevice();
            var find = new FindRecordInfo(device, 0, DateTime.Today, DateTime.Today.AddHours(1));
            var file = new DeviceRecordFile("ch1.dav", DateTime.Today, DateTime.Today.AddMinutes(10), RecordEventType.Motion, 1024);
            var records = new ListRecords { Search = () => new List<DeviceRecordFile> { file } };
            var none = CancellationToken.None;

            // A successful search returns the very file objects the hook produced.
            var found = await records.FindDeviceRecordsAsync(Session(device), find, none);
            Assert.True(found.ExecuteResult.IsSuccess);
            Assert.Same(file, Assert.Single(found.Files));

            var noSession = await records.FindDeviceRecordsAsync(Session(device, "no login"), find, none);
            Assert.False(noSession.ExecuteResult.IsSuccess);
            // A failed search still gives an empty list rather than null, so callers can enumerate
            // Files without a null check.
            Assert.Empty(noSession.Files);

            records.Search = () => throw new IOException("device busy");
            var thrown = await records.FindDeviceRecordsAsync(Session(device), find, none);
            // An exception thrown by the device search becomes the result's Error text, again with
            // an empty list.
            Assert.Equal("device busy", thrown.ExecuteResult.Error);
            Assert.Empty(thrown.Files);
        }

        [Fact]
        public async System.Threading.Tasks.Task LoginThatAnswersAfterTheTimeoutIsLoggedOutAgain()
        {
            var session = new LateSession();

            // StartAsync gives up before the late login answers, so the start is reported failed.
            var start = await session.StartAsync(1, new SessionKey(NewDevice(), null), CancellationToken.None);
            Assert.False(start.ExecuteResult.IsSuccess);

            // Polls up to 100 times every 50 ms, about five seconds, for the late session to be
            // logged out once its login finally returns.
            for (var i = 0; i < 100 && session.LoggedOut == 0; i++)
                await System.Threading.Tasks.Task.Delay(50);
            Assert.Equal(1, session.LoggedOut);
        }

        [Fact]
        public async System.Threading.Tasks.Task DownloadThatTheDeviceEndsWithAnErrorIsAFailedExport()
        {
            var device = NewDevice();
            var info = new StartDeviceExportRecordInfo(device, "ch1.dav", 1, DateTime.Today, DateTime.Today.AddMinutes(10));

            var result = await new BrokenDownload().StartAsync(Session(device), info, null, CancellationToken.None);
            Assert.False(result.ExecuteResult.IsSuccess);
        }

        [Fact]
        public void LastViewerStopsTheStreamAfterAnotherViewerWasLost()
        {
            var stream = new CountingStream();
            var viewer = new LoadablePlugin();
            var none = CancellationToken.None;
            // The gone client starts the stream as its first viewer; the second viewer is then
            // added to the same stream.
            Assert.True(stream.Start(Session(NewDevice()), new GoneObserver(), none).ExecuteResult.IsSuccess);
            stream.AddObserver(viewer);

            // The frame makes the gone client throw; the stream stays up because another viewer is
            // still on it.
            stream.SendNewFrame(new byte[1]);
            Assert.Equal(0, stream.Stops);

            // Stopping the one remaining viewer stops the device stream, so the lost viewer no
            // longer counts as a user.
            Assert.True(stream.Stop(viewer, none).ExecuteResult.IsSuccess);
            Assert.Equal(1, stream.Stops);
        }

        /// <summary>
        /// A call cancelled while another holds the lock leaves it held: the next caller still
        /// waits.
        /// </summary>
        [Fact]
        public void CancelledCallLeavesTheLockWithItsHolder()
        {
            var key = new TestLockerKey();
            using (var holder = new TestLocker(key, CancellationToken.None))
            {
                // The holder takes the lock and keeps it until the using block disposes it.
                holder.Enter();
                // A token that is already cancelled makes entering throw at once instead of taking
                // the lock.
                Assert.ThrowsAny<OperationCanceledException>(() => new TestLocker(key, new CancellationToken(true)).Enter(_ => 0));
                // This caller waits on the held lock until its token cancels after 200 ms, then
                // throws, which shows the cancelled call above did not free the lock.
                Assert.ThrowsAny<OperationCanceledException>(() => new TestLocker(key, new CancellationTokenSource(200).Token).Enter());
            }
        }

        [Fact]
        public void PluginTypeIsFoundByNameInItsAssemblyFile()
        {
            var manager = new AssemblyManager();
            var folder = Path.GetDirectoryName(typeof(LoadablePlugin).Assembly.Location);
            var assembly = Path.GetFileNameWithoutExtension(typeof(LoadablePlugin).Assembly.Location);

            // The name is passed lowercased and the type is still found, so the name lookup
            // ignores case.
            var plugin = manager.GetPluginManager<IStreamObserver>(typeof(LoadablePlugin).FullName.ToLowerInvariant(), folder, assembly);
            Assert.Equal(typeof(LoadablePlugin).FullName, plugin.GetType().FullName);

            // A type name that isn't in the assembly ends in an InvalidCastException rather than a
            // null plug-in.
            Assert.Throws<InvalidCastException>(() => manager.GetPluginManager<IStreamObserver>("GARVOLIX.Tests.PluginCore.Missing", folder, assembly));
        }
    }
}
