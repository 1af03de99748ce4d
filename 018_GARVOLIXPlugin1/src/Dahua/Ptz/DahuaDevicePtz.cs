/*
 * Turns abstract PTZ requests into Dahua SDK control calls: presets, tours, line scans,
 * directional, zoom, iris and focus moves, and zoom-to-frame boxes. Each override takes the
 * session id from an already started session and the channel from the request, then makes one
 * DhClient.DhPtzControlEx call with a command code and three integer parameters. Move requests
 * branch: a ZoomFrame request has its drawn box turned into a centre and zoom factor by
 * GetSdkCoordinates, and every other direction is mapped to a command by GetPtzCommand. None of
 * these methods reads the cancellation token.
 */
using System;
using System.Threading;
using GARVOLIX.PluginCore.Base.Ptz;
using GARVOLIX.PluginCore.Base.SessionAutorization.Results;
using GARVOLIX.PluginCore.Info.Ptz;
using GARVOLIX.PluginCore.Info.Ptz.Enums;
using GARVOLIX.SdkWrapper.Dahua;

namespace GARVOLIX.Plugin1.Dahua.Ptz
{
    internal class DahuaDevicePtz : BaseDevicePtz<int>,IDahuaDevicePtz
    {
        /// <summary>
        /// Values passed as the third parameter of the function-menu command to start or stop a
        /// tour; they are sent to the SDK unchanged as ints.
        /// </summary>
        internal enum DahuaPtzTourAction
        {
            Start = 0x4C,
            Stop = 0x60,
            Auto = 0x63
        }

        protected override void SetPtzPresetInternal(ISessionStartResult<int> sessionStartResult,
            PtzPresetInfo ptzInfo, CancellationToken token)
        {
            // The preset number goes in the second parameter slot and the other two slots are
            // zero; the final false is passed unchanged on every preset call.
            DhClient.DhPtzControlEx(sessionStartResult.SessionId, ptzInfo.ChannelNumber, DhPtzCommands.DH_EXTPTZ_POINTSET_CONTROL, 0, ptzInfo.Number, 0, false);
        }

        protected override void SetPtzTourInternal(ISessionStartResult<int> sessionStartResult, PtzTourInfo ptzInfo,
            CancellationToken token)
        {
            // A request with IsStart false always sends Stop. Auto is never chosen here.
            var action = ptzInfo.IsStart
                ? DahuaPtzTourAction.Start
                : DahuaPtzTourAction.Stop;
            // Unlike presets, the tour number goes in the first parameter slot, and the start/stop
            // action value goes in the third.
            DhClient.DhPtzControlEx(sessionStartResult.SessionId, ptzInfo.ChannelNumber, DhPtzCommands.DH_EXTPTZ_FUNCMENU_CONTROL, ptzInfo.Number, 0, (int)action, false);
        }

        protected override void SetPtzLineScanInternal(ISessionStartResult<int> sessionStartResult, PtzLineScanInfo ptzInfo,
            CancellationToken token)
        {
            // Start sends the line-scan start command and stop sends the line-scan stop command.
            DhClient.DhPtzControlEx(sessionStartResult.SessionId, ptzInfo.ChannelNumber, ptzInfo.IsStart ? DhPtzCommands.ExtStartLineScan : DhPtzCommands.ExtCloseLineScan, 0, 0, 0, false);
        }

        protected override void SetMoveOperationInternal(ISessionStartResult<int> sessionStartResult, PtzMoveOperationInfo ptzInfo,
            CancellationToken token)
        {
            // A zoom-frame request sends a map-track command with computed coordinates and no
            // speed or stop flag. All other directions are timed moves that run until a matching
            // stop request arrives.
            if (ptzInfo.Command.PtzDirectionParam == PtzDirection.ZoomFrame)
            {
                GetSdkCoordinates(ptzInfo.Command, out var xCenter, out var yCenter, out var zoom);
                DhClient.DhPtzControlEx(sessionStartResult.SessionId, ptzInfo.ChannelNumber, DhPtzCommands.DH_EXTPTZ_MAPTRACK, xCenter, yCenter, zoom, false);
            }
            else
            {
                var ptzFunc = GetPtzCommand(ptzInfo);
                // The same speed goes into both the horizontal and vertical slots, so diagonal
                // moves run at equal speed on both axes.
                var speed = GetSpeed(ptzInfo.DeviceInfo, ptzInfo.ChannelNumber);
                // The last argument is the stop flag, so a request with IsStart false sends the
                // same command with stop set to true.
                DhClient.DhPtzControlEx(sessionStartResult.SessionId, ptzInfo.ChannelNumber, ptzFunc, speed, speed, 0, !ptzInfo.IsStart);
            }
        }

