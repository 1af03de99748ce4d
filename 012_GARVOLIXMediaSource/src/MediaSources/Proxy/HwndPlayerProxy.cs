/*
 * Client side of a player served by a host process over a duplex WCF channel. Every contract
 * method forwards to Channel through Call, which translates CommunicationException and
 * TimeoutException and lets every other exception pass unchanged. The callback instance given to
 * the constructor receives the host's calls back to the client. GetPlayerId is the first call made
 * on a new proxy, and its answer is cached for PlayerId.
 */
namespace GARVOLIX.MediaSource.MediaSources.Proxy
{
    using System;
    using System.ServiceModel;
    using System.ServiceModel.Channels;

    using GARVOLIX.MediaSource.MediaSources;
    using GARVOLIX.PlayerServiceAPI;

    /// <summary>
    /// Client proxy for a player opened by a player host process. The player id is asked once when
    /// the session opens and kept; a failure of the channel reaches the caller as a PlayerException.
    /// </summary>
    internal class HwndPlayerProxy : DuplexClientBase<IHwndPassivePlayer>, IHwndPassivePlayer
    {
        /// <summary>
        /// Null until the first successful GetPlayerId; a failed call leaves it unchanged.
        /// </summary>
        private string _playerId;

        public HwndPlayerProxy(InstanceContext callbackInstance, Binding binding, EndpointAddress endpointAddress)
            : base(callbackInstance, binding, endpointAddress)
        {
        }

        /// <summary>
        /// Always makes a remote call and overwrites the cached id, even when one is already known.
        /// </summary>
        public string GetPlayerId()
        {
            _playerId = Call(() => Channel.GetPlayerId());
            return _playerId;
        }

        public string PlayerId
        {
            // Goes over the channel only if GetPlayerId has never succeeded; after that the cached
            // id is returned.
            get { return _playerId ?? GetPlayerId(); }
        }

        /// <summary>
        /// Default parameter values are taken from the declared type at the call site, so callers
        /// going through IHwndPassivePlayer get that interface's defaults, not these.
        /// </summary>
        public void Open(ushort vendorType, ushort openMode, string rtspPath, int timeout, int hwnd, int tcpEnabled = 1, int isHardwareRender = 0, int probesize = 0, int analyzeduration = 0)
        {
            Call(() => Channel.Open(vendorType, openMode, rtspPath, timeout, hwnd, tcpEnabled, isHardwareRender, probesize, analyzeduration));
        }

        public void Open(int hwnd, string path, long startTimeMilliseconds = 0, int speedDecodeOnlyIframe = 0, int isHardwareRender = 0, int isShowFirstFrame = 0)
        {
            Call(() => Channel.Open(hwnd, path, startTimeMilliseconds, speedDecodeOnlyIframe, isHardwareRender, isShowFirstFrame));
        }

        /// <summary>
        /// Ends the player on the host; the channel itself stays open until
        /// DecoderProcessPoolManager.ReleasePlayer closes the proxy.
        /// </summary>
        public void Shutdown()
        {
            Call(() => Channel.Shutdown());
        }

        public void Play(DateTime position)
        {
            Call(() => Channel.Play(position));
        }

        public void Pause()
        {
            Call(() => Channel.Pause());
        }

        public void Refresh()
        {
            Call(() => Channel.Refresh());
        }

        public void Stop()
        {
            Call(() => Channel.Stop());
        }

        public bool IncreasePlaybackSpeed()
        {
            return Call(() => Channel.IncreasePlaybackSpeed());
        }

        public bool DecreasePlaybackSpeed()
        {
            return Call(() => Channel.DecreasePlaybackSpeed());
        }

        public bool SetPlaybackSpeed(double speed)
        {
            return Call(() => Channel.SetPlaybackSpeed(speed));
        }

        public bool ShowNextFrame(long intervalMilliseconds = 0)
        {
            return Call(() => Channel.ShowNextFrame(intervalMilliseconds));
        }

        public bool ShowPreviousFrame(long intervalMilliseconds = 0)
        {
            return Call(() => Channel.ShowPreviousFrame(intervalMilliseconds));
        }

        public bool SetPosition(long position)
        {
            return Call(() => Channel.SetPosition(position));
        }

        public StreamParameters GetStreamInfo()
        {
            return Call(() => Channel.GetStreamInfo());
        }

        public void SaveSnapshot(string directoryPath, string fileName)
        {
            Call(() => Channel.SaveSnapshot(directoryPath, fileName));
        }

        public bool Zoom(int x, int y, int width, int height)
        {
            return Call(() => Channel.Zoom(x, y, width, height));
        }

        public bool SwitchSound(bool isSoundEnabled)
        {
            return Call(() => Channel.SwitchSound(isSoundEnabled));
        }

        public void SetVolume(byte volume)
        {
            Call(() => Channel.SetVolume(volume));
        }

        public bool SetStretchMode(bool isOriginalAspectRatio)
        {
            return Call(() => Channel.SetStretchMode(isOriginalAspectRatio));
        }

        public bool ChangeStreamType(string rtspLink = null)
        {
            return Call(() => Channel.ChangeStreamType(rtspLink));
        }

        /// <summary>
        /// The whole buffer travels as one message, so it has to fit the message size limit of the
        /// receiving side's binding.
        /// </summary>
        public void InputData(byte[] buffer)
        {
            Call(() => Channel.InputData(buffer));
        }

        /// <summary>
        /// Wraps a void call as one that returns true, so both kinds share the exception
        /// translation below.
        /// </summary>
        private void Call(Action action)
        {
            Call(() =>
            {
                action();
                return true;
            });
        }

        /// <summary>
        /// The message is reused and the original exception is kept as the inner exception.
        /// FaultException derives from CommunicationException, so errors that the service reports
        /// also arrive as PlayerException.
        /// </summary>
        private T Call<T>(Func<T> func)
        {
            try
            {
                return func();
            }
            catch (CommunicationException ex)
            {
                throw new PlayerException(ex.Message, ex);
            }
            catch (TimeoutException ex)
            {
                throw new PlayerException(ex.Message, ex);
            }
        }
    }
}
