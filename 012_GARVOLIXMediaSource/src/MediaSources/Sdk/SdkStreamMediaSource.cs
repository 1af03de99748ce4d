/*
 * Plays a vendor SDK stream by pushing frame buffers from the device stream into a native player
 * that draws into the window handle. The player is created on a background task for the device's
 * vendor type and released in a continuation of that task. _freeToCreate keeps a new creation from
 * starting until the previous close has finished. StartGettingDataFromStream subscribes to
 * NewFrameData at most once. Each frame is copied into a managed array when needed and handed to
 * the player if it accepts passive input. ClosePlayer unsubscribes first, so no new frame is
 * forwarded once closing begins.
 */
using System;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MediaSource.MediaSources.Args;
using GARVOLIX.MediaSource.MediaSources.Proxy;
using GARVOLIX.MediaSource.MediaSources.RetranslatorStreams;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.MediaSource.MediaSources.Sdk
{
    using Task = System.Threading.Tasks.Task;
    /// <summary>
    /// Реализует логику проигрывания sdk потока 
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext = false)]
    internal class SdkStreamMediaSource : BaseStreamMediaSource, ISdkStreamMediaSource
    {
        /// <summary>
        /// Read once in the constructor. It selects the player type and is also passed to Open as
        /// the vendor id.
        /// </summary>
        private readonly int _deviceVendorType;
        /// <summary>
        /// Keeps the frame handler from being subscribed or removed twice.
        /// </summary>
        private bool _inputDataStarted;
        private readonly ManualResetEventSlim _freeToCreate = new ManualResetEventSlim(true);

        public SdkStreamMediaSource(IRetranslatorStream deviceStream, int userData = 0) : base(deviceStream, userData)
        {
            _deviceVendorType = DeviceStream.DeviceVendorType;
        }

        /// <summary>
        /// A frame arriving while the source is started but has no player first triggers a reopen
        /// and Play, then is forwarded anyway.
        /// </summary>
        private void DeviceStream_NewFrameData(object sender, FrameDataEventArgs e)
        {
            if (_isStarted && _player == null)
            {
                GoToOpeningState(CurrentState);
                Play();
            }
            try
            {
                SendStreamData(e);
            }
            catch (Exception)
            {
                // Any failure to forward a frame moves the current state to the error state.
                GoToProcErrorState(CurrentState);
            }
        }

        /// <summary>
        /// Создание плеера проигрывания потока
        /// Реальное создание плеера выполняется в потоке
        /// </summary>
        /// <returns></returns>
        private Task CreateNativePlayer()
        {
            // A new cancellation source for each creation; CloseNativePlayer cancels the one
            // stored last.
            _createPlayerTaskCancellationTokenSource = new CancellationTokenSource();
            var token = _createPlayerTaskCancellationTokenSource.Token;

            Logger.Debug("{0} CreateNativePlayer freeToCreate={1}, current player {2}", _userData, _freeToCreate.IsSet, _player != null ? _player.PlayerId : "is null");
            // Blocks the caller until the previous close has freed the slot, then claims it on the
            // next line.
            _freeToCreate.Wait(token);
            _freeToCreate.Reset();

            Logger.Debug("{0} CreateNativePlayer starting task", _userData);

            _createPlayerTask = Task.Factory.StartNew(() =>
            {
                // The stored vendor type is cast to MarshalVendor to choose the player kind.
                _player = NativePlayerManagerSingleton.Instance.GetPlayer((MarshalVendor)_deviceVendorType, new InstanceContext(_connectionLostHandler));
                if (_player == null)
                {
                    // The slot is freed before throwing, since there is no player to release. The
                    // faulted task sends OpeningState to the error state.
                    _freeToCreate.Set();
                    throw new PlayerException(Resource.ErrorCreatingPlayer);
                }
                // A close that arrives after the player was obtained skips Open; the close
                // continuation then releases the player.
                if (_createPlayerTaskCancellationTokenSource.IsCancellationRequested)
                    return;

                // checked makes a vendor type outside 0..65535 throw OverflowException, which
                // faults the task. No link is passed because frames arrive through InputData.
                _player.Open(checked((ushort) _deviceVendorType), 0, null, 5000, _windowHandle.ToInt32(), 1, 0, 0, 0);
            }, token);
            return _createPlayerTask;
        }

        private Task CloseNativePlayer()
        {
            // Cancels a creation that has not yet reached Open; an Open already running is not
            // interrupted.
            _createPlayerTaskCancellationTokenSource.Cancel();

            Logger.Debug("{2} CloseNativePlayer before task continuation {0}. createPlayerTask status is {1}", _player != null ? _player.PlayerId : "Player is null", _createPlayerTask.Status, _userData);
            // Runs after creation completes, faults or is cancelled, so the release never overlaps
            // the task that assigns _player.
            return _createPlayerTask.ContinueWith((task) =>
                                                      {
                                                          Logger.Debug("{1} CloseNativePlayer in task continuation {0}", _player != null ? _player.PlayerId : "Player is null", _userData);
                                                          if (_player == null)
                                                          {
                                                              _freeToCreate.Set();
                                                              return;
                                                          }
                                                              
                                                          try
                                                          {
                                                              Logger.Debug("{1} CloseNativePlayer releasing {0}", _player != null ? _player.PlayerId : "Player is null", _userData);
                                                              NativePlayerManagerSingleton.Instance.ReleasePlayer(_player);
                                                          }
                                                          catch (Exception ex)
                                                          {
                                                              Logger.Debug("{0} CloseNativePlayer  task continuation got exception {1}. Exception: {2}", _userData, _player != null ? _player.PlayerId : "Player is null", ex.Message);
                                                              // The rethrow faults the returned task after finally
                                                              // has run.
                                                              throw;
                                                          }
                                                          finally
                                                          {
                                                              Logger.Debug("{0} CloseNativePlayer task finished {1}", _userData, _player != null ? _player.PlayerId : "Player is null");
                                                              // Cleared in finally, whether or not the release
                                                              // succeeded, and then the slot is freed for the next
                                                              // creation.
                                                              _player = null;
                                                              _freeToCreate.Set();
                                                          }
                                                      });
        }

        public override void StartGettingDataFromStream()
        {
            // Subscribes only once, even when playing is entered repeatedly.
            if (!_inputDataStarted && DeviceStream != null)
            {
                DeviceStream.NewFrameData += DeviceStream_NewFrameData;
                _inputDataStarted = true;
            }         
        }

        public override void StopGettingDataFromStream()
        {
            if (_inputDataStarted && DeviceStream != null)
            {
                DeviceStream.NewFrameData -= DeviceStream_NewFrameData;
                _inputDataStarted = false;
            }
        }

        public override Task CreatePlayer()
        {
            return CreateNativePlayer();
        }

        public override Task ClosePlayer()
        {
            // Unsubscribes before the release so that new frames are no longer forwarded to the
            // player being closed.
            StopGettingDataFromStream();
            return CloseNativePlayer();
        }


        protected override void SetStreamStatus(TaskClient.Perimeters.StreamStatus newStatus)
        {
            //do nothing
        }

        /// <summary>
        /// Вызов события рестарта
        /// </summary>
        public override void RaiseNeedRestart()
        {
            //do nothing
        }

        public bool ChangeStreamType(MarshalStreamTypes streamType, CancellationToken token)
        {
            if (_player == null) return false;
            string url;
            var result = DeviceStream.ChangeStreamType(streamType, token, out url);
            if (!result) return false;
            // Unlike the RTSP source, the URL is not stored; it goes to the player exactly as the
            // device returned it.
            result = _player.ChangeStreamType(url);
            return result;
        }

        public event EventHandler NeedRestart;

        public bool Equals(IMediaSource other)
        {
            return (object)this == other;
        }

        ~SdkStreamMediaSource()
        {
            Dispose();
        }
        
        protected void SendStreamData(FrameDataEventArgs e)
        {
            byte[] messageBody;

            // A managed buffer is used as is. Otherwise BufferSize bytes are copied from the
            // unmanaged pointer; for example, 4096 gives a 4096-byte array.
            if (e.ManagedBuffer != null)
                messageBody = e.ManagedBuffer;
            else
            {
                messageBody = new byte[e.BufferSize];
                System.Runtime.InteropServices.Marshal.Copy(e.Buffer, messageBody, 0, (int)e.BufferSize);
            }

            // Only players implementing IHwndPassivePlayer take pushed data; for any other player
            // the frame is dropped.
            var passivePlayer = _player as PlayerServiceAPI.IHwndPassivePlayer;
            if (passivePlayer != null)
            {
                passivePlayer.InputData(messageBody);
            }
        }

        /// <summary>
        /// Установка пропорций окна проигрывания потока
        /// </summary>
        /// <param name="isOriginal"></param>
        public void SetAspectRatio(bool isOriginal)
        {
            // The stored flag and the current state's aspect ratio are updated together under
            // _lockObject.
            lock (_lockObject)
            {
                _originalAspectRatio = isOriginal;
                CurrentState.SetAspectRatio(isOriginal);
            }
        }
    }
}
