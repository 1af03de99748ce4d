using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using GARVOLIX.Plugin5.MediaManagment;
using GARVOLIX.Plugin5.Onvif.Core.Media;
using GARVOLIX.Plugin5.Onvif.Settings.Extentions;
using GARVOLIX.PluginCore.Info.Settings;
using GARVOLIX.PluginCore.Results.Streams.Enums;
using Xunit;

namespace GARVOLIX.Tests.PluginOnvif
{
    /// <summary>
    /// Converters between ONVIF encoder values and the plug-in's settings strings.
    /// </summary>
    public class OnvifConverterTests
    {
        [Theory]
        [InlineData(H264Profile.High, "H264HIGH")]
        [InlineData(H264Profile.Baseline, "H264BASE")]
        public void H264ProfileRoundTripsThroughSettingsString(H264Profile profile, string text)
        {
            var h264 = new H264Configuration { H264Profile = profile, GovLength = 40 };
            Assert.Equal(text, VideoEncoding.H264.ConverVideoCodec(h264));

            var back = new H264Configuration { H264Profile = H264Profile.Main, GovLength = 40 };
            Assert.Equal(VideoEncoding.H264, text.ConvertVideoCodec(back, null));
            Assert.Equal(profile, back.H264Profile);
            Assert.Equal(40, back.GovLength);
        }

        [Fact]
        public void PlainH264AndJpegUseTheCoreEncodeModeNames()
        {
            Assert.Equal(VideoEncodeModes.H264.ToString(), VideoEncoding.H264.ConverVideoCodec(new H264Configuration { H264Profile = H264Profile.Main }));
            Assert.Equal(VideoEncoding.JPEG, VideoEncoding.JPEG.ConverVideoCodec(null).ConvertVideoCodec(null, null));
            Assert.Throws<NotImplementedException>(() => "H265".ConvertVideoCodec(null, null));
        }

        [Theory]
        [InlineData(AudioEncoding.AAC)]
        [InlineData(AudioEncoding.G711)]
        public void AudioCodecRoundTrips(AudioEncoding encoding)
        {
            Assert.Equal(encoding, encoding.ConvertAudioCodec().ConvertAudioCodec());
        }

        [Fact]
        public void ResolutionIsWidthSemicolonHeight()
        {
            Assert.Equal("1920;1080", new VideoResolution { Width = 1920, Height = 1080 }.ConvertResolution());
            var resolution = "704;576".ConvertResolution();
            Assert.Equal(704, resolution.Width);
            Assert.Equal(576, resolution.Height);
            Assert.Throws<NotImplementedException>(() => "1920x1080".ConvertResolution());
        }

