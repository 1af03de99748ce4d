using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using GARVOLIX.Plugin2;
using GARVOLIX.Plugin2.HikVision.Helpers;
using GARVOLIX.Plugin2.HikVision.Streams;
using GARVOLIX.Plugin2.HikVision.VendorPartImp;
using GARVOLIX.Plugin2.HikVision.Search;
using GARVOLIX.Plugin2.HikVision.SessionAutorization;
using GARVOLIX.Plugin2.HikVision.Settings;
using GARVOLIX.PluginCore.Base.DeviceSearch;
using GARVOLIX.PluginCore.Base.Settings.Holders;
using GARVOLIX.PluginCore.Base.VendorPartImp;
using GARVOLIX.PluginCore.Enums;
using GARVOLIX.PluginCore.Exceptions;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Info.Settings;
using GARVOLIX.PluginCore.Results.DeviceSearch;
using GARVOLIX.PluginCore.Results.Settings;
using GARVOLIX.SdkWrapper.Hik;
using GARVOLIX.SdkWrapper.Hik.Sadp;
using Xunit;

namespace GARVOLIX.Tests.PluginHikVision
{
    public class HikVisionTests
    {
        private static readonly Guid DeviceGuid = Guid.NewGuid();

        private static DeviceInfo Device()
        {
            return new DeviceInfo(new AutorizationInfo("admin", "12345"), DeviceGuid, "camera.test", 8000, null, null, false);
        }

        /// <summary>
        /// An NVR with 4 analog channels from SDK number 1 and 2 IP channels from SDK number 33:
        /// platform channels 0..3 are SDK 1..4, platform 4..5 are SDK 33..34, and the alarm's SDK
        /// numbers map back to the same platform channels.
        /// </summary>
        [Theory]
        [InlineData(0, 1)]
        [InlineData(3, 4)]
        [InlineData(4, 33)]
        [InlineData(5, 34)]
        public void ChannelNumbersMapBothWays(int platformChannel, int sdkChannel)
        {
            var holder = new HikVisionSettingsHolder();
            holder.AddOrUpdate(new KeySettings(typeof(DeviceInfoV30), DeviceGuid),
                new DeviceInfoV30 { ChanNum = 4, StartChan = 1, IPChanNum = 2, StartDChan = 33 });
            var converter = new ChannelNumberConverter(holder);

            Assert.Equal(sdkChannel, converter.ToSdkDeviceChannelNumber(DeviceGuid, platformChannel));
            Assert.Equal(platformChannel, converter.ToDeviceChannelNumber(DeviceGuid, sdkChannel));
        }

        [Fact]
        public void ChannelOutsideTheDeviceOrUnknownDeviceIsInvalid()
        {
            var holder = new HikVisionSettingsHolder();
            holder.AddOrUpdate(new KeySettings(typeof(DeviceInfoV30), DeviceGuid),
                new DeviceInfoV30 { ChanNum = 4, StartChan = 1, IPChanNum = 2, StartDChan = 33 });
            var converter = new ChannelNumberConverter(holder);

            Assert.Equal(-1, converter.ToSdkDeviceChannelNumber(DeviceGuid, 6));
            Assert.Equal(-1, converter.ToDeviceChannelNumber(DeviceGuid, 10));
            Assert.Equal(-1, converter.ToSdkDeviceChannelNumber(Guid.NewGuid(), 0));
        }

        [Theory]
        [InlineData(0, StreamTypes.Main, "rtsp://admin:12345@camera.test:554/h264/ch1/main/av_stream")]
        [InlineData(2, StreamTypes.Extra1, "rtsp://admin:12345@camera.test:554/h264/ch3/sub/av_stream")]
        public void RtspLinkNamesOneBasedChannelAndStream(int channel, StreamTypes stream, string expected)
        {
            var settings = new HikVisionDeviceSettings(new HikVisionSettingsHolder());

            var result = settings.GetStreamRtspLinkInternal(null, new RtspInformationInfo(Device(), channel, stream, 554), CancellationToken.None);

            Assert.Equal(expected, result.RtspLink);
        }

