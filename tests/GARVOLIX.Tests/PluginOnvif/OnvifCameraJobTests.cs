using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Enums;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Ptz;
using System.Threading.Tasks;
using GARVOLIX.OnvifCamera;
using GARVOLIX.PluginCore;
using GARVOLIX.PluginCore.Domains;
using GARVOLIX.PluginCore.Enums;
using GARVOLIX.PluginCore.Info.Settings;
using GARVOLIX.PluginCore.Results.Alarm.Actions;
using GARVOLIX.TaskServer.BusinessLogic.Helpers;
using GARVOLIX.TaskServer.Domains;
using Xunit;

namespace GARVOLIX.Tests.PluginOnvif
{
    /// <summary>
    /// Plug-in 022's jobs against the ONVIF camera stand-in. The plug-in is loaded and called as
    /// 032's PluginsDomain and VendorFactory do it (its PluginManager built by AssemblyManager in a
    /// domain of its own, initialized, and each call run there through CrossDomainTask), with the
    /// requests built from a device by 032's CoreExtention, as the server builds them.
    /// </summary>
    public class OnvifCameraJobTests : IClassFixture<OnvifCameraJobTests.CameraFixture>
    {
        private readonly CameraFixture _fixture;

        public OnvifCameraJobTests(CameraFixture fixture)
        {
            _fixture = fixture;
        }

        public sealed class CameraFixture : IDisposable
        {
            public readonly Camera Camera;
            public readonly int Port;
            public readonly AppDomain Domain;
            public readonly IPluginManager Plugin;

            public CameraFixture()
            {
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                Port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                Camera = new Camera(Port, "admin", "secret", 0, 0);
                Camera.Start();

                var folder = AppDomain.CurrentDomain.BaseDirectory;
                // Copies of the tests' assemblies (shadow copy): under Mono 6.8, a domain that shares PluginCore and Ninject
                // with the tests, once unloaded, crashed the next container built in the test process.
                Domain = AppDomain.CreateDomain("OnvifDomain", null, new AppDomainSetup { ApplicationBase = folder, ShadowCopyFiles = "true" });
                var assemblyManager = (AssemblyManager)Domain.CreateInstanceAndUnwrap(typeof(AssemblyManager).Assembly.FullName, typeof(AssemblyManager).FullName);
                // From Plugins/, as the server loads it: under Mono the tests' own copy, loaded again in a domain that is
                // unloaded, breaks its next load.
                Plugin = assemblyManager.GetPluginManager<IPluginManager>("GARVOLIX.Plugin5.PluginManager", System.IO.Path.Combine(folder, "Plugins"), "GARVOLIX.Plugin5.Onvif");
                Plugin.Initialization();
            }

            public void Dispose()
            {
                Plugin.Dispose();
                AppDomain.Unload(Domain);
                Camera.Dispose();
            }
        }

        private IPluginManager Plugin
        {
            get { return _fixture.Plugin; }
        }

        /// <summary>
        /// A cancel token made in the plug-in's domain, where its Token is read; the caller holds a
        /// proxy that can cancel it.
        /// </summary>
        private CrossDomainCancelToken Token()
        {
            var type = typeof(CrossDomainCancelToken);
            return (CrossDomainCancelToken)_fixture.Domain.CreateInstanceAndUnwrap(type.Assembly.FullName, type.FullName);
        }

        private T Run<T, TInput>(Func<TInput, CrossDomainCancelToken, Task<T>> method, TInput info)
        {
            return _fixture.Domain.RunTask(method, info, Token()).Result;
        }

        /// <summary>
        /// Receives the plug-in's alarms across the domain boundary, as the server's alarm service does.
        /// </summary>
        private sealed class AlarmSink : MarshalByRefObject
        {
            public readonly BlockingCollection<EventDeviceAlarm> Alarms = new BlockingCollection<EventDeviceAlarm>();

            public void OnAlarm(EventDeviceAlarm alarm)
            {
                Alarms.Add(alarm);
            }

