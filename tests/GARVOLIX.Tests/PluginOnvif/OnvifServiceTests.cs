using System;
using System.Linq;
using System.Reflection;
using System.Xml;
using GARVOLIX.Plugin5.EventService;
using GARVOLIX.Plugin5.MediaManagment;
using GARVOLIX.Plugin5.Onvif.Core;
using GARVOLIX.Plugin5.Onvif.Core.Events;
using GARVOLIX.Plugin5.PtzManagment;
using GARVOLIX.PluginCore.Enums;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Info.Ptz;
using GARVOLIX.PluginCore.Info.Ptz.Enums;
using Xunit;

namespace GARVOLIX.Tests.PluginOnvif
{
    /// <summary>
    /// Stream URL building, PTZ speed mapping and motion event reading of the ONVIF services.
    /// </summary>
    public class OnvifServiceTests
    {
        private static object Call(object target, string method, params object[] args)
        {
            var info = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
                .Single(m => m.Name == method && m.GetParameters().Length == args.Length);
            return info.Invoke(target, args);
        }

        [Fact]
        public void DeviceServiceUrlIsTheOnvifStandardPath()
        {
            Assert.Equal("http://camera.local:8080/onvif/device_service", new ServiceCore().GetDeviceServiceUrl("camera.local", 8080));
        }

        [Theory]
        [InlineData("rtsp://camera.local:554/Streaming/Channels/101", "rtsp://admin:secret@camera.local:554/Streaming/Channels/101")]
        [InlineData("rtsp://user:pw@camera.local/stream1", "rtsp://user:pw@camera.local/stream1")]
        public void RtspLinkCarriesTheDeviceCredentials(string uri, string expected)
        {
            var link = Call(new MediaService(), "InsertAutorizationInRtsp", uri, new AutorizationInfo("admin", "secret"));
            Assert.Equal(expected, link);
        }

        /// <summary>
        /// Channels are the video sources in order of first appearance; fixed profiles are preferred,
        /// the first of a channel is the main stream and the second the sub stream.
        /// </summary>
        [Fact]
        public void StreamProfileIsChosenByChannelAndStreamType()
        {
            Func<string, string, bool, Profile> profile = (token, source, isFixed) => new Profile
            {
                token = token,
                @fixed = isFixed,
                VideoSourceConfiguration = new VideoSourceConfiguration { SourceToken = source }
            };
            var profiles = new[]
            {
                profile("user", "VS_1", false),
                profile("ch1-main", "VS_1", true),
                profile("ch2-main", "VS_2", true),
                profile("ch1-sub", "VS_1", true),
                new Profile { token = "audio-only" },
            };
            var service = new MediaService();

            Assert.Equal("ch1-main", ((Profile)Call(service, "GetMediaProfile", profiles, 0, StreamTypes.Main)).token);
            Assert.Equal("ch1-sub", ((Profile)Call(service, "GetMediaProfile", profiles, 0, StreamTypes.Sub)).token);
            Assert.Equal("ch2-main", ((Profile)Call(service, "GetMediaProfile", profiles, 1, StreamTypes.Main)).token);
            Assert.Null(Call(service, "GetMediaProfile", profiles, 1, StreamTypes.Sub));
            Assert.Null(Call(service, "GetMediaProfile", profiles, 2, StreamTypes.Main));
        }

        /// <summary>
        /// The velocity is the device's continuous range divided by (36 - speed), at least 1; zoom
        /// moves at a fixed half unit.
        /// </summary>
        [Theory]
        [InlineData(PtzDirection.TopLeft, 36, -1f, 1f, 0f)]
        [InlineData(PtzDirection.Right, 35, 1f, 0f, 0f)]
        [InlineData(PtzDirection.Bottom, 32, 0f, -0.25f, 0f)]
        [InlineData(PtzDirection.ZoomOut, 10, 0f, 0f, -0.5f)]
        public void PtzSpeedScalesTheContinuousVelocityRange(PtzDirection direction, int speed, float x, float y, float zoom)
        {
            var options = new PTZConfigurationOptions
            {
                Spaces = new PTZSpaces
                {
                    ContinuousPanTiltVelocitySpace = new[]
                    {
                        new Space2DDescription
                        {
                            XRange = new FloatRange { Min = -1, Max = 1 },
                            YRange = new FloatRange { Min = -1, Max = 1 }
                        }
                    }
                }
            };
            var velocity = new PTZSpeed { PanTilt = new Vector2D(), Zoom = new Vector1D() };

            Call(new PtzService(), "SetPtzValue", new PtzParams(direction), options, velocity, speed);

            Assert.Equal(x, velocity.PanTilt.x, 5);
            Assert.Equal(y, velocity.PanTilt.y, 5);
            Assert.Equal(zoom, velocity.Zoom.x, 5);
        }

        [Theory]
        [InlineData("<tt:SimpleItem Name='Rule' Value='MyMotionDetectorRule'/>", "true", true)]
        [InlineData("<tt:SimpleItem Name='Rule' Value='MyMotionDetectorRule'/>", "false", false)]
        [InlineData("<tt:SimpleItem Name='VideoSourceConfigurationToken' Value='VSC'/>", "true", null)]
        public void MotionStateIsReadFromRuleMessages(string sourceItem, string isMotion, bool? expected)
        {
            var document = new XmlDocument();
            document.LoadXml(
                "<wsnt:Message xmlns:wsnt='http://docs.oasis-open.org/wsn/b-2' xmlns:tt='http://www.onvif.org/ver10/schema'>" +
                "<tt:Message UtcTime='2026-12-13T10:00:00Z' PropertyOperation='Changed'>" +
                "<tt:Source>" + sourceItem + "</tt:Source>" +
                "<tt:Data><tt:SimpleItem Name='IsMotion' Value='" + isMotion + "'/></tt:Data>" +
                "</tt:Message></wsnt:Message>");
            var message = new NotificationMessageHolderType { Message = document.DocumentElement };

            using (var deviceEvent = new DeviceEvent(Guid.NewGuid(), "http://camera.local/onvif/device_service", "admin", "secret", null, null))
            {
                Assert.Equal(expected, (bool?)Call(deviceEvent, "IsMotitionStarted", message));
            }
        }
    }
}
