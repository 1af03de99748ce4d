/*
 * Drives a camera's PTZ service for one media profile. It reads configurations, presets and preset
 * tours, moves to a preset, starts or stops a tour, and runs continuous pan, tilt and zoom moves.
 * Every camera call goes through a client built by ServiceCore from the device's ip, port and
 * credentials. Configurations, presets and tours are fetched through BaseService's GetOrAdd under
 * a key made from the device, the profile token and the operation name. GotoPreset and
 * OperatePresetTour pick entries by index from those preset and tour lists.
 */
using System.Linq;
using GARVOLIX.Plugin5.PtzManagment;
using GARVOLIX.PluginCore.Helpers;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Info.Ptz;
using Enums = GARVOLIX.PluginCore.Info.Ptz.Enums;

namespace GARVOLIX.Plugin5.Onvif.Core
{
    internal class PtzService : BaseService
    {
        private readonly ServiceCore _serviceCore = new ServiceCore();

        /// <summary>
        /// SetPtzValue divides the camera's velocity range by MaxSpeed minus speed. Speed 35 gives
        /// divisor 1, which is the full range, and speed 0 gives divisor 36.
        /// </summary>
        public const int MaxSpeed = 36;

        /// <summary>
        /// Decides from the profile alone, without contacting the camera.
        /// </summary>
        public bool GetIsEnabled(DeviceInfo deviceInfo,
                                 AutorizationInfo autorizationInfo,
                                 MediaManagment.Profile profile)
        {
            return profile.PTZConfiguration != null;
        }

        public PTZConfiguration GetConfigurations(DeviceInfo deviceInfo,
                                                  AutorizationInfo autorizationInfo,
                                                  MediaManagment.Profile profile)
        {
            // deviceInfo is formatted through its ToString, so cache keys tell devices apart only
            // as far as that string differs between them.
            var keyCache = string.Format("{0}_{1}_{2}", deviceInfo, profile.token, "GetConfigurations");
            return GetOrAdd(keyCache, s =>
            {
                var client = GetPtzClient(deviceInfo, autorizationInfo);
                // Only the first configuration the camera returns is kept, and an empty answer
                // gives null.
                return client.GetConfigurations().FirstOrDefault();
            });
        }

        public PTZPreset[] GetPresets(DeviceInfo deviceInfo,
                                      AutorizationInfo autorizationInfo,
                                      MediaManagment.Profile profile)
        {
            var keyCache = string.Format("{0}_{1}_{2}", deviceInfo, profile.token, "GetPresets");
            return GetOrAdd(keyCache, s =>
            {
                // A failed request gives null, which is not cached, so the next call asks the camera
                // again; this call sees no presets.
                try
                {
                    var client = GetPtzClient(deviceInfo, autorizationInfo);
                    return client.GetPresets(profile.token);
                }
                catch
                {
                    return null;
                }
            }) ?? new PTZPreset[0];
        }

        public PresetTour[] GetPresetTours(DeviceInfo deviceInfo,
                                           AutorizationInfo autorizationInfo,
                                           MediaManagment.Profile profile)
        {
            var keyCache = string.Format("{0}_{1}_{2}", deviceInfo, profile.token, "GetPresetTours");
            return GetOrAdd(keyCache, s =>
            {
                // Failures are handled as in GetPresets: this call sees an empty array, and the
                // null result is not stored.
                try
                {
                    var client = GetPtzClient(deviceInfo, autorizationInfo);
                    return client.GetPresetTours(profile.token);
                }
                catch
                {
                    return null;
                }
            }) ?? new PresetTour[0];
        }

        public void GotoPreset(DeviceInfo deviceInfo,
                               AutorizationInfo autorizationInfo,
                               int number,
                               MediaManagment.Profile profile)
        {
            var presets = GetPresets(deviceInfo, autorizationInfo, profile);
            // number is a zero-based index into the preset list, not a preset token, so 0 selects
            // the first preset the camera reported. An index out of range gives null, which then
            // goes to the null check below.
            var preset = presets.ElementAtOrDefault(number);

            ExceptionHelper.ThrowIfArgumentIsNull(preset, "preset not found");

            var client = GetPtzClient(deviceInfo, autorizationInfo);
            // Passing null as the speed leaves the movement speed to the camera.
            client.GotoPreset(profile.token, preset.token, null);
        }

        public void OperatePresetTour(DeviceInfo deviceInfo,
                                      AutorizationInfo autorizationInfo,
                                      int number,
                                      bool isStart,
                                      MediaManagment.Profile profile)
        {

            var presets = GetPresetTours(deviceInfo, autorizationInfo, profile);
            var presetTour = presets.ElementAtOrDefault(number);

            ExceptionHelper.ThrowIfArgumentIsNull(presetTour, "presetTour not found");
            var operation = isStart ? PTZPresetTourOperation.Start : PTZPresetTourOperation.Stop;

            var client = GetPtzClient(deviceInfo, autorizationInfo);
            client.OperatePresetTour(profile.token, presetTour.token, operation);
        }

