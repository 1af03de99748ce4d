/*
 * Translates the plugin's PTZ requests into HikVision SDK calls. Each override maps the device
 * Guid and plugin channel number to an SDK channel through the injected converter. It then sends
 * one HikClient command using the session id from the session result it was given. Presets use the
 * preset call and tours use the cruise call. Line scans and manual moves use the speed-controlled
 * control call, where the request's start flag is inverted into the SDK's stop flag.
 */
using System;
using System.Threading;

using GARVOLIX.Plugin2.HikVision.Helpers;
using GARVOLIX.Plugin2.HikVision.SessionAutorization;
using GARVOLIX.PluginCore.Base.Ptz;
using GARVOLIX.PluginCore.Base.SessionAutorization.Results;
using GARVOLIX.PluginCore.Info.Ptz;
using GARVOLIX.SdkWrapper.Hik;

using PtzDirection = GARVOLIX.PluginCore.Info.Ptz.Enums.PtzDirection;

namespace GARVOLIX.Plugin2.HikVision.Ptz
{
    internal class HikVisionDevicePtz : BaseDevicePtz<HikSessionId>, IHikVisionDevicePtz
    {
        /// <summary>
        /// Converts plugin channel numbers, per device, into the numbering the SDK expects; every
        /// command below passes through it before calling HikClient.
        /// </summary>
        private readonly IChannelNumberConverter _channelConverter;

        public HikVisionDevicePtz(IChannelNumberConverter channelConverter)
        {
            _channelConverter = channelConverter;
        }

        #region BaseDevicePtz Members

        protected override void SetPtzPresetInternal(ISessionStartResult<HikSessionId> sessionStartResult, PtzPresetInfo ptzInfo, CancellationToken token)
        {
            var sdkDeviceChannelNumber = _channelConverter.ToSdkDeviceChannelNumber(ptzInfo.DeviceInfo.Guid, ptzInfo.ChannelNumber);

            // GOTO_PRESET moves the camera to a stored preset, with the preset number cast to
            // uint; presets have no stop counterpart here.
            HikClient.PtzPreset_Other(sessionStartResult.SessionId, sdkDeviceChannelNumber, HikPtzCommand.GOTO_PRESET, (uint)ptzInfo.Number);
        }

        protected override void SetPtzTourInternal(ISessionStartResult<HikSessionId> sessionStartResult, PtzTourInfo ptzInfo, CancellationToken token)
        {
            HikPtzCommand hikPtzCommand;

            const bool expectedIsStart = true;
            bool actualIsStart = ptzInfo.IsStart;
            // IsStart true selects RUN_SEQ and false selects STOP_SEQ; inside the true branch the
            // comparison with the constant always holds, so that branch yields RUN_SEQ.
            if (actualIsStart)
            {
                hikPtzCommand = actualIsStart == expectedIsStart ? HikPtzCommand.RUN_SEQ : HikPtzCommand.STOP_SEQ;
            }
            else
            {
                hikPtzCommand = HikPtzCommand.STOP_SEQ;
            }

            var sdkDeviceChannelNumber = _channelConverter.ToSdkDeviceChannelNumber(ptzInfo.DeviceInfo.Guid, ptzInfo.ChannelNumber);
            // Only the tour number matters for running or stopping a tour, so the preset slot and
            // preset timeout are passed as zero. The tour number is cast to byte, which keeps only
            // its low 8 bits, so 256 would arrive as 0.
            const byte presetNumber = 0;
            const ushort presetTimeout = 0;
            HikClient.PtzCruise_Other(sessionStartResult.SessionId, sdkDeviceChannelNumber, hikPtzCommand, (byte)ptzInfo.Number, presetNumber, presetTimeout);
        }

        protected override void SetPtzLineScanInternal(ISessionStartResult<HikSessionId> sessionStartResult, PtzLineScanInfo ptzInfo, CancellationToken token)
        {
            var sdkDeviceChannelNumber = _channelConverter.ToSdkDeviceChannelNumber(ptzInfo.DeviceInfo.Guid, ptzInfo.ChannelNumber);
            // Speed comes from GetSpeed for this device and channel, so line scans and manual
            // moves use the same per-channel speed.
            var speed = GetSpeed(ptzInfo.DeviceInfo, ptzInfo.ChannelNumber);
            // PAN_AUTO starts continuous auto-pan when IsStart is true and ends it when IsStart is
            // false, because the SDK takes a stop flag rather than a start flag.
            HikClient.PtzControlWithSpeed_Other(sessionStartResult.SessionId, sdkDeviceChannelNumber, HikPtzCommand.PAN_AUTO, !ptzInfo.IsStart, speed);
        }

        protected override void SetMoveOperationInternal(ISessionStartResult<HikSessionId> sessionStartResult, PtzMoveOperationInfo ptzInfo, CancellationToken token)
        {
            // The direction is mapped first, so an unsupported direction throws before any channel
            // lookup or SDK call.
            HikPtzCommand hikPtzCommand = GetPtzCommand(ptzInfo);
            var sdkDeviceChannelNumber = _channelConverter.ToSdkDeviceChannelNumber(ptzInfo.DeviceInfo.Guid, ptzInfo.ChannelNumber);
            var speed = GetSpeed(ptzInfo.DeviceInfo, ptzInfo.ChannelNumber);
            // One kind of request both begins and ends a move. A start request sends the direction
            // command with stop false, and a stop request sends it again with stop true.
            var stop = !ptzInfo.IsStart;
            HikClient.PtzControlWithSpeed_Other(sessionStartResult.SessionId, sdkDeviceChannelNumber, hikPtzCommand, stop, speed);
        }

        #endregion


        /// <summary>
        /// Maps each supported direction one to one onto an SDK command, including zoom, iris and
        /// focus; diagonals use the combined commands, e.g. LeftUp becomes UP_LEFT.
        /// </summary>
        private HikPtzCommand GetPtzCommand(PtzMoveOperationInfo ptzInfo)
        {
            switch (ptzInfo.Command.PtzDirectionParam)
            {
                case PtzDirection.Left:
                    return HikPtzCommand.PAN_LEFT;
                case PtzDirection.Right:
                    return HikPtzCommand.PAN_RIGHT;
                case PtzDirection.Up:
                    return HikPtzCommand.TILT_UP;
                case PtzDirection.Down:
                    return HikPtzCommand.TILT_DOWN;
                case PtzDirection.LeftUp:
                    return HikPtzCommand.UP_LEFT;
                case PtzDirection.LeftDown:
                    return HikPtzCommand.DOWN_LEFT;
                case PtzDirection.RightUp:
                    return HikPtzCommand.UP_RIGHT;
                case PtzDirection.RightDown:
                    return HikPtzCommand.DOWN_RIGHT;
                case PtzDirection.ZoomOut:
                    return HikPtzCommand.ZOOM_OUT;
                case PtzDirection.ZoomIn:
                    return HikPtzCommand.ZOOM_IN;
                case PtzDirection.IrisOpen:
                    return HikPtzCommand.IRIS_OPEN;
                case PtzDirection.IrisClose:
                    return HikPtzCommand.IRIS_CLOSE;
                case PtzDirection.FocusFar:
                    return HikPtzCommand.FOCUS_FAR;
                case PtzDirection.FocusNear:
                    return HikPtzCommand.FOCUS_NEAR;
                // Any other direction value raises NotImplementedException, which propagates out
                // of SetMoveOperationInternal to its caller.
                default:
                    throw new NotImplementedException("not iplemented command");
            }
        }
    }
}