        /// <summary>
        /// A profile as the media service returns it (ONVIF schema names and namespace) is read by
        /// the data contracts and flattened into the main-stream settings keys.
        /// </summary>
        [Fact]
        public void DeviceProfileBecomesMainStreamSettings()
        {
            const string xml =
                "<Profiles xmlns='http://www.onvif.org/ver10/media/wsdl' xmlns:tt='http://www.onvif.org/ver10/schema' token='Profile_1' fixed='true'>" +
                "<tt:Name>mainStream</tt:Name>" +
                "<tt:VideoSourceConfiguration token='VSC'><tt:Name>VSC</tt:Name><tt:UseCount>2</tt:UseCount><tt:SourceToken>VS_1</tt:SourceToken>" +
                "<tt:Bounds x='0' y='0' width='1920' height='1080'/></tt:VideoSourceConfiguration>" +
                "<tt:VideoEncoderConfiguration token='VEC'><tt:Name>VEC</tt:Name><tt:UseCount>1</tt:UseCount><tt:Encoding>H264</tt:Encoding>" +
                "<tt:Resolution><tt:Width>1920</tt:Width><tt:Height>1080</tt:Height></tt:Resolution><tt:Quality>5</tt:Quality>" +
                "<tt:RateControl><tt:FrameRateLimit>25</tt:FrameRateLimit><tt:EncodingInterval>1</tt:EncodingInterval><tt:BitrateLimit>4096</tt:BitrateLimit></tt:RateControl>" +
                "<tt:H264><tt:GovLength>50</tt:GovLength><tt:H264Profile>High</tt:H264Profile></tt:H264>" +
                "<tt:SessionTimeout>PT60S</tt:SessionTimeout></tt:VideoEncoderConfiguration>" +
                "</Profiles>";
            var serializer = new XmlSerializer(typeof(Profile), new XmlRootAttribute("Profiles") { Namespace = "http://www.onvif.org/ver10/media/wsdl" });
            var profile = (Profile)serializer.Deserialize(new StringReader(xml));

            Assert.True(profile.@fixed);
            Assert.Equal("VS_1", profile.VideoSourceConfiguration.SourceToken);

            var settings = new MediaVideoSettings().GetStreamSettings(profile, null);

            Assert.Equal("H264HIGH", settings[SettingsKeys.VideoEncodeMain]);
            Assert.Equal("1920;1080", settings[SettingsKeys.ResolutionMain]);
            Assert.Equal("25", settings[SettingsKeys.FramerateMain]);
            Assert.Equal("4096", settings[SettingsKeys.BitrateMain]);
            Assert.Equal("50", settings[SettingsKeys.IframeMain]);
            Assert.Equal("0", settings[SettingsKeys.AudioEnableMain]);
            Assert.False(settings.ContainsKey(SettingsKeys.VideoEncodeExtra));
        }

        /// <summary>
        /// An encoder without rate control gives its other settings, without framerate or bitrate.
        /// </summary>
        [Fact]
        public void EncoderWithoutRateControlGivesItsOtherSettings()
        {
            var profile = new Profile
            {
                VideoEncoderConfiguration = new VideoEncoderConfiguration
                {
                    Encoding = VideoEncoding.H264,
                    Resolution = new VideoResolution { Width = 704, Height = 576 },
                    H264 = new H264Configuration { GovLength = 25, H264Profile = H264Profile.Main }
                }
            };

            var settings = new MediaVideoSettings().GetStreamSettings(profile, profile);

            Assert.Equal("704;576", settings[SettingsKeys.ResolutionMain]);
            Assert.Equal("25", settings[SettingsKeys.IframeExtra]);
            Assert.False(settings.ContainsKey(SettingsKeys.FramerateMain));
            Assert.False(settings.ContainsKey(SettingsKeys.BitrateExtra));
        }

        /// <summary>
        /// Settings are written into the sub stream's encoder; keys left out keep the device's
        /// values.
        /// </summary>
        [Fact]
        public void SubStreamSettingsUpdateTheEncoderConfiguration()
        {
            var profile = new Profile
            {
                VideoEncoderConfiguration = new VideoEncoderConfiguration
                {
                    Encoding = VideoEncoding.H264,
                    H264 = new H264Configuration { GovLength = 25, H264Profile = H264Profile.Main },
                    RateControl = new VideoRateControl { FrameRateLimit = 25, BitrateLimit = 1024 }
                }
            };
            var settings = new Dictionary<string, string>
            {
                { SettingsKeys.VideoEncodeExtra, "H264BASE" },
                { SettingsKeys.ResolutionExtra, "640;360" },
                { SettingsKeys.BitrateExtra, "512" },
                { SettingsKeys.IframeExtra, "12" },
            };

            var result = new MediaVideoSettings().SetSettingsInitialization(profile, 1, false, settings);

            var encoder = result.VideoEncoderConfiguration;
            Assert.Same(profile, result);
            Assert.Equal(H264Profile.Baseline, encoder.H264.H264Profile);
            Assert.Equal(12, encoder.H264.GovLength);
            Assert.Equal(640, encoder.Resolution.Width);
            Assert.Equal(512, encoder.RateControl.BitrateLimit);
            Assert.Equal(25, encoder.RateControl.FrameRateLimit);
            Assert.Null(result.AudioEncoderConfiguration);
        }
    }
}