        public void RelativeMove(DeviceInfo deviceInfo,
                                 AutorizationInfo autorizationInfo,
                                 PtzParams ptzParams,
                                 bool isStart,
                                 MediaManagment.Profile profile,
                                 int speed)
        {
            var client = GetPtzClient(deviceInfo, autorizationInfo);

            // A stop request halts both pan/tilt and zoom, whichever one was started.
            if (!isStart)
            {
                client.Stop(profile.token, true, true);
                return;
            }

            // Velocity limits are fetched directly from the camera on every start, bypassing
            // GetConfigurations. The first configuration listed is used, not one looked up by
            // profile.
            var configuration = client.GetConfigurations();
            var options = client.GetConfigurationOptions(configuration[0].token);

            // Every axis starts at zero, so any axis SetPtzValue does not set stays still. A pan
            // move leaves zoom at 0, and a zoom move leaves pan/tilt at 0.
            var velocity = new PTZSpeed()
                               {
                                   PanTilt = new Vector2D {x = default(float), y = default(float)},
                                   Zoom = new Vector1D {x = default(float)}
                               };
            SetPtzValue(ptzParams, options, velocity, speed);

            client.ContinuousMove(profile.token,
                                  velocity,
                                  string.Format("PT10S"));
        }

        private void SetPtzValue(PtzParams ptzParams, PTZConfigurationOptions options, PTZSpeed velocity, int speed)
        {
            // With speed 26 the divisor is 10, so for an XRange of -1 to 1 a Right move sends x =
            // 0.1. Speed 36 would divide by zero, so it is mapped to 1, the same as speed 35.
            var speedParameter = MaxSpeed - speed;
            if (speedParameter == 0)
            {
                speedParameter = 1;
            }

            // Only the first continuous pan/tilt velocity space is used. Top uses YRange.Max,
            // Bottom uses YRange.Min, Left uses XRange.Min and Right uses XRange.Max.
            var panTiltSpace = options.Spaces.ContinuousPanTiltVelocitySpace[0];
            var x_max = panTiltSpace.XRange.Max / speedParameter;
            var x_min = panTiltSpace.XRange.Min / speedParameter;
            var y_max = panTiltSpace.YRange.Max / speedParameter;
            var y_min = panTiltSpace.YRange.Min / speedParameter;
            switch (ptzParams.PtzDirectionParam)
            {
                case Enums.PtzDirection.Top:
                    SetPtzValue(velocity, 0, y_max);
                    break;
                case Enums.PtzDirection.Bottom:
                    SetPtzValue(velocity, 0, y_min);
                    break;
                case Enums.PtzDirection.TopLeft:
                    SetPtzValue(velocity, x_min, y_max);
                    break;
                case Enums.PtzDirection.Left:
                    SetPtzValue(velocity, x_min, 0);
                    break;
                case Enums.PtzDirection.BottomLeft:
                    SetPtzValue(velocity, x_min, y_min);
                    break;
                case Enums.PtzDirection.TopRight:
                    SetPtzValue(velocity, x_max, y_max);
                    break;
                case Enums.PtzDirection.Right:
                    SetPtzValue(velocity, x_max, 0);
                    break;
                case Enums.PtzDirection.BottomRight:
                    SetPtzValue(velocity, x_max, y_min);
                    break;
                // Zoom uses a fixed value of plus or minus 0.5, ignoring both speed and the zoom
                // range in the options. A direction that is not listed leaves the velocity at zero
                // on every axis.
                case Enums.PtzDirection.ZoomIn:
                    velocity.Zoom.x = 0.5f;
                    break;
                case Enums.PtzDirection.ZoomOut:
                    velocity.Zoom.x = -0.5f;
                    break;
            }
        }

        private void SetPtzValue(PTZSpeed velocity, float xRange, float yRange)
        {
            velocity.PanTilt.x = xRange;
            velocity.PanTilt.y = yRange;
        }

        /// <summary>
        /// A new client is requested for every operation. The login and password go both into
        /// building the service URL and into the client itself.
        /// </summary>
        private PTZClient GetPtzClient(DeviceInfo deviceInfo, AutorizationInfo autorizationInfo)
        {
            var serviceUrl = _serviceCore.GetPtzServiceUrl(deviceInfo.Ip, deviceInfo.Port, autorizationInfo.Login, autorizationInfo.Password);
            return _serviceCore.GetPtzClient(serviceUrl, autorizationInfo.Login, autorizationInfo.Password);
        }
    }
}
