using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.SdkEntities.DeviceOriented;
using GARVOLIX.SdkEntities.DeviceOriented.Hik;
using GARVOLIX.SdkEntities.DeviceOriented.HikVision;
using GARVOLIX.SdkEntities.DeviceOriented.XM;
using GARVOLIX.SdkWrapper.Hik;
using GARVOLIX.SdkWrapper.XM;
using Xunit;

namespace GARVOLIX.Tests.SdkEntities
{
    public class SdkEntitiesTests
    {
        // Stream type codes are bit flags; a named code takes its resource title, a combination or
        // an unknown code falls back to the enum's text.
        [Theory]
        [InlineData(0x01u, "Main stream title")]
        [InlineData(0x10u, "Jpg snapshot title")]
        [InlineData(0x03u, "MainStream, ExtraStream1")]
        [InlineData(0x40u, "64")]
        public void StreamTypeCodeMapsToTitle(uint code, string title)
        {
            var streamType = code.ToStreamType();

            Assert.Equal(code, streamType.ToUInt());
            Assert.Equal(title, streamType.GetTitleString());
        }

        // The server hands stream types to the marshal layer by cast, so every entity stream type
        // must have the code of the marshal stream type of the same name.
        [Fact]
        public void StreamTypesKeepTheMarshalCodes()
        {
            foreach (StreamTypes streamType in Enum.GetValues(typeof(StreamTypes)))
            {
                Assert.Equal(streamType.ToString(), ((MarshalStreamTypes)(uint)streamType).ToString());
            }
        }

        // An XM record found on the device: the name is taken from the fixed buffer, the times
        // from the SDK's time fields, the size in whole kilobytes, and the SDK's stream number
        // (0 main, 1 extra) becomes the marshal stream type.
        [Fact]
        public void XmRecordConvertsFromSdkFileData()
        {
            var fileData = new H264DvrFileData
            {
                sFileName = "/idea0/2024-05-01/001/10.00.00-10.30.00[R][@1][0].h264".ToCharArray(),
                stBeginTime = (SdkSystemTime)new DateTime(2024, 5, 1, 10, 0, 0),
                stEndTime = (SdkSystemTime)new DateTime(2024, 5, 1, 10, 30, 0),
                size = 5000,
                StreamType = 1,
            };

            var record = new XmNetRecordFileInfo(fileData, MarshalRecordEventType.Alarm);

            Assert.Equal("/idea0/2024-05-01/001/10.00.00-10.30.00[R][@1][0].h264", record.RecordFileName);
            Assert.Equal(new DateTime(2024, 5, 1, 10, 0, 0), record.StartTime);
            Assert.Equal(new DateTime(2024, 5, 1, 10, 30, 0), record.EndTime);
            Assert.Equal(4u, record.Size);
            Assert.Equal(MarshalRecordEventType.Alarm, record.RecordEventType);
            Assert.Equal(MarshalStreamTypes.ExtraStream1, record.Stream);
        }

        // A Hik record's file type gives its record kind: 0 and 6 are scheduled, 1 and 2 alarm,
        // anything else another kind.
        [Theory]
        [InlineData(0, MarshalRecordEventType.Ordinary)]
        [InlineData(6, MarshalRecordEventType.Ordinary)]
        [InlineData(2, MarshalRecordEventType.Alarm)]
        [InlineData(9, MarshalRecordEventType.Another)]
        public void HikRecordTypeConvertsFromSdkFindData(byte fileType, MarshalRecordEventType recordEventType)
        {
            var findData = new NetDvrFindDataV30
            {
                sFileName = "ch01_00000000001",
                struStartTime = new NetDvrTime { dwYear = 2024, dwMonth = 5, dwDay = 1, dwHour = 10 },
                struStopTime = new NetDvrTime { dwYear = 2024, dwMonth = 5, dwDay = 1, dwHour = 11 },
                dwFileSize = 1024,
                byFileType = fileType,
            };

            var record = new HikNetRecordFileInfo(findData);

            Assert.Equal(recordEventType, record.RecordEventType);
            Assert.Equal(new DateTime(2024, 5, 1, 11, 0, 0), record.EndTime);
        }

