/*
 * Creates the native player for each kind of source and hands its handle, the window and a mode
 * value to SetOpenedPlayer in the base class.
 */
using System;
using GARVOLIX.NativePlayerWrap;

namespace GARVOLIX.PlayerService
{
    /// <summary>
    /// The player of an RTSP link (live) or of a video file (archive playback).
    /// </summary>
    public class RtspHwndPlayer : NativeHwndPlayer
    {
        protected override void Open(
            string rtspPath,
            int timeout,
            int hwnd,
            int tcpEnabled = 1,
            int isHardwareRender = 0,
            int probesize = 0,
            int analyzeduration = 0)
        {
            // RTSP players are recorded with mode 0; the window handle arrives as an int and is
            // widened to IntPtr for the native call.
            SetOpenedPlayer(NativePlayer.GetRtspPlayer(rtspPath, timeout, new IntPtr(hwnd), tcpEnabled, isHardwareRender,
                probesize, analyzeduration), hwnd, 0);
        }

        public override void Open(
            int hwnd,
            string path,
            long startTimeMilliseconds = 0,
            int speedDecodeOnlyIframe = 0,
            int isHardwareRender = 0,
            int isShowFirstFrame = 0)
        {
            // File players are recorded with PlayBackFileMode instead of 0.
            SetOpenedPlayer(NativePlayer.GetFilePlayer(new IntPtr(hwnd), path, startTimeMilliseconds, speedDecodeOnlyIframe,
                isHardwareRender, isShowFirstFrame), hwnd, PlayBackFileMode);
        }
    }
}