        /// <summary>
        /// Encoding read from the SDK becomes settings strings, and those strings written back give
        /// the same SDK codes (video codec aside).
        /// </summary>
        [Fact]
        public void EncodingSettingsRoundTripThroughSdkCodes()
        {
            var settings = new HikVisionDeviceSettings(new HikVisionSettingsHolder());
            var device = new NetDvrCompressionCfgV30
            {
                struNormHighRecordPara = Stream(19, 0x11, 0x01, 0x17, 0x02),
                struNetPara = Stream(16, 0x0e, 0x00, 0x0f, 0x06)
            };

            var read = Read(settings, device);
            Assert.Equal("1280;720", read[SettingsKeys.ResolutionMain]);
            Assert.Equal("25", read[SettingsKeys.FramerateMain]);
            Assert.Equal("CBR", read[SettingsKeys.BitrateModeMain]);
            Assert.Equal("2048", read[SettingsKeys.BitrateMain]);
            Assert.Equal("15", read[SettingsKeys.FramerateExtra]);
            Assert.Equal("512", read[SettingsKeys.BitrateExtra]);

            var args = new object[] { new NetDvrCompressionCfgV30(), read };
            Invoke(settings, "FillEncodeStruct", args);
            var written = (NetDvrCompressionCfgV30)args[0];
            foreach (var pair in new[] { (device.struNormHighRecordPara, written.struNormHighRecordPara), (device.struNetPara, written.struNetPara) })
            {
                Assert.Equal(pair.Item1.byResolution, pair.Item2.byResolution);
                Assert.Equal(pair.Item1.dwVideoFrameRate, pair.Item2.dwVideoFrameRate);
                Assert.Equal(pair.Item1.byBitrateType, pair.Item2.byBitrateType);
                Assert.Equal(pair.Item1.dwVideoBitrate, pair.Item2.dwVideoBitrate);
                Assert.Equal(pair.Item1.byAudioEncType, pair.Item2.byAudioEncType);
                Assert.Equal(pair.Item1.wIntervalFrameI, pair.Item2.wIntervalFrameI);
            }
        }

        /// <summary>A bitrate outside the table, sent with the high bit set, reads as its value.</summary>
        [Fact]
        public void RawBitrateReadsAsItsValueAndWritesBack()
        {
            var settings = new HikVisionDeviceSettings(new HikVisionSettingsHolder());
            var device = new NetDvrCompressionCfgV30 { struNormHighRecordPara = Stream(19, 0x11, 0x01, 0x80001800, 0x02), struNetPara = Stream(16, 0x0e, 0x00, 0x0f, 0x06) };

            var read = Read(settings, device);
            Assert.Equal("6144", read[SettingsKeys.BitrateMain]);

            var args = new object[] { new NetDvrCompressionCfgV30(), read };
            Invoke(settings, "FillEncodeStruct", args);
            Assert.Equal(0x80001800u, ((NetDvrCompressionCfgV30)args[0]).struNormHighRecordPara.dwVideoBitrate);
        }

        /// <summary>A codec read from the SDK is written back as the same SDK code and profile.</summary>
        [Fact]
        public void VideoCodecWritesBackAsReadCode()
        {
            var settings = new HikVisionDeviceSettings(new HikVisionSettingsHolder());
            var device = new NetDvrCompressionCfgV30 { struNormHighRecordPara = Stream(19, 0x11, 0x01, 0x17, 0x02), struNetPara = Stream(16, 0x0e, 0x00, 0x0f, 0x06) };
            device.struNormHighRecordPara.byVideoEncType = 2;
            device.struNormHighRecordPara.byVideoEncComplexity = 1;
            device.struNetPara.byVideoEncType = 1;
            device.struNetPara.byVideoEncComplexity = 2;

            var args = new object[] { new NetDvrCompressionCfgV30(), Read(settings, device) };
            Invoke(settings, "FillEncodeStruct", args);
            var written = (NetDvrCompressionCfgV30)args[0];
            Assert.Equal((2, 1), (written.struNormHighRecordPara.byVideoEncType, written.struNormHighRecordPara.byVideoEncComplexity));
            Assert.Equal((1, 2), (written.struNetPara.byVideoEncType, written.struNetPara.byVideoEncComplexity));
        }

