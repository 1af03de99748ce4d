/*
 * Do-nothing player. Every command returns at once, and bool requests report false, except
 * SetStretchMode, which reports true. Stream info is a fresh default object, and the id is a fixed
 * text.
 */
using System;
using GARVOLIX.PlayerServiceAPI;

namespace GARVOLIX.MediaSource.MediaSources.Proxy
{
    internal class NullHwndPlayer : IHwndPassivePlayer
    {
        public string GetPlayerId()
        {
            return PlayerId;
        }

        public string PlayerId
        {
            // Fixed id text, the same on every instance.
            get { return "NULL"; }
        }

        public void Open(ushort vendorType, ushort openMode, string rtspPath, int timeout, int hwnd, int tcpEnabled = 1, int isHardwareRender = 0, int probesize = 0, int analyzeduration = 0)
        {
            
        }

        public void Open(int hwnd, string path, long startTimeMilliseconds = 0, int speedDecodeOnlyIframe = 0, int isHardwareRender = 0, int isShowFirstFrame = 0)
        {
            
        }

        public void Shutdown()
        {
            
        }

        public void Play(DateTime position)
        {
            
        }

        public void Pause()
        {
            
        }

        public void Refresh()
        {
            
        }

        public void Stop()
        {
            
        }

        public bool IncreasePlaybackSpeed()
        {
            return false;
        }

        public bool DecreasePlaybackSpeed()
        {
            return false;
        }

        public bool SetPlaybackSpeed(double speed)
        {
            return false;
        }

        public bool ShowNextFrame(long intervalMilliseconds = 0)
        {
            return false;
        }

        public bool ShowPreviousFrame(long intervalMilliseconds = 0)
        {
            return false;
        }

        public bool SetPosition(long position)
        {
            return false;
        }

        /// <summary>
        /// Returns a new default StreamParameters on each call, never null.
        /// </summary>
        public StreamParameters GetStreamInfo()
        {
            return new StreamParameters();
        }

        public void SaveSnapshot(string directoryPath, string fileName)
        {

        }

        public bool Zoom(int x, int y, int width, int height)
        {
            return false;
        }

        /// <summary>
        /// Reports failure on every call.
        /// </summary>
        public bool SwitchSound(bool isSoundEnabled)
        {
            return false;
        }

        public void SetVolume(byte volume)
        {
            
        }

        /// <summary>
        /// The one bool member that reports success.
        /// </summary>
        public bool SetStretchMode(bool isOriginalAspectRatio)
        {
            return true;
        }

        public bool ChangeStreamType(string rtspLink = null)
        {
            return false;
        }

        public void InputData(byte[] buffer)
        {
            
        }
    }
}
