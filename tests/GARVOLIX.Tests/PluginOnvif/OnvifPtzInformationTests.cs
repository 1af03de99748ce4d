using System;
using System.Runtime.Caching;
using System.Threading;
using GARVOLIX.Plugin5.MediaManagment;
using GARVOLIX.Plugin5.Onvif.Settings;
using GARVOLIX.Plugin5.PtzManagment;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Info.Ptz;
using Xunit;

namespace GARVOLIX.Tests.PluginOnvif
{
    public class OnvifPtzInformationTests
    {
        /// <summary>
        /// A PTZ camera without presets or tours offers none to choose: the preset and tour ranges the
        /// plug-in reports are empty, not preset 0 and tour 0. Mono's WCF can't build the ONVIF clients
        /// (it has no SecurityBindingElement.AllowInsecureTransport), so the camera's answers are put
        /// where the plug-in keeps them once asked, its service cache.
        /// </summary>
        [Fact]
        public void PtzCameraWithoutPresetsOffersNone()
        {
            var device = new DeviceInfo(new AutorizationInfo("admin", "12345"), new OnvifInfo(null), Guid.NewGuid(), "127.0.0.1", 80, null, null, false);
            var expiry = DateTimeOffset.Now.AddMinutes(1);
            MemoryCache.Default.Add(string.Format("{0}_0_GetStreamProfile_True", device), new Profile { token = "Profile_1", PTZConfiguration = new GARVOLIX.Plugin5.MediaManagment.PTZConfiguration() }, expiry);
            MemoryCache.Default.Add(string.Format("{0}_Profile_1_GetPresets", device), new PTZPreset[0], expiry);
            MemoryCache.Default.Add(string.Format("{0}_Profile_1_GetPresetTours", device), new PresetTour[0], expiry);

            var result = new OnvifDeviceSettings(new OnvifSettingsHolder()).GetPtzInformationInternal(null, new PtzInformationInfo(device, 0), CancellationToken.None);

            Assert.True(result.PtzResult.IsEnable);
            Assert.True(result.PtzResult.MaxPresetIndex < result.PtzResult.MinPesetIndex);
            Assert.True(result.PtzResult.MaxTourIndex < result.PtzResult.MinTourIndex);
        }

        /// <summary>
        /// Presets the camera failed to give are asked for again on the next look, not remembered as
        /// none: the first look fails (Mono can't build the client), then the camera's two presets are
        /// where the plug-in keeps them once asked.
        /// </summary>
        [Fact]
        public void PresetsAreAskedAgainAfterAFailedRequest()
        {
            var device = new DeviceInfo(new AutorizationInfo("admin", "12345"), new OnvifInfo(null), Guid.NewGuid(), "127.0.0.1", 1, null, null, false);
            var expiry = DateTimeOffset.Now.AddMinutes(1);
            MemoryCache.Default.Add(string.Format("{0}_0_GetStreamProfile_True", device), new Profile { token = "Profile_1", PTZConfiguration = new GARVOLIX.Plugin5.MediaManagment.PTZConfiguration() }, expiry);
            MemoryCache.Default.Add(string.Format("{0}_Profile_1_GetPresetTours", device), new PresetTour[0], expiry);
            var settings = new OnvifDeviceSettings(new OnvifSettingsHolder());
            settings.GetPtzInformationInternal(null, new PtzInformationInfo(device, 0), CancellationToken.None);
            MemoryCache.Default.Add(string.Format("{0}_Profile_1_GetPresets", device), new[] { new PTZPreset(), new PTZPreset() }, expiry);

            var result = settings.GetPtzInformationInternal(null, new PtzInformationInfo(device, 0), CancellationToken.None);

            Assert.Equal(1, result.PtzResult.MaxPresetIndex);
        }
    }
}