        /// <summary>The I-frame interval is a 16-bit field, so 300 is written as is.</summary>
        [Fact]
        public void IframeIntervalAbove255IsWritten()
        {
            var settings = new HikVisionDeviceSettings(new HikVisionSettingsHolder());
            var args = new object[] { new NetDvrCompressionCfgV30(), new Dictionary<string, string> { { SettingsKeys.IframeMain, "300" }, { SettingsKeys.IframeExtra, "300" } } };
            Invoke(settings, "FillEncodeStruct", args);
            var written = (NetDvrCompressionCfgV30)args[0];
            Assert.Equal(300, written.struNormHighRecordPara.wIntervalFrameI);
            Assert.Equal(300, written.struNetPara.wIntervalFrameI);
        }

        [Fact]
        public void UnknownResolutionClearsReadSettingsAndIsRefusedOnWrite()
        {
            var settings = new HikVisionDeviceSettings(new HikVisionSettingsHolder());
            var device = new NetDvrCompressionCfgV30 { struNormHighRecordPara = Stream(5, 0x11, 0x01, 0x17, 0x02), struNetPara = Stream(16, 0x0e, 0x00, 0x0f, 0x06) };
            Assert.Empty(Read(settings, device));

            var ex = Assert.Throws<TargetInvocationException>(() => Invoke(settings, "FillEncodeStruct",
                new NetDvrCompressionCfgV30(), new Dictionary<string, string> { { SettingsKeys.ResolutionMain, "1921;1080" } }));
            Assert.IsType<BusinessLogicException>(ex.InnerException);
        }

        [Fact]
        public void SadpFindingBecomesHikVisionSearchResult()
        {
            var search = new HikVisionSearch();
            var found = new List<IDeviceSearchResult>();
            typeof(BaseDeviceSearch).GetField("_findDeviceAction", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(search, new Action<IDeviceSearchResult>(found.Add));

            var sadp = new SadpDeviceInfo { Ipv4Address = "camera.test", Port = 8000, DevDesc = "DS-2CD2042WD", SerialNo = "SN42", Mac = "44-19-b6-00-00-01" };
            Invoke(search, "SearchDevicesCb", sadp, IntPtr.Zero);

            var result = Assert.Single(found);
            Assert.Equal((int)Vendor.HikVision, result.VendorId);
            Assert.Equal("camera.test", result.IpAddress);
            Assert.Equal(8000, result.Port);
            Assert.Equal("DS-2CD2042WD", result.DeviceType);
            Assert.Equal("SN42", result.SerialNo);
            Assert.Equal("44-19-b6-00-00-01", result.MacAddress);
            Assert.Null(result.OnvifInfo);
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

            Assert.NotNull(ioc.Get<IHikVisionVendorAlarmImp>());
            Assert.NotNull(ioc.Get<IHikVisionVendorSearchDeviceImp>());
            Assert.NotNull(ioc.Get<IHikVisionVendorConnectionImp>());
            Assert.NotNull(ioc.Get<IHikVisionVendorSettingsImp>());
            Assert.NotNull(ioc.Get<IHikVisionVendorStreamImp>());
            Assert.NotNull(ioc.Get<IHikVisionVendorPtzImp>());
            Assert.NotNull(ioc.Get<IHikVisionVendorDeviceRecordImp>());
            Assert.Same(ioc.Get<IHikVisionSettingsHolder>(), ioc.Get<IHikVisionSettingsHolder>());
            Assert.Same(ioc.Get<IHikVisionSessionHolder>(), ioc.Get<IHikVisionSessionHolder>());
            Assert.NotSame(ioc.Get<IHikVisionStream>(), ioc.Get<IHikVisionStream>());
        }

        [Fact]
        public void InvalidSessionIdsNeverMatch()
        {
            Assert.Equal(new HikSessionId(3), new HikSessionId(3));
            Assert.NotEqual(new HikSessionId(3), new HikSessionId(4));
            var invalid = new HikSessionId();
            Assert.False(invalid.Equals(invalid));
        }

        private static NetDvrCompressionInfoV30 Stream(byte resolution, uint frameRate, byte bitrateType, uint bitrate, byte audio)
        {
            return new NetDvrCompressionInfoV30
            {
                byResolution = resolution, dwVideoFrameRate = frameRate, byBitrateType = bitrateType,
                dwVideoBitrate = bitrate, byAudioEncType = audio, wIntervalFrameI = 50, byStreamType = 1
            };
        }

        private static Dictionary<string, string> Read(HikVisionDeviceSettings settings, NetDvrCompressionCfgV30 device)
        {
            return ((SettingsInitializationResult)Invoke(settings, "GetSettingsInitializationResult", device)).SettingsInfo;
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
