using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using GARVOLIX.Plugin1;
using GARVOLIX.Plugin1.Dahua.Settings;
using GARVOLIX.Plugin1.Dahua.SessionAutorization;
using GARVOLIX.Plugin1.Dahua.Streams;
using GARVOLIX.Plugin1.Dahua.VendorPartImp;
using GARVOLIX.PluginCore.Enums;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Info.Settings;
using GARVOLIX.PluginCore.Base.VendorPartImp;
using GARVOLIX.PluginCore.Results.Settings;
using GARVOLIX.SdkWrapper.Dahua;
using Xunit;

namespace GARVOLIX.Tests.PluginDahua
{
    public class DahuaSettingsTests
    {
        [Theory]
        [InlineData(0, StreamTypes.Main, "rtsp://admin:admin@camera.test:554/cam/realmonitor?channel=1&subtype=0")]
        [InlineData(2, StreamTypes.Extra1, "rtsp://admin:admin@camera.test:554/cam/realmonitor?channel=3&subtype=1")]
        public void RtspLinkNamesOneBasedChannelAndZeroBasedSubtype(int channel, StreamTypes stream, string expected)
        {
            var device = new DeviceInfo(new AutorizationInfo("admin", "admin"), Guid.NewGuid(), "camera.test", 37777, null, null, false);
            var settings = new DahuaDeviceSettings(new DahuaSettingsHolder());

            var result = settings.GetStreamRtspLinkInternal(null, new RtspInformationInfo(device, channel, stream, 554), CancellationToken.None);

            Assert.Equal(expected, result.RtspLink);
        }

        [Theory]
        [InlineData(NetDeviceType.NetIpcSerial, DeviceTypes.Camera)]
        [InlineData(NetDeviceType.NetNvrSerial, DeviceTypes.NVR)]
        [InlineData(NetDeviceType.NetNvsB, DeviceTypes.NVS)]
        [InlineData(NetDeviceType.NetDvrN5, DeviceTypes.DVR)]
        [InlineData(NetDeviceType.NetPcNvr, DeviceTypes.Unknown)]
        public void SdkDeviceKindsFoldIntoPlatformTypes(NetDeviceType sdkType, DeviceTypes expected)
        {
            Assert.Equal(expected, Invoke(new DahuaDeviceSettings(new DahuaSettingsHolder()), "ConvertDeviceType", sdkType));
        }

        /// <summary>
        /// Encoding read from the device becomes settings strings (H264 split by profile rank, the
        /// bitrate control and audio codec bytes by name), and the strings written back give the
        /// same SDK bytes.
        /// </summary>
        [Fact]
        public void EncodingSettingsRoundTripThroughSdkCodes()
        {
            var settings = new DahuaDeviceSettings(new DahuaSettingsHolder());
            var device = Channel(
                new DhVideoencOpt { EncodeMode = 7, H264ProfileRank = 1, ImageSize = 17, FramesPerSec = 25, BitRateControl = (byte)DhBitRateControl.CVBR, LimitStream = 2048, IframeInterval = 50, FormatTag = (byte)DhAudioTypes.G711A, AudioEnable = 1 },
                new DhVideoencOpt { EncodeMode = 7, H264ProfileRank = 4, ImageSize = 3, FramesPerSec = 12, BitRateControl = (byte)DhBitRateControl.CBR, LimitStream = 512, IframeInterval = 25, FormatTag = (byte)DhAudioTypes.AAC });

            var read = ((SettingsInitializationResult)Invoke(settings, "GetSettingsInitializationResult", device, false)).SettingsInfo;
            Assert.Equal("H264BASE", read[SettingsKeys.VideoEncodeMain]);
            Assert.Equal("1280;720", read[SettingsKeys.ResolutionMain]);
            Assert.Equal("VBR", read[SettingsKeys.BitrateModeMain]);
            Assert.Equal("H264HIGH", read[SettingsKeys.VideoEncodeExtra]);
            Assert.Equal("352;288", read[SettingsKeys.ResolutionExtra]);
            Assert.Equal("CBR", read[SettingsKeys.BitrateModeExtra]);

            var args = new object[] { Channel(new DhVideoencOpt(), new DhVideoencOpt()), read, false };
            Invoke(settings, "FillEncodeStruct", args);
            var written = (DhdevChannelCfg)args[0];
            foreach (var pair in new[] { (device.MainVideoEncOpt[0], written.MainVideoEncOpt[0]), (device.AssiVideoEncOpt[0], written.AssiVideoEncOpt[0]) })
            {
                Assert.Equal(pair.Item1.EncodeMode, pair.Item2.EncodeMode);
                Assert.Equal(pair.Item1.H264ProfileRank, pair.Item2.H264ProfileRank);
                Assert.Equal(pair.Item1.ImageSize, pair.Item2.ImageSize);
                Assert.Equal(pair.Item1.FramesPerSec, pair.Item2.FramesPerSec);
                Assert.Equal(pair.Item1.BitRateControl, pair.Item2.BitRateControl);
                Assert.Equal(pair.Item1.LimitStream, pair.Item2.LimitStream);
                Assert.Equal(pair.Item1.IframeInterval, pair.Item2.IframeInterval);
                Assert.Equal(pair.Item1.FormatTag, pair.Item2.FormatTag);
            }
        }

