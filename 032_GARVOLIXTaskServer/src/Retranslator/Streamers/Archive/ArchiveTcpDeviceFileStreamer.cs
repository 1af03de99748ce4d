/*
 * Replays a record stored on a device to one TCP client. It listens on the retranslator's
 * configured IP and waits for a client. When the client connects, it asks the vendor factory to
 * start playback of the record on the device. The start time is the record's start plus the
 * requested position, and playback runs to the record's end. Frames come back through an observer
 * proxy and are pushed to the listener unchanged. Speed changes and the final stop request are
 * sent to the device with the stream guid. That guid is learned only when the asynchronous start
 * completes.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.PluginCore.Info.DeviceRecords;
using GARVOLIX.PluginCore.Info.Streams.Observers;
using GARVOLIX.PluginCore.Results.DeviceRecords;
using GARVOLIX.PluginCore.Results.DeviceRecords.Observers;
using GARVOLIX.TaskServer.BusinessLogic.Helpers;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Domains.Factory;
using GARVOLIX.TaskServer.Retranslator.Listeners.Tcp;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.Retranslator.Streamers.Archive
{
    //стример с устройства для проигрывания записи 
    internal sealed class ArchiveTcpDeviceFileStreamer : FileBaseStreamer
    {
        private readonly MarshalDevice _device;
        private readonly MarshalChannel _channel;
        private readonly MarshalDeviceRecord _record;
        /// <summary>
        /// Offset into the record that is added to the record's StartTime to get the moment
        /// playback begins.
        /// </summary>
        private readonly TimeSpan _positon;
        private readonly IVendorFactory _vendorFactory;
        /// <summary>
        /// Filled by the continuation of the start task and stays at its default until then. Speed
        /// or stop calls made earlier send that default value.
        /// </summary>
        private Guid _guidStream;
        private readonly OnlineRecordStreamObserverProxy _streamObserverProxy;

        public ArchiveTcpDeviceFileStreamer(MarshalDevice device, MarshalChannel channel, MarshalDeviceRecord record, TimeSpan positon, 
            System.Threading.CancellationTokenSource tokenSource) : 
            base(new TcpServerListener(
                ServerNodeParameters.Instance.CurrentServer.ConfigRetranslator.IP, 0, tokenSource, false), tokenSource)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(device, "device");
            ExceptionHelper.ThrowIfArgumentIsNull(channel, "channel");
            ExceptionHelper.ThrowIfArgumentIsNull(record, "record");
            _device = device;
            _channel = channel;
            _record = record;
            _positon = positon;
            _vendorFactory = IoCServiceServer.Instance.Get<IVendorFactory>();
            // The proxy is handed to the device playback. Its frame handler stays attached until
            // DisposeInternal or StopPlayBack detaches it.
            _streamObserverProxy = new OnlineRecordStreamObserverProxy();
            _streamObserverProxy.OnReceiveNewFrame += OnlineRecordStreamObserverProxy_OnReceiveNewFrame;
            _streamObserverProxy.OnProgressReceive += OnlineRecordStreamObserverProxy_OnProgressReceive;
        }
        //после подключения клиента
        protected override void ClientConnected()
        {
            // Device playback is started only after a client is connected, so the first frames
            // already have a receiver.
            SeekInternal(_record);
        }

        //увеличить скорость
        public override void IncreaseSpeed()
        {
            // Both public speed methods go to the private IncreaseSpeed, and the flag selects the
            // direction.
            IncreaseSpeed(true);
        }

        //уменьшить скорость
        public override void DecreaseSpeed()
        {
            IncreaseSpeed(false);
        }
        //внутренный дисопзал
        protected override void DisposeInternal()
        {
            // Detaching the handlers stops the proxy from calling into this streamer after it is
            // disposed. StopPlayBack detaches them too.
            if (_streamObserverProxy != null)
            {
                _streamObserverProxy.OnReceiveNewFrame -= OnlineRecordStreamObserverProxy_OnReceiveNewFrame;
                _streamObserverProxy.OnProgressReceive -= OnlineRecordStreamObserverProxy_OnProgressReceive; }
            
            base.DisposeInternal();
        }
        //внутренний метод старта воспроизведения записи
        private void SeekInternal(MarshalDeviceRecord record)
        {
            try
            {
                // Example: a record starting at 10:00:00 with a position of 5 minutes is requested
                // from 10:05:00 until the record's EndTime.
                StartDeviceOnlineRecordInfo info = _device.ToStartDeviceOnlineRecordInfo(_channel.ChannelNumber, GetStartDate(), record.EndTime);
                var task = _vendorFactory.DeviceOnlineRecordAsync(_device.VendorId, info, _streamObserverProxy, _tokenSource);
                // The continuation runs later, outside this try. The catch below only sees errors
                // raised while building the request or starting the call.
                task.ContinueWith(task1 => _guidStream = task1.Result.GuidStream);
            }
            catch(Exception e)
            {
                Logger.Error(e.Message);
                Logger.Error(e.StackTrace);
                // A failed start cancels the token and detaches the handlers, so the connected
                // client receives nothing more.
                StopPlayBack();
            }
        }
        //остановить стример
        protected override void StopInternal()
        {
            StopPlayBack();
            base.StopInternal();
        }
        //внутренний метод остановки воспороизведения на устройстве
        private void StopPlayBack()
        {
            try
            {
                // The shared token source is cancelled and disposed only once. If it is already
                // cancelled, both steps are skipped.
                if (_tokenSource != null && !_tokenSource.IsCancellationRequested)
                {
                    _tokenSource.Cancel();
                    _tokenSource.Dispose();
                }
                StopDeviceOnlineRecordInfo info = _device.ToStopDeviceOnlineRecordInfo(_channel.ChannelNumber, GetStartDate(), _record.EndTime, _guidStream);
                // The stop request carries no token and is not awaited, so this method returns
                // before the device confirms.
                _vendorFactory.DeviceOnlineRecordStopAsync(_device.VendorId, info, null);
            }
            finally
            {
                // The handlers are removed even if building or sending the stop request throws.
                _streamObserverProxy.OnReceiveNewFrame -= OnlineRecordStreamObserverProxy_OnReceiveNewFrame;     //отключаемся от обработчика нового пришедшего кадра
                _streamObserverProxy.OnProgressReceive -= OnlineRecordStreamObserverProxy_OnProgressReceive;
            }
        }

        //внутренний метод для изменения скорости проигрывания на устройстве
        private void IncreaseSpeed(bool isIncrease)
        {
            // The request is not awaited. The device gets the stream guid and the direction, and
            // each call is a single step up or down.
            SpeedDeviceOnlineRecordInfo info = _device.ToSpeedeviceOnlineRecordInfo(_channel.ChannelNumber, GetStartDate(), _record.EndTime, _guidStream, isIncrease);
            _vendorFactory.DeviceOnlineRecordSpeedAsync(_device.VendorId, info, _tokenSource);
        }
        //получить настоящую дата начала реплея
        private DateTime GetStartDate()
        {
            return _record.StartTime.Add(_positon);
        }
        //обработчик от устройства с новым кадром
        private void OnlineRecordStreamObserverProxy_OnReceiveNewFrame(object sender, ReceiveNewFrameEventArgs e)
        {
            // Each device frame is forwarded to the TCP listener as it arrives, with no buffering
            // here.
            _serverListener.NewFrameData(e.Buffer);
        }

        //обработчик события прогресса проигрывания записи
        private void OnlineRecordStreamObserverProxy_OnProgressReceive(object sender, ProgressReceiveEventArgs e)
        {
        }

        //переопределение метода Equals
        public override bool Equals(object obj)
        {
            var other = obj as ArchiveTcpDeviceFileStreamer;
            if (other == null)
            {
                return false;
            }
            // Two streamers are equal when they replay the same record guid. The `as` check makes
            // streamers of any other type unequal.
            return _record.Guid == other._record.Guid;
        }

        //переопределение метода GetHashCode
        public override int GetHashCode()
        {
            return _record.GetHashCode() ^ GetType().GetHashCode();
        }
    }
}
