/*
 * Base class for live streamers that send a device channel's stream through a listener. The
 * constructor builds the start request from the device, channel, stream type and audio flag.
 * Starting opens the listener first, then asks the vendor factory to start the stream with an
 * observer proxy whose frames are forwarded to the listener. ChangeStream starts the new stream
 * type before stopping the old one. Stopping detaches the proxy, stops the device stream and then
 * stops and disposes the listener.
 */
using System;
using System.Threading;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Retranslator.Nodes;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Info.Streams;
using GARVOLIX.PluginCore.Info.Streams.Observers;
using GARVOLIX.PluginCore.Results;
using GARVOLIX.PluginCore.Results.Streams;
using GARVOLIX.TaskServer.BusinessLogic.Helpers;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Domains.Factory;
using GARVOLIX.TaskServer.Retranslator.Listeners;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.TaskServer.Retranslator.Streamers.Online
{
    //наследник базового стримера для онлайна
    internal abstract class OnlineBaseStreamer : BaseStreamer
    {
        protected readonly MarshalStartNodeOnlineInfo _streamerInfo;
        private readonly int _vendorId;
        //информация об линии связи
        private StartStreamInfo _streamStartInfo;
        protected readonly IVendorFactory _vendor = IoCServiceServer.Instance.Get<IVendorFactory>();
        //является ли сервер запущенным
        private volatile bool _isStarting;
        private byte[] _initBytes;

        public override byte[] InitBytes
        {
            get
            {
                return _initBytes;
            }
        }
        public Guid Channel { get; protected set; }

        private readonly StreamObserverProxy _streamObserverProxy;

        protected OnlineBaseStreamer(BaseListener serverListener, CancellationTokenSource tokenSource, MarshalStartNodeOnlineInfo streamerInfo) : base(serverListener, tokenSource)
        {
            // A null info, device or channel fails here, before any field depends on them.
            ExceptionHelper.ThrowIfArgumentIsNull(streamerInfo, "streamerInfo");
            ExceptionHelper.ThrowIfArgumentIsNull(streamerInfo.Device, "Device");
            ExceptionHelper.ThrowIfArgumentIsNull(streamerInfo.Channel, "Channel");
            _streamerInfo = streamerInfo;
            _vendorId = streamerInfo.Device.VendorId;
            _streamStartInfo = streamerInfo.Device.ToStartStreamInfo(streamerInfo.Channel.ChannelNumber, _streamerInfo.StreamType, streamerInfo.Channel.IsEnableAudio);
            Channel = streamerInfo.Channel.Guid;
            _streamObserverProxy = new StreamObserverProxy();
            _streamObserverProxy.OnReceiveNewFrame += StreamObserverProxy_OnReceiveNewFrame;
        }

        //внутреннй метод начала работы потока  в нем запускает устройство мометодом startstream , его работа может быть не моментальной, они могут занимать значительное время нужно
        //это время определить
        protected override void StartInternal()
        {
            // The listener is started before the device stream, so frames have somewhere to go as
            // soon as they arrive.
            _serverListener.Start();
            StartStreamResult result =_vendor.StartStream(_vendorId, _streamStartInfo, _streamObserverProxy, _tokenSource);
            if (result.ExecuteResult.IsSuccess == false)
            {
                // On failure the streamer is stopped first, so the proxy and listener are
                // released. The exception message carries the channel name and the vendor's error.
                Stop();
                throw new BusinessLogicException(String.Format(Resource.OnlineBaseStreamer_ChannelThreadNotStart, _streamerInfo.Channel.Name, result.ExecuteResult.Error));
            }
        }
        //в этом способе мы просто останавливаем сервер указанный в качестве транслятора
        protected override void StopInternal()
        {
            try
            {
                // The frame handler is detached before the device stream stops, so late frames are
                // not forwarded to a listener being torn down.
                DisposeStreamObserverProxy();
                StopNewFrameData();
                _serverListener.Stop();
                _serverListener.Dispose();
            }
            finally
            {
                // The flag is reset even if stopping the stream or the listener throws.
                _isStarting = false;
            }
        }
        //переход по типу потока, есть два потока прямой и субпоток имеет пониженное разрешение и скорость онлайн стрима зависит от данного метода
        public override void ChangeStream(MarshalStreamTypes streamType)
        {
            var info = _streamStartInfo.StreamInfo;
            // The stream type is converted by its numeric value. The channel number and sound flag
            // are kept from the current stream.
            StreamInfo newStreamInfo = new StreamInfo(info.ChannelNumber, (PluginCore.Enums.StreamTypes)streamType, info.IsEnableSound);

            var startStreamInfo = new StartStreamInfo(_streamStartInfo.DeviceInfo, newStreamInfo);

            //если переход удался
            StartStreamResult result = _vendor.StartStream(_vendorId, startStreamInfo, _streamObserverProxy, _tokenSource);
            // If the switch fails, the method returns without error and the old stream keeps
            // sending.
            if (result.ExecuteResult.IsSuccess == false)
            {
                return;
            }

            // This runs before _streamStartInfo is replaced, so it stops the old stream type and
            // not the one just started.
            StopNewFrameData();
            _streamStartInfo = startStreamInfo;
        }
        //переопределенный внутренний метод остановки стримера
        protected override void DisposeInternal()
        {
            // Disposing goes through Stop, so cleanup follows the same path as an explicit stop.
            Stop();
        }

        //метод остановки воспроизведения нового кадра от устройства
        private void StopNewFrameData()
        {
            StopStreamInfo stopStreamInfo = new StopStreamInfo(_streamStartInfo.DeviceInfo, _streamStartInfo.StreamInfo);
            // The stop call gets no token, so it is not tied to the streamer's cancellation.
            _vendor.StopStream(_vendorId, stopStreamInfo, _streamObserverProxy, null);
        }

        //обработчик события от устройства , что поступил новый кадр
        private void StreamObserverProxy_OnReceiveNewFrame(object sender, ReceiveNewFrameEventArgs e)
        {
            ReceiveNewFrame(e.Buffer);
        }

        //внутренний метод обработки пришедшего нового кадра от устройства
        private void ReceiveNewFrame(byte[] buffer)
        {
            if (!_isStarted)
            {
                // A frame that arrives before the streamer is started, or after it has stopped,
                // throws back into the proxy's caller instead of reaching the listener.
                throw new System.Runtime.Remoting.RemotingException();
            }
            if (!_isStarting)
            {
                _isStarting = true;
            }
            _serverListener.NewFrameData(buffer);
        }
        //очистка ресурсов
        private void DisposeStreamObserverProxy()
        {
            try
            {
                // Errors while detaching are swallowed so that StopInternal can go on to stop the
                // stream and listener.
                _streamObserverProxy.OnReceiveNewFrame -= StreamObserverProxy_OnReceiveNewFrame;
            }
            catch
            {
            }
        }
    }
}