        [Fact]
        public void UnknownSizeCodeClearsReadSettings()
        {
            var settings = new DahuaDeviceSettings(new DahuaSettingsHolder());
            var device = Channel(new DhVideoencOpt { EncodeMode = 7, H264ProfileRank = 2, ImageSize = 200, FramesPerSec = 25, LimitStream = 2048 },
                new DhVideoencOpt { EncodeMode = 7, H264ProfileRank = 2, ImageSize = 3, FramesPerSec = 12, LimitStream = 512 });

            Assert.Empty(((SettingsInitializationResult)Invoke(settings, "GetSettingsInitializationResult", device, false)).SettingsInfo);
        }

        /// <summary>
        /// The plug-in's container builds every vendor part; holders are shared, while each stream
        /// gets its own play id.
        /// </summary>
        [Fact]
        public void ContainerResolvesVendorPartsWithSharedHoldersAndOwnStreams()
        {
            var ioc = new IoCPlugin();
            ioc.Register();

            Assert.NotNull(ioc.Get<IDahuaVendorAlarmImp>());
            Assert.NotNull(ioc.Get<IDahuaVendorSearchDeviceImp>());
            Assert.NotNull(ioc.Get<IDahuaVendorConnectionImp>());
            Assert.NotNull(ioc.Get<IDahuaVendorSettingsImp>());
            Assert.NotNull(ioc.Get<IDahuaVendorStreamImp>());
            Assert.NotNull(ioc.Get<IDahuaVendorPtzImp>());
            Assert.NotNull(ioc.Get<IDahuaVendorDeviceRecordImp>());
            Assert.Same(ioc.Get<IDahuaSettingsHolder>(), ioc.Get<IDahuaSettingsHolder>());
            Assert.Same(ioc.Get<IDahuaSessionHolder>(), ioc.Get<IDahuaSessionHolder>());
            Assert.NotSame(ioc.Get<IDahuaStream>(), ioc.Get<IDahuaStream>());
        }

        /// <summary>
        /// The date read as "dd.MM.yyyy" and sent back keeps its day and month when the process
        /// runs under a month-first culture.
        /// </summary>
        [Fact]
        public void TimeSetKeepsDayMonthDateUnderMonthFirstCulture()
        {
            var device = new DeviceInfo(new AutorizationInfo("admin", "admin"), Guid.NewGuid(), "camera.test", 37777, null, null, false);
            var values = new Dictionary<string, string> { { SettingsKeys.Date, "25.03.2024" }, { SettingsKeys.Time, "10:00:00" } };
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
            try
            {
                Invoke(new DahuaDeviceSettings(new DahuaSettingsHolder()), "UpdateTime", new SetSettingsInformationInfo(device, Guid.Empty, values, new[] { 0 }));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }

            Assert.Equal("25.03.2024", values[SettingsKeys.Date]);
        }

        private static DhdevChannelCfg Channel(DhVideoencOpt main, DhVideoencOpt extra)
        {
            var cfg = new DhdevChannelCfg { MainVideoEncOpt = new DhVideoencOpt[3], AssiVideoEncOpt = new DhVideoencOpt[3] };
            cfg.MainVideoEncOpt[0] = main;
            cfg.AssiVideoEncOpt[0] = extra;
            return cfg;
        }

        private static object Invoke(object target, string name, params object[] args)
        {
            // Private converters are picked by name and the type of their first argument (a ref
            // struct counts as the struct); ref arguments come back in args.
            var method = Array.Find(target.GetType().GetMethods(BindingFlags.NonPublic | BindingFlags.Instance),
                m => m.Name == name && m.GetParameters().Length == args.Length &&
                     (m.GetParameters()[0].ParameterType.GetElementType() ?? m.GetParameters()[0].ParameterType) == args[0].GetType());
            return method.Invoke(target, args);
        }
    }
}
