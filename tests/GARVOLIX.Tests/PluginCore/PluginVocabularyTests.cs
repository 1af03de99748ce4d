using System.Reflection;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.Plugin3.Sunell.Settings;
using GARVOLIX.Plugin5.MediaManagment;
using GARVOLIX.Plugin5.Onvif.Settings.Extentions;
using GARVOLIX.SdkWrapper.Sunell;
using Xunit;

namespace GARVOLIX.Tests.PluginCore
{
    /// <summary>
    /// The plug-ins' own words for codecs and device kinds, as the core's shared names fold them.
    /// </summary>
    public class PluginVocabularyTests
    {
        private static object InvokePrivate(object target, string name, object arg)
        {
            var method = target.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { arg.GetType() }, null);
            return method.Invoke(target, new[] { arg });
        }

        /// <summary>
        /// The audio codec text the ONVIF plug-in puts in the settings for G.711 is read as G.711
        /// by a plug-in that takes the codec by its core name (a group setting applied to a Sunell
        /// device), and the G.726 text still selects G.726 on the ONVIF camera.
        /// </summary>
        [Fact]
        public void OnvifG711AudioSettingStaysG711()
        {
            var text = AudioEncoding.G711.ConvertAudioCodec();
            var sunell = new SunellDeviceSettings(new SunellSettingsHolder());

            Assert.Equal(SunellEncoderType.G711Alaw, InvokePrivate(sunell, "ConvertAudioCodec", text));
            Assert.Equal(AudioEncoding.G726, "G726".ConvertAudioCodec());
        }

        /// <summary>
        /// A Sunell IP dome is reported with the device type id the operator treats as an IP camera.
        /// </summary>
        [Fact]
        public void SunellIpDomeIsAnIpCamera()
        {
            var sunell = new SunellDeviceSettings(new SunellSettingsHolder());

            var type = InvokePrivate(sunell, "ConvertToDeviceType", new DeviceSummaryParam { nDeviceType = DeviceTypes.IpDome });

            Assert.Equal((int)MarshalDeviceType.IPC, (int)type);
        }
    }
}