        /// <summary>
        /// Maps each supported direction to its SDK command. Directions not listed, including
        /// ZoomFrame, throw NotImplementedException, so ZoomFrame has to be handled before this is
        /// called.
        /// </summary>
        private DhPtzCommands GetPtzCommand(PtzMoveOperationInfo ptzInfo)
        {
            switch (ptzInfo.Command.PtzDirectionParam)
            {
                case PtzDirection.Up: return DhPtzCommands.DH_EXTPTZ_UP_CONTROL;
                case PtzDirection.Right: return DhPtzCommands.DH_EXTPTZ_RIGHT_CONTROL;
                case PtzDirection.Down: return DhPtzCommands.DH_EXTPTZ_DOWN_CONTROL;
                case PtzDirection.Left: return DhPtzCommands.DH_EXTPTZ_LEFT_CONTROL;

                case PtzDirection.ZoomIn: return DhPtzCommands.DH_EXTPTZ_ZOOM_ADD;
                case PtzDirection.ZoomOut: return DhPtzCommands.DH_EXTPTZ_ZOOM_DEC;
                case PtzDirection.IrisIn: return DhPtzCommands.DH_EXTPTZ_APERTURE_ADD;
                case PtzDirection.IrisOut: return DhPtzCommands.DH_EXTPTZ_APERTURE_DEC;
                case PtzDirection.FocusIn: return DhPtzCommands.DH_EXTPTZ_FOCUS_ADD;
                case PtzDirection.FocusOut: return DhPtzCommands.DH_EXTPTZ_FOCUS_DEC;

                case PtzDirection.UpLeft: return DhPtzCommands.DH_EXTPTZ_LEFTTOP;
                case PtzDirection.UpRight: return DhPtzCommands.DH_EXTPTZ_RIGHTTOP;
                case PtzDirection.DownLeft: return DhPtzCommands.DH_EXTPTZ_LEFTDOWN;
                case PtzDirection.DownRight: return DhPtzCommands.DH_EXTPTZ_RIGHTDOWN;
                default:
                        throw new System.NotImplementedException("not iplemented command");
            }
        }

        /// <summary>
        /// Takes the box between two points and the view's frame borders and returns a centre
        /// scaled to the frame plus a zoom ratio. For example, with a frame from 0 to 800 by 0 to
        /// 600 and points (100,100) and (300,250), the centre is (200,175) and zoom is 480000 /
        /// 30000 = 16. After scaling, x is 16384 * (200 - 400) / 800 = -4096 and y is 16384 * (175
        /// - 300) / 600, which integer division truncates to -3413.
        /// </summary>
        private void GetSdkCoordinates(PtzParams command, out int xCenter, out int yCenter, out int zoom)
        {
            int leftFrame=command.LeftFrameBorderX;
            int rightFrame = command.RightFrameBorderX;
            int topFrame = command.TopFrameBorderY;
            int bottomFrame = command.BottomFrameBorderY;

            int point1X = command.WpfPointX1;
            int point2X = command.WpfPointX2;
            int point1Y = command.WpfPointY1;
            int point2Y  = command.WpfPointY2;
            zoom = 0;

            // A single click with both points equal uses that point as the centre and leaves zoom
            // at 0. This means the camera re-centres without zooming.
            if (point1X == point2X && point1Y == point2Y)
            {
                xCenter = point1X;
                yCenter = point1Y;
            }
            else
            {
                // The midpoint is taken from the smaller coordinate, so the result does not depend
                // on which corner came first. A box that is a line also gets a midpoint, but zoom
                // stays 0.
                xCenter = Math.Abs(point2X - point1X) / 2 + Math.Min(point1X, point2X);
                yCenter = Math.Abs(point2Y - point1Y) / 2 + Math.Min(point1Y, point2Y);
                
                // Zoom is the view area divided by the box area, so it is only computed when the
                // box has both width and height, whichever corner was drawn first.
                if (point1X != point2X  && point1Y != point2Y)
                    zoom = (rightFrame - leftFrame) * (bottomFrame - topFrame) / (Math.Abs(point2Y - point1Y) * Math.Abs(point2X - point1X));
            }
            // Measures the offset from the frame centre against the frame width or height. This
            // puts the result roughly between -8192 and 8192, with 0 at the frame centre.
            xCenter = 16384 * (xCenter - ((rightFrame + leftFrame) / 2)) / (rightFrame - leftFrame);
            yCenter = 16384 * (yCenter - ((bottomFrame + topFrame) / 2)) / (bottomFrame - topFrame);
        }
    }
}