        // Hik device type codes 30 to 49 are cameras, every other code a recorder.
        [Theory]
        [InlineData(30, DeviceTypes.IPCamera)]
        [InlineData(49, DeviceTypes.IPCamera)]
        [InlineData(50, DeviceTypes.DVR)]
        public void HikDeviceTypeCodeMapsToKind(ushort devType, DeviceTypes deviceType)
        {
            Assert.Equal(deviceType, HikSdkImplementor.ConvertDeviceType(devType));
        }

        // The end of an XM download (size -1): the file the SDK wrote into "<target>.tmp" takes
        // the target's place, over a file of that name from an earlier download, and the
        // download is reported complete.
        [Fact]
        public void XmDownloadEnd_MovesTheFileOverAnEarlierOne()
        {
            var target = Path.Combine(Path.GetTempPath(), "garvolix-" + Guid.NewGuid().ToString("N") + ".h264");
            Directory.CreateDirectory(target + ".tmp");
            File.WriteAllText(Path.Combine(target + ".tmp", "part.h264"), "new");
            File.WriteAllText(target, "old");
            var type = typeof(XmNetRecordFileInfo).Assembly.GetType("GARVOLIX.SdkEntities.DeviceOriented.XM.XmPlayBackDeviceRecord");
            var record = (PlayBackDeviceRecord)Activator.CreateInstance(type, new object[] { null, null });
            type.GetField("_filePath", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(record, target);
            var completed = false;
            record.DownloadCompleted += (sender, e) => completed = true;
            try
            {
                type.GetMethod("DownloadPosCallBack", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(record, new object[] { 7, 100, -1, 0 });

                Assert.True(completed);
                Assert.Equal("new", File.ReadAllText(target));
                Assert.False(Directory.Exists(target + ".tmp"));
            }
            finally
            {
                File.Delete(target);
                if (Directory.Exists(target + ".tmp"))
                    Directory.Delete(target + ".tmp", true);
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct TwoFields
        {
            public int First;
            public int Second;
        }

        // A structure handed to the SDK comes back from its buffer unchanged; a callback buffer
        // shorter than the structure fills only the fields it covers. Text in fixed byte fields
        // ends at the first NUL and is read in code page 1251.
        [Fact]
        public void StructuresAndFixedStringsConvert()
        {
            var read = default(TwoFields);
            var readShort = default(TwoFields);
            SdkImplementor.SetStructure(new TwoFields { First = 7, Second = 9 }, (ptr, size) =>
            {
                read = SdkImplementor.GetStructure<TwoFields>(ptr, (uint)size);
                readShort = SdkImplementor.GetStructure<TwoFields>(ptr, 4);
            });

            Assert.Equal(9, read.Second);
            Assert.Equal(7, readShort.First);
            Assert.Equal(0, readShort.Second);
            Assert.Equal("Cam 1", SdkImplementor.DefaultBytesToString(new byte[] { 0x43, 0x61, 0x6D, 0x20, 0x31, 0, 0x58, 0 }));
            Assert.Equal("Камера", SdkImplementor.DefaultBytesToString(new byte[] { 0xCA, 0xE0, 0xEC, 0xE5, 0xF0, 0xE0, 0 }));
        }

        // An XM device whose encode settings could not be read at connect has none for its
        // channels: a channel's encode config comes back empty.
        [Fact]
        public void XmChannelEncodeIsEmptyWhenTheDeviceSettingsWereNotRead()
        {
            var deviceType = typeof(XmChannel).Assembly.GetType("GARVOLIX.SdkEntities.DeviceOriented.XM.XmDevice");
            var channel = new XmChannel((Device)FormatterServices.GetUninitializedObject(deviceType), 0, Guid.Empty, "Cam 1", StreamTypes.MainStream);

            var encode = (SdkConfigEncode)typeof(XmChannel).GetMethod("GetChannelEncode", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(channel, null);

            Assert.Null(encode.dstMainFmt);
        }
    }
}
