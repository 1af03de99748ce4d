using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using GARVOLIX.Plugin1.Dahua.Alarm;
using GARVOLIX.Plugin1.Dahua.DeviceRecords;
using GARVOLIX.Plugin1.Dahua.Ptz;
using GARVOLIX.Plugin1.Dahua.Search;
using GARVOLIX.Plugin1.Dahua.Streams;
using GARVOLIX.PluginCore.Base.Alarm;
using GARVOLIX.PluginCore.Base.DeviceSearch;
using GARVOLIX.PluginCore.Enums;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Info.DeviceRecords;
using GARVOLIX.PluginCore.Info.Ptz;
using GARVOLIX.PluginCore.Info.Ptz.Enums;
using GARVOLIX.PluginCore.Results.Alarm.Actions;
using GARVOLIX.PluginCore.Results.Alarm.Enum;
using GARVOLIX.PluginCore.Results.DeviceSearch;
using GARVOLIX.PluginCore.Results.Streams.Enums;
using GARVOLIX.SdkWrapper.Dahua;
using Xunit;

namespace GARVOLIX.Tests.PluginDahua
{
    public class DahuaTests
    {
        private static readonly DeviceInfo Device = new DeviceInfo(new AutorizationInfo("admin", "admin"), Guid.NewGuid(), "camera.test", 37777, null, null, false);