            public void OnError(EventDeviceError error)
            {
            }
        }

        private MarshalDevice Device(string password = "secret", string ip = "127.0.0.1")
        {
            return new MarshalDevice(null) { Guid = Guid.NewGuid(), VendorId = (int)Vendor.Onvif, Ip = ip, Port = _fixture.Port, Login = "admin", Password = password };
        }

        [Fact]
        public void DeviceIsDefinedWithItsChannelAndStreams()
        {
            var device = Device();
            Assert.True(Run(Plugin.ConnectToDeviceAsync, device.ToConnectToDeviceInfo()).ExecuteResult.IsSuccess);

            var result = Run(Plugin.GetDeviceInformationAsync, device.ToDeviceInformationInfo());

            Assert.True(result.ExecuteResult.IsSuccess, result.ExecuteResult.Error);
            var info = result.InitializationResult;
            Assert.Equal(1, info.CountChannels);
            Assert.Equal("OnvifCamera", info.ModelName);
            Assert.Equal("OC" + _fixture.Port, info.SerialNumber);
            Assert.Equal(_fixture.Port, info.HttpPort);
            Assert.Equal(_fixture.Camera.RtspPort, info.RtspPort);
            var links = info.RtspLinks.Single();
            var rtsp = "rtsp://admin:secret@127.0.0.1:" + _fixture.Camera.RtspPort;
            Assert.Equal(rtsp + "/Profile_1", links[StreamTypes.Main]);
            Assert.Equal(rtsp + "/Profile_2", links[StreamTypes.Sub]);
        }

        /// <summary>
        /// Connecting an ONVIF device opens no session on it; the wrong password shows when the
        /// device is asked about itself: its NotAuthorized fault fails the device information.
        /// </summary>
        [Fact]
        public void WrongPasswordIsRefusedWhenTheDeviceIsDefined()
        {
            var device = Device("wrong");
            Assert.True(Run(Plugin.ConnectToDeviceAsync, device.ToConnectToDeviceInfo()).ExecuteResult.IsSuccess);

            var result = Run(Plugin.GetDeviceInformationAsync, device.ToDeviceInformationInfo());

            Assert.False(result.ExecuteResult.IsSuccess);
            Assert.Null(result.InitializationResult);
        }

        /// <summary>
        /// Main and sub stream settings are read from the channel's two profiles; a change is
        /// written to the device's encoders, and one the device refuses is reported for the channel.
        /// </summary>
        [Fact]
        public void EncoderSettingsAreReadAndChanged()
        {
            var device = Device();
            var read = Run(Plugin.GetSettingsIformationAsync, device.ToSettingsInformationInfo(0, SettingsTypes.EncodeSettings));
            Assert.True(read.ExecuteResult.IsSuccess, read.ExecuteResult.Error);
            var settings = read.InitializationResult.SettingsInfo;
            Assert.Equal("H264HIGH", settings[SettingsKeys.VideoEncodeMain]);
            Assert.Equal("1280;720", settings[SettingsKeys.ResolutionMain]);
            Assert.Equal("640;360", settings[SettingsKeys.ResolutionExtra]);

            var change = new Dictionary<string, string> { { SettingsKeys.ResolutionMain, "1920;1080" }, { SettingsKeys.IframeMain, "25" }, { SettingsKeys.VideoEncodeExtra, "H264BASE" } };
            var write = Run(Plugin.SetSettingsIformationAsync, new SetSettingsInformationInfo(device.ToDeviceInfo(), SettingsTypes.EncodeSettings, change, new[] { 0 }));
            Assert.True(write.ExecuteResult.IsSuccess, write.ExecuteResult.Error);

            // Read under another name of the camera: the plug-in keeps a device's profiles for 20 s.
            var again = Run(Plugin.GetSettingsIformationAsync, Device(ip: "localhost").ToSettingsInformationInfo(0, SettingsTypes.EncodeSettings));
            settings = again.InitializationResult.SettingsInfo;
            Assert.Equal("1920;1080", settings[SettingsKeys.ResolutionMain]);
            Assert.Equal("25", settings[SettingsKeys.IframeMain]);
            Assert.Equal("H264BASE", settings[SettingsKeys.VideoEncodeExtra]);
            Assert.Equal("640;360", settings[SettingsKeys.ResolutionExtra]);

            var refused = Run(Plugin.SetSettingsIformationAsync, new SetSettingsInformationInfo(device.ToDeviceInfo(), SettingsTypes.EncodeSettings,
                new Dictionary<string, string> { { SettingsKeys.ResolutionMain, "4000;3000" } }, new[] { 0 }));
            Assert.False(refused.ExecuteResult.IsSuccess);
            Assert.False(refused.SettingsInitializationResult.ResultCollection.Single().IsSuccess);
        }

