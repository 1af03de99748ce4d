/*
 * Carries out PTZ preset, tour and move requests for ONVIF cameras by pairing two services.
 * MediaService supplies the stream profile for the requested channel, and PtzService then issues
 * the command against that profile. Each request fetches the profile again before the PTZ call, so
 * the two calls always run in that order.
 */
using System.Threading;

using GARVOLIX.Plugin5.MediaManagment;
using GARVOLIX.Plugin5.Onvif.Core;
using GARVOLIX.Plugin5.Onvif.Interfaces;
using GARVOLIX.PluginCore.Base.Ptz;
using GARVOLIX.PluginCore.Base.SessionAutorization.Results;
using GARVOLIX.PluginCore.Info.Ptz;

namespace GARVOLIX.Plugin5.Onvif.Ptz
{
    internal class OnvifDevicePtz : BaseDevicePtz<string>, IOnvifDevicePtz
    {
         /// <summary>
         /// One MediaService and one PtzService are created with each instance and shared by all of
         /// its calls.
         /// </summary>
         readonly MediaService _mediaService = new MediaService();
        readonly PtzService _ptzService = new PtzService();

        protected override void SetPtzPresetInternal(ISessionStartResult<string> sessionStartResult, PtzPresetInfo ptzInfo, CancellationToken token)
        {
            // The PTZ command is addressed through the profile, so the profile for the channel is
            // fetched first. The preset number is then passed through unchanged.
            Profile profile = _mediaService.GetStreamProfile(ptzInfo.DeviceInfo, ptzInfo.DeviceInfo.AutorizationInfo, ptzInfo.ChannelNumber, true);

            _ptzService.GotoPreset(ptzInfo.DeviceInfo, ptzInfo.DeviceInfo.AutorizationInfo, ptzInfo.Number, profile);
        }

        protected override void SetPtzTourInternal(ISessionStartResult<string> sessionStartResult, PtzTourInfo ptzInfo, CancellationToken token)
        {
            Profile profile = _mediaService.GetStreamProfile(ptzInfo.DeviceInfo, ptzInfo.DeviceInfo.AutorizationInfo, ptzInfo.ChannelNumber, true);

            // The IsStart flag and the tour number go to OperatePresetTour exactly as received.
            _ptzService.OperatePresetTour(ptzInfo.DeviceInfo, ptzInfo.DeviceInfo.AutorizationInfo, ptzInfo.Number, ptzInfo.IsStart, profile);
        }

        protected override void SetPtzLineScanInternal(ISessionStartResult<string> sessionStartResult, PtzLineScanInfo ptzInfo, CancellationToken token)
        {
        }

        protected override void SetMoveOperationInternal(ISessionStartResult<string> sessionStartResult, PtzMoveOperationInfo ptzInfo, CancellationToken token)
        {
            Profile profile = _mediaService.GetStreamProfile(ptzInfo.DeviceInfo, ptzInfo.DeviceInfo.AutorizationInfo, ptzInfo.ChannelNumber, true);
            // GetSpeed comes from the base class and gives the speed for this device and channel.
            // RelativeMove receives that speed together with the command and the IsStart flag.
            int speed = GetSpeed(ptzInfo.DeviceInfo, ptzInfo.ChannelNumber);

            _ptzService.RelativeMove(ptzInfo.DeviceInfo, ptzInfo.DeviceInfo.AutorizationInfo, ptzInfo.Command, ptzInfo.IsStart, profile, speed);
        }
    }
}