        [Theory]
        [InlineData(4, 37777, "IPC-HDW", true)]
        [InlineData(6, 37777, "IPC-HDW", false)]
        [InlineData(4, 0, "IPC-HDW", false)]
        [InlineData(4, 37777, "PC-NVR", false)]
        public void SearchReplyBecomesDahuaResultUnlessFiltered(int ipVersion, int port, string deviceType, bool reported)
        {
            var search = new DahuaDeviceSearch();
            var found = new List<IDeviceSearchResult>();
            typeof(BaseDeviceSearch).GetField("_findDeviceAction", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(search, new Action<IDeviceSearchResult>(found.Add));

            var reply = new DeviceNetInfoEx { ipVersion = ipVersion, ipAddress = "camera.test", port = port, deviceType = deviceType, detailType = "IPC-HDW4431C-A", serialNo = "SN42", mac = "3c:ef:8c:00:00:01" };
            Invoke(search, "SearchDevicesCb", reply, IntPtr.Zero);

            if (!reported)
            {
                Assert.Empty(found);
                return;
            }
            var result = Assert.Single(found);
            Assert.Equal((int)Vendor.Dahua, result.VendorId);
            Assert.Equal("camera.test", result.IpAddress);
            Assert.Equal(37777, result.Port);
            Assert.Equal("IPC-HDW4431C-A", result.DeviceType);
            Assert.Equal("SN42", result.SerialNo);
            Assert.Equal("3c:ef:8c:00:00:01", result.MacAddress);
        }

        /// <summary>
        /// The SDK reports one byte per channel or input; only changes become events, motion on
        /// zero-based channels and alarm inputs one-based, and other logins are ignored.
        /// </summary>
        [Fact]
        public void AlarmBuffersBecomeStateChangesWithChannelNumbers()
        {
            var holder = new DahuaDeviceAlarmRegisterHolder();
            holder.AddOrUpdate(new Key(AlarmType.SourceDetection), 7);
            holder.AddOrUpdate(new Key(AlarmType.SourceInputNumber), 7);
            var alarm = new DahuaDeviceAlarm(holder);
            var events = new List<EventDeviceAlarm>();
            alarm.SubscribeAlarmListen(events.Add, e => { }, default);

            Message(alarm, DahuaAlarmTypes.Motion, 7, 0, 1, 0);
            Message(alarm, DahuaAlarmTypes.Motion, 7, 0, 1, 0);
            Message(alarm, DahuaAlarmTypes.ExternalAlarm, 7, 1, 0);
            Message(alarm, DahuaAlarmTypes.Motion, 7, 0, 0, 0);
            Message(alarm, DahuaAlarmTypes.Motion, 8, 1, 1, 1);

            Assert.Collection(events,
                e => Assert.True(e.AlarmType == AlarmType.SourceDetection && e.IsActive && e.Number == 1 && e.DeviceGuid == Device.Guid),
                e => Assert.True(e.AlarmType == AlarmType.SourceInputNumber && e.IsActive && e.Number == 1),
                e => Assert.True(e.AlarmType == AlarmType.SourceDetection && !e.IsActive && e.Number == 1));
        }

        [Theory]
        [InlineData(StreamTypes.Main, 7, VideoEncodeModes.H264, 25)]
        [InlineData(StreamTypes.Extra1, 5, VideoEncodeModes.MJPG, 12)]
        [InlineData(StreamTypes.Extra2, 200, VideoEncodeModes.Unknown, 6)]
        public void StreamInfoComesFromTheStreamsEncodeOption(StreamTypes stream, byte sdkEncodeMode, VideoEncodeModes mode, byte frameRate)
        {
            var option = new DhVideoencOpt { EncodeMode = sdkEncodeMode, FramesPerSec = frameRate };
            var cfg = new DhdevChannelCfg { MainVideoEncOpt = new DhVideoencOpt[3], AssiVideoEncOpt = new DhVideoencOpt[3] };
            if (stream == StreamTypes.Main) cfg.MainVideoEncOpt[0] = option;
            else if (stream == StreamTypes.Extra1) cfg.AssiVideoEncOpt[0] = option;
            else cfg.AssiVideoEncOpt[1] = option;
            var dahuaStream = new DahuaStream();

            Assert.Equal(mode, Invoke(dahuaStream, "GetVideoEncodeMode", stream, cfg));
            Assert.Equal(frameRate, Invoke(dahuaStream, "GetFrameRate", stream, cfg));
        }

        /// <summary>
        /// A box drawn in an 800x600 view becomes a centre offset scaled to +-8192 and a zoom of
        /// view area over box area, whichever corner it is drawn from; a click only re-centres.
        /// </summary>
        [Theory]
        [InlineData(300, 100, 500, 300, 0, -2730, 12)]
        [InlineData(500, 300, 300, 100, 0, -2730, 12)]
        [InlineData(600, 300, 600, 300, 4096, 0, 0)]
        public void ZoomFrameBecomesSdkCoordinates(int x1, int y1, int x2, int y2, int x, int y, int zoom)
        {
            var command = new PtzParams(PtzDirection.ZoomFrame, 0, 800, 0, 600, x1, y1, x2, y2);
            var args = new object[] { command, 0, 0, 0 };

            Invoke(new DahuaDevicePtz(), "GetSdkCoordinates", args);

            Assert.Equal(new[] { x, y, zoom }, new[] { (int)args[1], (int)args[2], (int)args[3] });
        }

        [Theory]
        [InlineData(0, RecordEventType.Frame)]
        [InlineData(1, RecordEventType.Motion)]
        [InlineData(2, RecordEventType.InputSignal)]
        [InlineData(3, RecordEventType.Unknown)]
        public void DeviceRecordTypeByteBecomesRecordEventType(byte sdkType, RecordEventType expected)
        {
            Assert.Equal(expected, Invoke(new DahuaDeviceRecords(), "GetRecordEventType", sdkType));
        }

        /// <summary>
        /// A progress callback that the SDK delivers after the download stopped (watchdog timer
        /// released) is taken quietly on the native thread.
        /// </summary>
        [Fact]
        public void ExportProgressAfterStopDoesNotThrow()
        {
            Invoke(new DahuaDeviceExportRecordStream(), "TimeDownloadPosCallBack", 7, 100u, 10u, -1, new NetRecordFileInfo(), IntPtr.Zero);
        }

        private static void Message(DahuaDeviceAlarm alarm, DahuaAlarmTypes type, int loginId, params byte[] state)
        {
            var buffer = Marshal.AllocHGlobal(state.Length);
            try
            {
                Marshal.Copy(state, 0, buffer, state.Length);
                Invoke(alarm, "MessCallBack", type, loginId, buffer, (uint)state.Length, "camera.test", 37777, 0u);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        private static object Invoke(object target, string name, params object[] args)
        {
            var method = target.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance);
            return method.Invoke(target, args);
        }

        private sealed class Key : IAlarmKey
        {
            public Key(AlarmType type)
            {
                Type = type;
            }

            public DeviceInfo DeviceInfo => Device;
            public AlarmType Type { get; }
            public int InputNumber => 0;
        }
    }
}
