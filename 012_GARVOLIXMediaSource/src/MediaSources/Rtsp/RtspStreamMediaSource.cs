/*
 * Plays an RTSP stream by having a native player open the device's RTSP link itself. No frame data
 * is pushed from this side, so the start and stop data hooks stay empty. CreatePlayer and
 * ClosePlayer are paired through _freeToCreate: creation waits until the previous close has
 * finished, then resets the event, and the close continuation sets it again once the player is
 * released. Creation runs on a background task whose cancellation source is shared with close. A
 * close issued during creation therefore cancels that task and releases whatever player it
 * obtained. Stream status reaches the device stream only when it is an RtspStreamStub.
 */
using System;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.Client;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MediaSource.MediaSources.Args;
using GARVOLIX.MediaSource.MediaSources.Proxy;
using GARVOLIX.MediaSource.MediaSources.RetranslatorStreams;
using GARVOLIX.Utils.Logger;
using GARVOLIX.TaskClient.Core;

namespace GARVOLIX.MediaSource.MediaSources.Rtsp
{
    using Task = System.Threading.Tasks.Task;
    /// <summary>
    /// Реализует логику проигрывания РТСП потока 
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext = false)]
    internal class RtspStreamMediaSource : BaseStreamMediaSource, IRtspStreamMediaSource
    {
        /// <summary>
        /// Link last opened or switched to. It is filled on the creation task and replaced by
        /// ChangeStreamType when that returns a non-empty URL.
        /// </summary>
        private string _rtspPath = string.Empty;
        /// <summary>
        /// Passed to Open as a flag: 1 when the device stream reports TCP as the RTSP protocol,
        /// otherwise 0, which is logged as udp.
        /// </summary>
        private int _tcpEnabled = 1;
        /// <summary>
        /// Value from DeviceStream.IsHardwareRender, handed to Open unchanged.
        /// </summary>
        private int _isHardwareRender = 0;
        /// <summary>
        /// Starts set so the first creation does not block. It stays reset while a player is being
        /// created or is alive, and is set again when creation finds no player or a close
        /// continuation ends.
        /// </summary>
        private readonly ManualResetEventSlim _freeToCreate = new ManualResetEventSlim(true);
        

        /// <summary>
        /// The native player pulls data from the RTSP link, so no frame handler is subscribed here.
        /// </summary>
        public override void StartGettingDataFromStream()
        {
            //do nothing
        }

        public override void StopGettingDataFromStream()
        {
            //do nothing
        }

        public string RtspPath
        {
            get
            {
                // Returns an empty string until the creation task has filled the link.
                return _rtspPath ?? string.Empty;
            }
        }

        public RtspStreamMediaSource(IRetranslatorStream deviceStream, int userData = 0) : base(deviceStream, userData)
        {
        }
        
        /// <summary>
        /// Создание плеера проигрывания потока
        /// Реальное создание плеера выполняется в потоке
        /// </summary>
        /// <returns></returns>
        private Task CreateNativePlayer()
        {
            // A new source for each creation. CloseNativePlayer cancels whichever instance is
            // stored last, so a close affects only the latest creation.
            _createPlayerTaskCancellationTokenSource = new CancellationTokenSource();
            var token = _createPlayerTaskCancellationTokenSource.Token;

            Logger.Debug("{0} CreateNativePlayer freeToCreate={1}, current player {2}", _userData, _freeToCreate.IsSet, _player != null ? _player.PlayerId : "is null");
            // Blocks the calling thread until the previous close has set the event. If this source
            // is cancelled meanwhile, Wait throws OperationCanceledException.
            _freeToCreate.Wait(token);
            // Claims the slot for this creation until the player is released or creation fails.
            _freeToCreate.Reset();

            Logger.Debug("{0} CreateNativePlayer starting task", _userData);

            // Device queries, player lookup and Open run on the worker, not on the caller. A token
            // cancelled before the task starts leaves the task cancelled without running the body.
            _createPlayerTask = Task.Factory.StartNew(() => {
                _rtspPath = DeviceStream.GetRtspLinkForStream();
                _tcpEnabled = DeviceStream.GetRtspConnectionProtocol() == System.Net.Sockets.ProtocolType.Tcp ? 1 : 0;
                _isHardwareRender = DeviceStream.IsHardwareRender();
                _player = NativePlayerManagerSingleton.Instance.GetPlayer(MarshalVendor.Rtsp, new InstanceContext(_connectionLostHandler));
                // The event is set before throwing because no player exists for the close
                // continuation to release. The faulted task sends OpeningState to the error state.
                if (_player == null)
                {
                    _freeToCreate.Set();
                    throw new PlayerException(Resource.ErrorCreatingPlayer);
                }
                // A close that arrives after the player was obtained skips Open. The player stays
                // in _player so the close continuation can release it.
                if (_createPlayerTaskCancellationTokenSource.IsCancellationRequested)
                    return;

                int probeSize = ClientParameters.FFmpegProbeSize;
                int analyzeDuration = ClientParameters.FFmpegAnalyzeDuration;
                var sw = new System.Diagnostics.Stopwatch();
                sw.Start();
                // Open is timed and logged with probe size, analyze duration and transport so that
                // slow connects can be traced.
                _player.Open((ushort)MarshalVendor.Rtsp.Id, 0, _rtspPath, 5000, _windowHandle.ToInt32(), _tcpEnabled, _isHardwareRender, probeSize, analyzeDuration);
                sw.Stop();
                Logger.Debug("_player.Open took {0} ms with params: probesize={1} bytes; analyzeduration={2} us; transport={3}", sw.ElapsedMilliseconds, probeSize, analyzeDuration, _tcpEnabled == 1 ? "tcp" : "udp");
            }, token);
            return _createPlayerTask;
        }




        private Task CloseNativePlayer()
        {
            // Null when no creation has started. Nothing is closed then, and the caller gets null
            // instead of a task.
            if (_createPlayerTaskCancellationTokenSource != null)
            {
                // Stops a creation that is still waiting or has not reached Open. An Open already
                // running is not interrupted.
                _createPlayerTaskCancellationTokenSource.Cancel();

                Logger.Debug("{2} CloseNativePlayer before task continuation {0}. createPlayerTask status is {1}", _player != null ? _player.PlayerId : "Player is null", _createPlayerTask.Status, _userData);
                // The continuation runs after creation completes, faults or is cancelled, so the
                // release never overlaps the task that assigns _player.
                return _createPlayerTask.ContinueWith((task) =>
                {
                    
                    Logger.Debug("{1} CloseNativePlayer in task continuation {0}", _player != null ? _player.PlayerId : "Player is null", _userData);
                    // No player was obtained, so there is nothing to release; the slot is simply
                    // freed.
                    if (_player == null)
                    {
                        _freeToCreate.Set();
                        return;
                    }

                    try
                    {
                        Logger.Debug("{1} CloseNativePlayer releasing {0}", _player != null ? _player.PlayerId : "Player is null", _userData);
                        NativePlayerManagerSingleton.Instance.ReleasePlayer(_player);
                        _player = null;
                    }
                    catch (Exception ex)
                    {
                        Logger.Debug("{0} CloseNativePlayer  task continuation got exception {1}. Exception: {2}", _userData, _player != null ? _player.PlayerId : "Player is null", ex.Message);
                        // Cleared on failure too, so no later close tries to release this player
                        // again. The rethrow faults the returned task.
                        _player = null;
                        throw;
                    }
                    finally
                    {
                        Logger.Debug("{0} CloseNativePlayer task finished {1}", _userData, _player != null ? _player.PlayerId : "Player is null");
                        // For a stub, the retranslator task is stopped after every close, whether
                        // or not the release succeeded.
                        var stub = DeviceStream as RtspStreamStub;
                        if (stub != null)
                        {
                            stub.StopRetranslatorTask();
                        }
                        // Set in finally, so the next CreateNativePlayer can proceed even when the
                        // release threw.
                        _freeToCreate.Set();
                    }
                });
            }
            else
                return null;
        }

        public override Task CreatePlayer()
        {
            return CreateNativePlayer();
        }

        public override Task ClosePlayer()
        {
            return CloseNativePlayer();
        }

        public override void Close()
        {
            // Inactive is pushed to the stub before the base close runs.
            SetStreamStatus(TaskClient.Perimeters.StreamStatus.Inactive);
            base.Close();
        }

        /// <summary>
        /// Установка пропорций окна проигрывания потока
        /// </summary>
        /// <param name="isOriginal"></param>
        public void SetAspectRatio(bool isOriginal)
        {
            //do nothing
        }

        /// <summary>
        /// Returns false when there is no player or the device refuses the change. The returned URL
        /// is stored only when non-empty, but the player is always asked to switch to it as
        /// returned.
        /// </summary>
        public bool ChangeStreamType(MarshalStreamTypes streamType, CancellationToken token)
        {
            if (_player == null) return false;
            string url;
            var result = DeviceStream.ChangeStreamType(streamType, token, out url);
            if (!result) return false;
            if (!string.IsNullOrEmpty(url))
                _rtspPath = url;
            result = _player.ChangeStreamType(url);
            return result;
        }

        public event EventHandler NeedRestart;

        public bool Equals(IMediaSource other)
        {
            // Reference equality only.
            return (object)this == other;
        }

        protected override void SetStreamStatus(TaskClient.Perimeters.StreamStatus newStatus)
        {
            // Only stubs carry a status; other device streams ignore it.
            var stub = DeviceStream as RtspStreamStub;
            if (stub != null)
            {
                stub.SetStatus(newStatus);
            }
        }

        ~RtspStreamMediaSource()
        {
            Dispose();
        }

        /// <summary>
        /// Вызов события рестарта
        /// </summary>
        public override void RaiseNeedRestart()
        {
            // Copied to a local so an unsubscribe between the check and the call cannot leave a
            // null handler.
            var restart = NeedRestart;
            if (restart != null)
            {
                restart(this, EventArgs.Empty);
            }
        }
    }
}
