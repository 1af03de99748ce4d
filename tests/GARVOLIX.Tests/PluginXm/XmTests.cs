/*
 * Tests the second vendor plug-in's conversions between SDK codes and plug-in values, its RTSP
 * links, its alarm callback and its container, mostly by calling private methods through the
 * Invoke helper at the bottom. The settings tests read an SDK encode config into settings strings,
 * then write them into a zeroed config and compare the SDK video formats. The alarm tests register
 * keys in a holder, subscribe a list as the listener, then push marshaled SDK alarm structs
 * through the private message callback and inspect the collected events. The helpers fill only the
 * first main and extra format of a channel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using GARVOLIX.Plugin4;
using GARVOLIX.Plugin4.XM.Alarm;
using GARVOLIX.Plugin4.XM.Converters;
using GARVOLIX.Plugin4.XM.DeviceRecords;
using GARVOLIX.Plugin4.XM.SessionAutorization;
using GARVOLIX.Plugin4.XM.Settings;
using GARVOLIX.Plugin4.XM.VendorPartImp;
using GARVOLIX.Plugin4.Xm.Streams;
using GARVOLIX.PluginCore.Base.Alarm;
using GARVOLIX.PluginCore.Base.VendorPartImp;
using GARVOLIX.PluginCore.Enums;
using GARVOLIX.PluginCore.Exceptions;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Info.Settings;
using GARVOLIX.PluginCore.Results.Alarm.Actions;
using GARVOLIX.PluginCore.Results.Alarm.Enum;
using GARVOLIX.PluginCore.Results.Settings;
using GARVOLIX.PluginCore.Results.Streams.Enums;
using GARVOLIX.SdkWrapper.XM;
using Xunit;

namespace GARVOLIX.Tests.PluginXm
{
    public class XmTests
    {
        private static DeviceInfo Device()
        {
            // Builds a device at camera.test:34567 with no serial and a new Guid on each call; the
            // alarm tests compare their events against that Guid.
            return new DeviceInfo(new AutorizationInfo("admin", "12345"), Guid.NewGuid(), "camera.test", 34567, null, null, false);
        }

        /// <summary>
        /// The device type a search reports comes from the SDK's SdkDevType; kinds without a case
        /// are NotDefinite.
        /// </summary>
        [Theory]
        [InlineData(SdkDevType.SDK_DEV_TYPE_IPC, DeviceTypes.IpChannel)]
        [InlineData(SdkDevType.SDK_DEV_TYPE_NVR, DeviceTypes.ChannelBox)]
        [InlineData(SdkDevType.SDK_DEV_TYPE_HVR, DeviceTypes.Vr)]
        [InlineData(SdkDevType.SDK_DEV_TYPE_POEIPC, DeviceTypes.NotDefinite)]
        public void SearchedDeviceTypeComesFromSdkType(SdkDevType sdkType, DeviceTypes expected)
        {
            // Called as an extension on the SDK enum, with no settings object involved.
            Assert.Equal(expected, sdkType.ConvertToDeviceType());
        }

        [Theory]
        [InlineData(StreamTypes.MainStreamJpeg, "rtsp://camera.test:554/user=admin&password=12345&channel=3&stream=0.sdp?")]
        [InlineData(StreamTypes.SubStreamLowQuality, "rtsp://camera.test:554/user=admin&password=12345&channel=3&stream=2.sdp?")]
        public void RtspLinkNamesChannelAndStreamIndex(StreamTypes stream, string expected)
        {
            var settings = new XmDeviceSettings(new XmSettingsHolder());

            // Channel 3 appears unchanged in the link, and the login and password go in the path;
            // MainStreamJpeg gives stream=0 and SubStreamLowQuality gives stream=2.
            var result = settings.GetStreamRtspLinkInternal(null, new RtspInformationInfo(Device(), 3, stream, 554), CancellationToken.None);

            Assert.Equal(expected, result.RtspLink);
            // JpgSnapshot is refused with ArgumentOutOfRangeException, which arrives unwrapped
            // because the public method is called directly.
            Assert.Throws<ArgumentOutOfRangeException>(() =>
                settings.GetStreamRtspLinkInternal(null, new RtspInformationInfo(Device(), 3, StreamTypes.JpgSnapshot, 554), CancellationToken.None));
        }

        /// <summary>
        /// Encoding read from the SDK becomes settings strings (the I-frame interval in frames is
        /// GOP times fps, resolutions follow PAL or NTSC), and those strings written back give the
        /// same SDK codes.
        /// </summary>
        [Theory]
        [InlineData(false, "1280;720", "704;576")]
        [InlineData(true, "1280;720", "704;480")]
        public void EncodingSettingsRoundTripThroughSdkCodes(bool isNtsc, string mainResolution, string extraResolution)
        {
            var settings = new XmDeviceSettings(new XmSettingsHolder());
            // Main: H265, 720P, CBR, 25 fps, bitrate 2048, GOP 2. Extra: H264, D1, VBR, 10 fps,
            // bitrate 512, GOP 3.
            var device = Encoding(Format(SdkCaptureCompT.SDK_CAPTURE_COMP_H265, SdkCaptureSizeT.SDK_CAPTURE_SIZE_720P, SdkCaptureBrcT.SDK_CAPTURE_BRC_CBR, 25, 2048, 2),
                Format(SdkCaptureCompT.SDK_CAPTURE_COMP_H264, SdkCaptureSizeT.SDK_CAPTURE_SIZE_D1, SdkCaptureBrcT.SDK_CAPTURE_BRC_VBR, 10, 512, 3));

            // The arguments are channel 0, the config and the NTSC flag; the int at the start and
            // the bool at the end pick this overload.
            var read = ((SettingsInitializationResult)Invoke(settings, "GetSettingsInitializationResult", 0, device, isNtsc)).SettingsInfo;
            Assert.Equal("H265", read[SettingsKeys.VideoEncodeMain]);
            // 720P reads as 1280;720 under either standard, while D1 reads as 704;576 when the
            // flag is false and 704;480 when it is true.
            Assert.Equal(mainResolution, read[SettingsKeys.ResolutionMain]);
            Assert.Equal("CBR", read[SettingsKeys.BitrateModeMain]);
            // Main: GOP 2 times 25 fps gives 50 frames. Extra, two lines below: GOP 3 times 10 fps
            // gives 30.
            Assert.Equal("50", read[SettingsKeys.IframeMain]);
            Assert.Equal(extraResolution, read[SettingsKeys.ResolutionExtra]);
            Assert.Equal("VBR", read[SettingsKeys.BitrateModeExtra]);
            Assert.Equal("30", read[SettingsKeys.IframeExtra]);

            // Writes into a zeroed channel config; the struct is taken by ref, so the filled copy
            // comes back in args[0].
            var args = new object[] { Encoding(Format(0, 0, 0, 0, 0, 0), Format(0, 0, 0, 0, 0, 0)).vEncodeConfigAll[0], read, isNtsc };
            Invoke(settings, "FillEncodeStruct", args);
            var written = (SdkConfigEncode)args[0];
            // vfFormat is compared as a whole struct, so codec, resolution, rate control, fps,
            // bitrate and GOP must all come back unchanged.
            Assert.Equal(device.vEncodeConfigAll[0].dstMainFmt[0].vfFormat, written.dstMainFmt[0].vfFormat);
            Assert.Equal(device.vEncodeConfigAll[0].dstExtraFmt[0].vfFormat, written.dstExtraFmt[0].vfFormat);
            // The blank extra format starts with bVideoEnable 0, and writing the settings sets it
            // to 1.
            Assert.Equal(1, written.dstExtraFmt[0].bVideoEnable);
        }

        [Theory]
        [InlineData(SdkCaptureSizeT.SDK_CAPTURE_SIZE_QVGA, "320;240")]
        [InlineData(SdkCaptureSizeT.SDK_CAPTURE_SIZE_VGA, "640;480")]
        public void QvgaAndVgaResolutionsRoundTrip(SdkCaptureSizeT size, string resolution)
        {
            var settings = new XmDeviceSettings(new XmSettingsHolder());

            // The size-and-bool overload converts a size to text and the string-and-bool overload
            // converts it back, both with the NTSC flag off.
            Assert.Equal(resolution, Invoke(settings, "ConvertResolution", size, false));
            Assert.Equal(size, Invoke(settings, "ConvertResolution", resolution, false));
        }

        /// <summary>
        /// A progress callback that arrives after the download stopped (watchdog timer released)
        /// is taken quietly on the native thread.
        /// </summary>
        [Fact]
        public void ExportProgressAfterStopDoesNotThrow()
        {
            // A new export object that never started a download receives the callback, and the
            // test passes if no exception escapes.
            Invoke(new XmDeviceExportRecordStream(), "DownloadPosCallBack", 7, 100, 10, 0);
        }

        [Fact]
        public void UnknownResolutionClearsReadSettingsAndIsRefusedOnWrite()
        {
            var settings = new XmDeviceSettings(new XmSettingsHolder());
            // The value 999 cast to the size enum stands in as an unknown main resolution; the
            // extra format is valid.
            var device = Encoding(Format(SdkCaptureCompT.SDK_CAPTURE_COMP_H264, (SdkCaptureSizeT)999, SdkCaptureBrcT.SDK_CAPTURE_BRC_CBR, 25, 2048, 2),
                Format(SdkCaptureCompT.SDK_CAPTURE_COMP_H264, SdkCaptureSizeT.SDK_CAPTURE_SIZE_D1, SdkCaptureBrcT.SDK_CAPTURE_BRC_VBR, 10, 512, 3));
            // The whole read result comes back empty, not only the resolution key, so no partial
            // settings reach the caller.
            Assert.Empty(((SettingsInitializationResult)Invoke(settings, "GetSettingsInitializationResult", 0, device, false)).SettingsInfo);

            // A settings dictionary that holds only ResolutionMain 1921;1080, which is not a known
            // size, makes the write throw; reflection wraps the BusinessLogicException in
            // TargetInvocationException.
            var ex = Assert.Throws<TargetInvocationException>(() => Invoke(settings, "FillEncodeStruct",
                device.vEncodeConfigAll[0], new Dictionary<string, string> { { SettingsKeys.ResolutionMain, "1921;1080" } }, false));
            Assert.IsType<BusinessLogicException>(ex.InnerException);
        }

        /// <summary>
        /// The live stream reports the codec of the SDK's compression code (MJPEG as MJPG, every
        /// MPEG-4 variant as MPEG4); codes without a case report H264.
        /// </summary>
        [Theory]
        [InlineData(SdkCaptureCompT.SDK_CAPTURE_COMP_H265, VideoEncodeModes.H265)]
        [InlineData(SdkCaptureCompT.SDK_CAPTURE_COMP_FCC_MPEG4, VideoEncodeModes.MPEG4)]
        [InlineData(SdkCaptureCompT.SDK_CAPTURE_COMP_MJPG, VideoEncodeModes.MJPG)]
        [InlineData(SdkCaptureCompT.SDK_CAPTURE_COMP_NR, VideoEncodeModes.H264)]
        public void StreamCodecComesFromSdkCompression(SdkCaptureCompT sdk, VideoEncodeModes expected)
        {
            // The converter takes the compression code alone, and NR falls to the H264 default.
            Assert.Equal(expected, Invoke(new XmStream(), "ConvertEncodeMode", sdk));
        }

        /// <summary>
        /// An SDK alarm message of a registered login becomes an alarm-input event (status 0 starts
        /// it, 1 ends it); other logins and unregistered alarm kinds are ignored.
        /// </summary>
        [Fact]
        public void SdkAlarmMessageOfRegisteredLoginBecomesInputEvent()
        {
            var device = Device();
            var holder = new XmDeviceAlarmRegisterHolder();
            // The listen job registers the login under the core's (internal) AlarmKey before it asks the SDK.
            var key = (IAlarmKey)Activator.CreateInstance(typeof(IAlarmKey).Assembly.GetType("GARVOLIX.PluginCore.Base.Alarm.AlarmKey"), device, AlarmType.Input, 0);
            // An input key with number 0 is registered under login 7; the events below still carry
            // channel 2, so the key's number does not filter channels.
            holder.AddOrUpdate(key, 7);
            var alarm = new XmDeviceAlarm(holder);
            var events = new List<EventDeviceAlarm>();
            // Subscribing makes events.Add the target for converted alarms.
            alarm.SubscribeAlarmListen(events.Add, null, CancellationToken.None);

            // Only these first two messages are taken; login 8 has no key, VideoLost finds no
            // registered key, and status 2 neither starts nor ends an input.
            Assert.True(Message(alarm, 7, SdkEventCodeTypes.AlarmLocal, 0, 2));
            Assert.True(Message(alarm, 7, SdkEventCodeTypes.AlarmLocal, 1, 2));
            Assert.False(Message(alarm, 8, SdkEventCodeTypes.AlarmLocal, 0, 2));
            Assert.False(Message(alarm, 7, SdkEventCodeTypes.VideoLost, 0, 2));
            Assert.False(Message(alarm, 7, SdkEventCodeTypes.AlarmLocal, 2, 2));

            // Two events arrive in order: the start is active and the end is inactive.
            Assert.Equal(2, events.Count);
            Assert.All(events, e => Assert.Equal(device.Guid, e.DeviceGuid));
            Assert.All(events, e => Assert.Equal(AlarmType.Input, e.AlarmType));
            Assert.All(events, e => Assert.Equal(2, e.Number));
            Assert.True(events[0].IsActive);
            Assert.False(events[1].IsActive);
        }

        /// <summary>
        /// The SDK's alarm codes reach the server as its two sources: motion detection as a detection
        /// on the channel, local, output and external alarms as inputs; video loss answers no detection
        /// rule.
        /// </summary>
        [Fact]
        public void SdkAlarmCodesMapToDetectionAndInputs()
        {
            var device = Device();
            var holder = new XmDeviceAlarmRegisterHolder();
            var keyType = typeof(IAlarmKey).Assembly.GetType("GARVOLIX.PluginCore.Base.Alarm.AlarmKey");
            holder.AddOrUpdate((IAlarmKey)Activator.CreateInstance(keyType, device, AlarmType.SourceDetection, 0), 7);
            // The detection key and the input-number key share login 7, so one login covers both
            // sources.
            holder.AddOrUpdate((IAlarmKey)Activator.CreateInstance(keyType, device, AlarmType.SourceInputNumber, 0), 7);
            var alarm = new XmDeviceAlarm(holder);
            var events = new List<EventDeviceAlarm>();
            alarm.SubscribeAlarmListen(events.Add, null, CancellationToken.None);

            // Video loss returns false even with both keys registered, while each of the other
            // codes adds one event numbered by its channel.
            Assert.False(Message(alarm, 7, SdkEventCodeTypes.SDK_EVENT_CODE_VIDEO_LOSS, 0, 1));
            Assert.True(Message(alarm, 7, SdkEventCodeTypes.SDK_EVENT_CODE_VIDEO_MOTION, 0, 1));
            Assert.True(Message(alarm, 7, SdkEventCodeTypes.SDK_EVENT_CODE_LOCAL_ALARM, 0, 2));
            Assert.True(Message(alarm, 7, SdkEventCodeTypes.SDK_EVENT_CODE_MANUAL_ALARM, 0, 3));
            Assert.True(Message(alarm, 7, SdkEventCodeTypes.SDK_EVENT_CODE_NET_ALARM, 0, 4));

            // The label counts every non-detection type as Input, so this checks the order, the
            // source kind and the channel numbers 1 to 4.
            Assert.Equal(new[] { "SourceDetection 1", "Input 2", "Input 3", "Input 4" },
                events.Select(e => (e.AlarmType == AlarmType.SourceDetection ? "SourceDetection " : "Input ") + e.Number));
        }

        /// <summary>
        /// The plug-in's container builds every vendor part; holders are shared, while each stream
        /// gets its own play handle.
        /// </summary>
        [Fact]
        public void ContainerResolvesVendorPartsWithSharedHoldersAndOwnStreams()
        {
            var ioc = new IoCPlugin();
            ioc.Register();

            Assert.NotNull(ioc.Get<IXmVendorAlarmImp>());
            Assert.NotNull(ioc.Get<IXmVendorSearchDeviceImp>());
            Assert.NotNull(ioc.Get<IXmVendorConnectionImp>());
            Assert.NotNull(ioc.Get<IXmVendorSettingsImp>());
            Assert.NotNull(ioc.Get<IXmVendorStreamImp>());
            Assert.NotNull(ioc.Get<IXmVendorPtzImp>());
            Assert.NotNull(ioc.Get<IXmVendorDeviceRecordImp>());
            // The settings and session holders resolve to one shared instance each, while each
            // request for a stream builds a new object.
            Assert.Same(ioc.Get<IXmSettingsHolder>(), ioc.Get<IXmSettingsHolder>());
            Assert.Same(ioc.Get<IXmSessionHolder>(), ioc.Get<IXmSessionHolder>());
            Assert.NotSame(ioc.Get<IXmStream>(), ioc.Get<IXmStream>());
        }

        private static bool Message(XmDeviceAlarm alarm, int loginId, SdkEventCodeTypes code, int status, int channel)
        {
            // pExtInfo gets a byte array so that marshaling has an array to copy for that field.
            var info = new SdkAlarmInfo { nChannel = channel, iEvent = code, iStatus = status, pExtInfo = new byte[128] };
            var size = Marshal.SizeOf(typeof(SdkAlarmInfo));
            // Allocates unmanaged memory of the struct's marshaled size to hold the struct, so the
            // callback receives a pointer and a length.
            var buffer = Marshal.AllocHGlobal(size);
            try
            {
                // The fDeleteOld flag is false because the new memory holds no earlier structure
                // to release.
                Marshal.StructureToPtr(info, buffer, false);
                // Passes the login id, the buffer, its size and a zero user value; the bool result
                // reports whether the message was taken.
                return (bool)Invoke(alarm, "MessCallBack", loginId, buffer, (uint)size, 0);
            }
            finally
            {
                // The buffer is freed whatever the callback returns or throws.
                Marshal.FreeHGlobal(buffer);
            }
        }

        private static SdkMediaFormat Format(SdkCaptureCompT codec, SdkCaptureSizeT size, SdkCaptureBrcT mode, int fps, int bitrate, int gop)
        {
            // Fills the video format and turns audio on; only vfFormat is compared after the round
            // trip.
            return new SdkMediaFormat
            {
                vfFormat = new SdkVideoFormat { iCompression = codec, iResolution = size, iBitRateControl = mode, nFPS = fps, nBitRate = bitrate, iGOP = gop },
                bAudioEnable = 1
            };
        }

        private static SdkEncodeConfigAll Encoding(SdkMediaFormat main, SdkMediaFormat extra)
        {
            // Each list holds three formats with only index 0 set; the tests read and write the
            // first main and extra entry of channel 0.
            var channel = new SdkConfigEncode
            {
                dstMainFmt = new[] { main, new SdkMediaFormat(), new SdkMediaFormat() },
                dstExtraFmt = new[] { extra, new SdkMediaFormat(), new SdkMediaFormat() }
            };
            return new SdkEncodeConfigAll { vEncodeConfigAll = new[] { channel } };
        }

        private static object Invoke(object target, string name, params object[] args)
        {
            // Private members are picked by name and the type of their last argument (a ref struct
            // counts as the struct); ref arguments come back in args.
            var method = Array.Find(target.GetType().GetMethods(BindingFlags.NonPublic | BindingFlags.Instance),
                m => m.Name == name && m.GetParameters().Length == args.Length &&
                     (m.GetParameters()[args.Length - 1].ParameterType.GetElementType() ?? m.GetParameters()[args.Length - 1].ParameterType) == args[args.Length - 1].GetType() &&
                     (m.GetParameters()[0].ParameterType.GetElementType() ?? m.GetParameters()[0].ParameterType) == args[0].GetType());
            // Overloads that share a first argument type are told apart by the last argument.
            // Arrays are compared by their element type here, since GetElementType returns
            // non-null for them. If nothing matches, method is null and this line throws;
            // exceptions from the target arrive wrapped in TargetInvocationException.
            return method.Invoke(target, args);
        }
    }
}