        /// <summary>
        /// Presets are numbered from 0 in the device's order; going to one moves the head there,
        /// a number past the last is refused, and a move runs until it is stopped.
        /// </summary>
        [Fact]
        public void PresetIsGoneToAndTheHeadMovesUntilStopped()
        {
            var device = Device();
            var ptz = Run(Plugin.GetPtzInformationAsync, device.ToPtzInformationInfo(0));
            Assert.True(ptz.PtzResult.IsEnable, ptz.ExecuteResult.Error);
            Assert.Equal(2, ptz.PtzResult.MaxPresetIndex);

            Assert.True(Run(Plugin.SetPtzPresetAsync, device.ToPtzPresetInfo(0, 1)).ExecuteResult.IsSuccess);
            Assert.Equal(new[] { -0.5f, 0.2f, 0.3f }, _fixture.Camera.Position);
            Assert.False(Run(Plugin.SetPtzPresetAsync, device.ToPtzPresetInfo(0, 3)).ExecuteResult.IsSuccess);

            var right = new PtzParams(PtzDirection.Right);
            Assert.True(Plugin.SetMoveOperation(device.ToPtzMoveOperationInfo(0, right, true), Token()).ExecuteResult.IsSuccess);
            System.Threading.Thread.Sleep(300);
            Assert.True(Plugin.SetMoveOperation(device.ToPtzMoveOperationInfo(0, right, false), Token()).ExecuteResult.IsSuccess);
            var stopped = _fixture.Camera.Position;
            Assert.True(stopped[0] > -0.5f);
            System.Threading.Thread.Sleep(200);
            Assert.Equal(stopped, _fixture.Camera.Position);
        }

        /// <summary>
        /// Listening subscribes a pull point on the device; the motion detector's start and end
        /// arrive as the device's motion alarm, once each.
        /// </summary>
        [Fact]
        public void MotionFromThePullPointRaisesTheDeviceAlarm()
        {
            var device = Device();
            var sink = new AlarmSink();
            _fixture.Domain.RunTask(Plugin.SubscribeAlarmListen, sink.OnAlarm, sink.OnError, Token()).Wait();
            var listen = Run(Plugin.StartDeviceAlarmListen, device.ToStartDeviceAlarmListenInfo(MarshalAlarmEventType.Detection));
            Assert.True(listen.ExecuteResult.IsSuccess, listen.ExecuteResult.Error);
            try
            {
                EventDeviceAlarm alarm;
                _fixture.Camera.SetMotion(true);
                Assert.True(sink.Alarms.TryTake(out alarm, TimeSpan.FromSeconds(15)));
                Assert.Equal(device.Guid, alarm.DeviceGuid);
                Assert.True(alarm.IsActive);

                _fixture.Camera.SetMotion(false);
                Assert.True(sink.Alarms.TryTake(out alarm, TimeSpan.FromSeconds(15)));
                Assert.False(alarm.IsActive);
                Assert.False(sink.Alarms.TryTake(out alarm, TimeSpan.FromSeconds(2)));
            }
            finally
            {
                Run(Plugin.StopDeviceAlarmListen, device.ToStopDeviceAlarmListenInfo(MarshalAlarmEventType.Detection));
            }
        }
    }
}
