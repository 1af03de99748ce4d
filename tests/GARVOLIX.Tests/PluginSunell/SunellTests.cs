/*
 * Tests the vendor plug-in's settings, search, alarm, container and session code by calling it
 * directly, often reaching private converters through the Invoke helper at the bottom. The
 * settings tests pass SDK structs to private read converters and check the settings strings they
 * produce, then write those strings back and compare the SDK fields. The RTSP test starts a
 * loopback HTTP listener that answers one request and records its query. The offline test runs in
 * an application domain of its own, because it sets the process-wide core container, and returns
 * its result through domain data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using GARVOLIX.Plugin3;
using GARVOLIX.Plugin3.Sunell.Alarm;
using GARVOLIX.Plugin3.Sunell.Search;
using GARVOLIX.Plugin3.Sunell.SessionAutorization;
using GARVOLIX.Plugin3.Sunell.Settings;
using GARVOLIX.Plugin3.Sunell.Streams;
using GARVOLIX.Plugin3.Sunell.VendorPartImp;
using GARVOLIX.PluginCore.Base.Alarm;
using GARVOLIX.PluginCore.Base.DeviceSearch;
using GARVOLIX.PluginCore.Base.VendorPartImp;
using GARVOLIX.PluginCore.Info.Settings;
using GARVOLIX.PluginCore.Results.Alarm.Enum;
using GARVOLIX.PluginCore.Results.DeviceSearch;
using GARVOLIX.PluginCore.Results.Settings;
using GARVOLIX.SdkWrapper.Sunell;
using Xunit;
using CoreDeviceTypes = GARVOLIX.PluginCore.Enums.DeviceTypes;
using DeviceInfo = GARVOLIX.PluginCore.Info.DeviceInfo;
using AutorizationInfo = GARVOLIX.PluginCore.Info.AutorizationInfo;
using StreamTypes = GARVOLIX.PluginCore.Enums.StreamTypes;

namespace GARVOLIX.Tests.PluginSunell
{
    public class SunellTests
    {
        /// <summary>
        /// Builds a device with the test login and a new Guid on each call, so the tests identify
        /// the device by that Guid; the default port 30001 and serial SN42 appear again in the
        /// search and alarm tests' expected values.
        /// </summary>
        private static DeviceInfo Device(string ip, int port = 30001, string serial = "SN42")
        {
            return new DeviceInfo(new AutorizationInfo("admin", "12345"), Guid.NewGuid(), ip, port, null, serial, false);
        }

        /// <summary>
        /// Encoding read from the SDK becomes settings strings, and those strings written back give
        /// the same SDK values (the H264 profiles and the audio codec included).
        /// </summary>
        [Fact]
        public void EncodingSettingsRoundTripThroughSdkValues()
        {
            var settings = new SunellDeviceSettings(new SunellSettingsHolder());
            // Two streams: the main one uses the H264High profile and bitrate type 1, and the
            // extra one uses plain H264 and bitrate type 2. The asserts below show that type 1
            // reads as CBR and type 2 as VBR.
            var device = new AllAvStreamParam
            {
                StreamNum = 2,
                AvStreamParams = new[]
                {
                    Stream(1920, 1080, 25, 1, 4096, SunellEncoderType.H264High, SunellEncoderType.G711Alaw),
                    Stream(704, 576, 15, 2, 512, SunellEncoderType.H264, SunellEncoderType.G726)
                }
            };

            // The first argument's type, AllAvStreamParam, picks this overload, and the result's
            // SettingsInfo is indexed by SettingsKeys.
            var read = ((SettingsInitializationResult)Invoke(settings, "GetSettingsInitializationResult", device)).SettingsInfo;
            Assert.Equal("H264HIGH", read[SettingsKeys.VideoEncodeMain]);
            // Resolution is written as width;height, here 1920 and 1080 from the main stream.
            Assert.Equal("1920;1080", read[SettingsKeys.ResolutionMain]);
            Assert.Equal("CBR", read[SettingsKeys.BitrateModeMain]);
            // Plain H264 reads back as H264BASE, which keeps the profile distinct from H264HIGH so
            // both survive the trip back.
            Assert.Equal("H264BASE", read[SettingsKeys.VideoEncodeExtra]);
            Assert.Equal("VBR", read[SettingsKeys.BitrateModeExtra]);

            // Two blank structs receive the written values; reading args[0] afterwards also picks
            // up an array that the method replaces through a ref parameter.
            var args = new object[] { new[] { new AvStreamParam(), new AvStreamParam() }, read };
            Invoke(settings, "FillEncodeStruct", args);
            var written = (AvStreamParam[])args[0];
            // Each of these fields must come back equal to what was read; the I-frame interval,
            // which Stream fixes at 50, is not compared.
            for (var i = 0; i < 2; i++)
            {
                var expected = device.AvStreamParams[i];
                Assert.Equal(expected.nVideoEncoderType, written[i].nVideoEncoderType);
                Assert.Equal(expected.nAudioEncoderType, written[i].nAudioEncoderType);
                Assert.Equal(expected.nVideoWidth, written[i].nVideoWidth);
                Assert.Equal(expected.nVideoHeight, written[i].nVideoHeight);
                Assert.Equal(expected.nFrameRate, written[i].nFrameRate);
                Assert.Equal(expected.nBitRateType, written[i].nBitRateType);
                Assert.Equal(expected.nBitRate, written[i].nBitRate);
            }
        }

        /// <summary>
        /// Each row pairs an SDK device type with the plug-in device type that the summary must
        /// convert to.
        /// </summary>
        [Theory]
        [InlineData(DeviceTypes.IPC, CoreDeviceTypes.Camera)]
        [InlineData(DeviceTypes.IpDome, CoreDeviceTypes.PTZCamera)]
        [InlineData(DeviceTypes.DVS, CoreDeviceTypes.TransmissionEquipment)]
        [InlineData(DeviceTypes.NVR, CoreDeviceTypes.Dvr)]
        public void SdkDeviceTypeBecomesPluginDeviceType(DeviceTypes sdkType, CoreDeviceTypes expected)
        {
            var settings = new SunellDeviceSettings(new SunellSettingsHolder());

            // Only nDeviceType is set on the summary, and its other fields keep their defaults.
            Assert.Equal(expected, Invoke(settings, "ConvertToDeviceType", new DeviceSummaryParam { nDeviceType = sdkType }));
        }

        /// <summary>
        /// The RTSP link is asked of the device's HTTP API with a one-based camera and the stream's
        /// number; an answer without an rtsp:// link is reported as an error text.
        /// </summary>
        [Theory]
        [InlineData(0, StreamTypes.Main, "cameraID=1&streamID=1", "rtsp://cam/1")]
        [InlineData(2, StreamTypes.Extra2, "cameraID=3&streamID=3", "rtsp://cam/3")]
        [InlineData(0, StreamTypes.Extra, "cameraID=1&streamID=2", "ERROR")]
        public void RtspLinkIsAskedOfTheDeviceHttpApi(int channel, StreamTypes stream, string expectedQuery, string answer)
        {
            // The OS supplies a free port for the listener; the device address carries it as
            // ip:port, and the settings code must send its request there for the query to be
            // recorded.
            var port = FreePort();
            string query = null;
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add($"http://127.0.0.1:{port}/");
                listener.Start();
                // Answers one request on a worker task and keeps its path and query for the
                // assert; GetContext blocks until that request arrives.
                var serve = System.Threading.Tasks.Task.Run(() =>
                {
                    var context = listener.GetContext();
                    query = context.Request.Url.PathAndQuery;
                    var body = Encoding.ASCII.GetBytes(answer);
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                });

                var settings = new SunellDeviceSettings(new SunellSettingsHolder());
                // Channel 0 with stream Main is sent as cameraID=1&streamID=1, and channel 2 with
                // Extra2 is sent as cameraID=3&streamID=3; the 554 passed here does not appear in
                // the asserted query.
                var result = settings.GetStreamRtspLinkInternal(null,
                    new RtspInformationInfo(Device($"127.0.0.1:{port}"), channel, stream, 554), CancellationToken.None);
                // Waits up to five seconds so query is set before the asserts run; if no request
                // arrived, query stays null and the first assert fails.
                serve.Wait(5000);

                Assert.Equal($"/cgi-bin/video.cgi?userName=admin&password=12345&type=RTSP&{expectedQuery}", query);
                Assert.Equal(answer.StartsWith("rtsp://") ? answer : PluginResource.SunellDeviceSettings_GetStreamRtspLinkInternal_GetRtspLinkError, result.RtspLink);
            }
        }

        /// <summary>
        /// The device's time-zone code reads as the zone it stands for, the name the operator picks and
        /// the write looks up: the codes rise eastward, 245 is GMT+00:00 and 0 is GMT+04:00.
        /// </summary>
        [Theory]
        [InlineData(TimeZoneType.TimeZone15, "UTC +00:00")]
        [InlineData(TimeZoneType.TimeZone18, "UTC +03:00")]
        [InlineData(TimeZoneType.TimeZone32, "UTC +04:00")]
        public void DeviceTimeZoneReadsAsItsZone(TimeZoneType code, string zone)
        {
            var settings = new SunellDeviceSettings(new SunellSettingsHolder());

            // The first argument's type, TimeStruct, picks this three-argument read overload, and
            // it is converted explicitly from a DateTime; the NTP struct gets a char array so its
            // ntpIp field is not null.
            var read = (SettingsInitializationResult)Invoke(settings, "GetSettingsInitializationResult",
                (TimeStruct)new DateTime(2024, 5, 1, 12, 0, 0), new NtpParam { ntpIp = new char[49] }, new TimeZoneParam { TimeZone = code });

            // Only the zone text is checked, in the form UTC +hh:mm.
            Assert.Equal(zone, read.SettingsInfo[SettingsKeys.TimeZone]);
        }

        [Fact]
        public void FoundDeviceBecomesSunellSearchResult()
        {
            var search = new SunellSearch();
            var found = new List<IDeviceSearchResult>();
            // Sets the base class's private result callback by reflection, so found devices land
            // in the list without starting a search.
            typeof(BaseDeviceSearch).GetField("_findDeviceAction", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(search, new Action<IDeviceSearchResult>(found.Add));

            // Calls the search callback the way the SDK does, with an IPC device at
            // camera.test:30001 and a zero user pointer.
            search.SearchDevicesCb(0, new NetVideoDeviceInfo { DeviceId = "SN42", DeviceType = DeviceTypes.IPC, LocalIp = "camera.test", ControlPort = 30001 }, IntPtr.Zero);

            // Assert.Single fails unless the callback produced exactly one result.
            var result = Assert.Single(found);
            // The result's VendorId is expected to be 3, its device type is the SDK enum's name
            // (here IPC), and no ONVIF data is attached.
            Assert.Equal(3, result.VendorId);
            Assert.Equal("camera.test", result.IpAddress);
            Assert.Equal(30001, result.Port);
            Assert.Equal("IPC", result.DeviceType);
            Assert.Equal("SN42", result.SerialNo);
            Assert.Null(result.OnvifInfo);
        }

        /// <summary>
        /// Alarm center messages reach the key registered for the device (IP and serial matched
        /// ignoring case) and type; other kinds of alarm and unregistered devices are dropped.
        /// </summary>
        [Fact]
        public void AlarmCenterMessageBecomesDeviceAlarmOfTheRegisteredKey()
        {
            var holder = new SunellDeviceAlarmRegisterHolder();
            var device = Device("cam.test", serial: "abc");
            // Registers one input-number alarm, number 2, for the device with the serial abc.
            holder.AddOrUpdate(new Key(device, AlarmType.SourceInputNumber, 2), 7);
            var alarm = new SunellDeviceAlarm(holder);

            // The IP and serial arrive in upper case yet still match the registered key. Source id
            // "2" becomes number 2, and alarmFlag 1 from the Alarm helper makes the alarm active.
            var input = alarm.ToDeviceAlarm(Alarm("CAM.TEST", "ABC", SunellSecurityAlarmMinorType.DEV_ALARM_SENSOR, "2"));
            Assert.Equal(device.Guid, input.DeviceGuid);
            Assert.Equal(AlarmType.SourceInputNumber, input.AlarmType);
            Assert.Equal(2, input.Number);
            Assert.True(input.IsActive);

            // With the same device, a video-aberrant message has no matching key and converts to
            // null.
            Assert.Null(alarm.ToDeviceAlarm(Alarm("cam.test", "abc", SunellSecurityAlarmMinorType.DEV_ALARM_SVIDEO_ABERRANT, "")));
            Assert.Null(alarm.ToDeviceAlarm(Alarm("cam.test", "other", SunellSecurityAlarmMinorType.DEV_ALARM_SENSOR, "2")));
            // The holder is looked up by IP and the default port 30001, and it still returns the
            // one registered key after these conversions.
            Assert.Equal(new[] { device.Guid }, holder.GetKeysByValue("cam.test", 30001).Select(key => key.DeviceInfo.Guid));
        }

        [Fact]
        public void ContainerResolvesVendorPartsWithSharedHolders()
        {
            var ioc = new IoCPlugin();
            // Register fills the container, and each vendor part below must then resolve to an
            // instance.
            ioc.Register();

            Assert.NotNull(ioc.Get<ISunellVendorAlarmImp>());
            Assert.NotNull(ioc.Get<ISunellVendorSearchDeviceImp>());
            Assert.NotNull(ioc.Get<ISunellVendorConnectionImp>());
            Assert.NotNull(ioc.Get<ISunellVendorSettingsImp>());
            Assert.NotNull(ioc.Get<ISunellVendorStreamImp>());
            Assert.NotNull(ioc.Get<ISunellVendorPtzImp>());
            Assert.NotNull(ioc.Get<ISunellVendorDeviceRecordImp>());
            // The session holder and the device alarm resolve to one shared instance each, while
            // each request for a stream returns a new object.
            Assert.Same(ioc.Get<ISunellSessionHolder>(), ioc.Get<ISunellSessionHolder>());
            Assert.Same(ioc.Get<ISunellDeviceAlarm>(), ioc.Get<ISunellDeviceAlarm>());
            Assert.NotSame(ioc.Get<ISunellStream>(), ioc.Get<ISunellStream>());
        }

        /// <summary>
        /// A device the SDK's online service reports offline has its sessions closed in every part,
        /// as the other vendors' disconnect callbacks do, so its alarm keys go too. Run in a domain
        /// of its own, since the plug-in's container is process-wide; the domain loads copies of the tests' assemblies
        /// (Mono 6.8 aborted the test process later, in PluginCore's generic session locker, after a domain that shared
        /// them was unloaded).
        /// </summary>
        [Fact]
        public void OfflineDeviceDropsTheAlarmKeysOfItsSessions()
        {
            // ApplicationBase points at the test output directory, so the new domain finds the
            // test assemblies there.
            var domain = AppDomain.CreateDomain("SunellDomain", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ShadowCopyFiles = "true" });
            try
            {
                // DoCallBack runs the static method inside the new domain; the method returns
                // nothing, so its result comes back as domain data under the name registered.
                domain.DoCallBack(ReportDeviceOffline);
                Assert.False((bool)domain.GetData("registered"));
            }
            finally
            {
                // Unloading in finally removes the domain and its container even when the assert
                // fails.
                AppDomain.Unload(domain);
            }
        }

        private static void ReportDeviceOffline()
        {
            var ioc = new IoCPlugin();
            ioc.Register();
            // Sets the core's static container to this plug-in's container within this domain
            // only, so code that reads IoCPluginCore.Instance gets this registration.
            GARVOLIX.PluginCore.IoCPluginCore.Instance = ioc;
            var device = Device("cam.test");
            var key = new GARVOLIX.PluginCore.Base.SessionAutorization.SessionKey(device, null);
            var session = new SunellSessionAutorization();
            // SessionKey and _sessionId belong to the base class and are set by reflection, which
            // gives the session id 42 without a login.
            typeof(SunellSessionAutorization).BaseType.GetProperty("SessionKey").SetValue(session, key);
            typeof(SunellSessionAutorization).BaseType.GetField("_sessionId", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(session, 42);
            // The session goes into the container's shared holder, the same instance that any
            // later resolve returns.
            ioc.Get<ISunellSessionHolder>().AddOrUpdate(key, session);
            var alarms = ioc.Get<ISunellDeviceAlarmRegisterHolder>();
            // An alarm key is registered under 42, the session's id, and the test expects it to be
            // gone after the offline report.
            alarms.AddOrUpdate(new Key(device, AlarmType.SourceDetection, 0), 42);

            // The vendor object is created without running any constructor, and only
            // DeviceStateCallBack is exercised on it.
            var vendor = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(GARVOLIX.Plugin3.Sunell.SunellVendorImp));
            // State 0 is the offline report, and the address cam.test:30001 matches the registered
            // device's IP and default port.
            var state = new DeviceStateInfo { btOnlineState = 0, stInetAddr = new InetAddr { hostIP = "cam.test", port = 30001 } };
            Invoke(vendor, "DeviceStateCallBack", 0, state, IntPtr.Zero);

            // IsRegister(42) is passed back to the calling domain, which expects false once the
            // session's alarms are dropped.
            AppDomain.CurrentDomain.SetData("registered", alarms.IsRegister(42));
        }

        /// <summary>
        /// The core's own alarm key is internal to it.
        /// </summary>
        private class Key : IAlarmKey
        {
            /// <summary>
            /// Holds the device, alarm type and input number, and is passed wherever the holders
            /// take an IAlarmKey.
            /// </summary>
            public Key(DeviceInfo deviceInfo, AlarmType type, int inputNumber)
            {
                DeviceInfo = deviceInfo;
                Type = type;
                InputNumber = inputNumber;
            }

            public DeviceInfo DeviceInfo { get; }
            public AlarmType Type { get; }
            public int InputNumber { get; }
        }

        private static AlarmInfoExV2 Alarm(string ip, string serial, SunellSecurityAlarmMinorType minor, string sourceId)
        {
            // Builds a security-class alarm message; alarmFlag is 1 in each message it makes, so
            // each converts as active.
            return new AlarmInfoExV2
            {
                deviceIp = ip, deviceID = serial, alarmMajorType = SunellAlarmMajorType.DEV_ALARM_SCECURITY,
                alarmMinorType = (int)minor, sourceId = sourceId, alarmFlag = 1
            };
        }

        private static AvStreamParam Stream(int width, int height, int frameRate, int bitRateType, int bitRate, SunellEncoderType video, SunellEncoderType audio)
        {
            // Builds one stream's SDK parameters with a fixed I-frame interval of 50, and passes
            // the bitrate type through as given (1 or 2 in the tests).
            return new AvStreamParam
            {
                nVideoWidth = width, nVideoHeight = height, nFrameRate = frameRate, nBitRateType = bitRateType,
                nBitRate = bitRate, nIFrameInterval = 50, nVideoEncoderType = video, nAudioEncoderType = audio
            };
        }

        private static int FreePort()
        {
            // Binding port 0 makes the OS choose a free loopback port, which is released again so
            // the HTTP listener can take it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private static object Invoke(object target, string name, params object[] args)
        {
            // Private converters are picked by name and the type of their first argument (a ref
            // argument counts as its element type); ref arguments come back in args.
            var method = Array.Find(target.GetType().GetMethods(BindingFlags.NonPublic | BindingFlags.Instance),
                m => m.Name == name && m.GetParameters().Length == args.Length &&
                     (m.GetParameters()[0].ParameterType.IsByRef ? m.GetParameters()[0].ParameterType.GetElementType() : m.GetParameters()[0].ParameterType) == args[0].GetType());
            // Void methods return null. If no method matches, method is null and this line throws
            // NullReferenceException; exceptions from the target arrive wrapped in
            // TargetInvocationException. Only non-public instance methods are searched.
            return method.Invoke(target, args);
        }
    }
}
