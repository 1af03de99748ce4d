/*
 * Runs one channel's recording on a dedicated background thread. StartAsync creates that thread;
 * it subscribes to the channel's stream and loops once per CheckInterval, or sooner when woken.
 * Each pass applies a pending restart, asks the subclass whether data still arrives, and rolls
 * over to a new package once the file reaches RecordingPacketSize. Subclasses supply the stream
 * steps, while this class owns the output stream (a buffer in front of a file stream), package
 * open and close, and the file events. RestartAsync and Stop only record a request and signal
 * _wakeUp, and the worker does the work. Dispose stops first, then frees the subclass's resources,
 * the stream and the event.
 */
using System;
using System.Threading;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.PluginCore.Info.Streams;
using GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces;
using GARVOLIX.TaskServer.ArchiveService.Recording.Interfaces;
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingParams;
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingStrategy.DestinationStreams;
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingStrategy.EventArgs;
using GARVOLIX.TaskServer.ArchiveService.RecordingLogger.Interfaces;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.TaskServer.ArchiveService.Recording.RecordingStrategy
{
    /// <summary>
    ///     Базовая стратегия пакетной записи канала: поток данных (SDK или RTSP) пишется в файлы-пакеты
    ///     (с предзаписью в циклический буфер), пакет сменяется по достижении размера, поток перезапускается,
    ///     когда данные перестают поступать.
    /// </summary>
    internal abstract class RecordingPackageAbstractStrategy : RecordingObject, IRecordingPackageStrategy
    {
        #region Fields

        /// <summary>
        ///     Интервал проверки поступления данных и размера пакета.
        /// </summary>
        private static readonly TimeSpan CheckInterval = TimeSpan.FromSeconds(1);

        /// <summary>
        /// _lockWorker guards _worker, _restartChannel and the setting of _isStopped. _lockPackage
        /// makes opening and closing a package mutually exclusive.
        /// </summary>
        private readonly object _lockWorker = new object();
        private readonly object _lockPackage = new object();
        /// <summary>
        /// Set by RestartAsync and Stop to cut the worker's wait short. Run resets it after every
        /// wait.
        /// </summary>
        private readonly ManualResetEventSlim _wakeUp = new ManualResetEventSlim(false);
        private readonly MarshalRecordFolder _folder;
        private readonly IArchiveCleanerManager _archiveCleanerManager;

        private Thread _worker;
        /// <summary>
        /// Set only by Stop and never cleared. It ends the worker loop and makes
        /// WriteToOutputStream drop frames.
        /// </summary>
        private volatile bool _isStopped;
        /// <summary>
        /// A channel handed from RestartAsync to the worker. TakeRestartChannel reads and clears it
        /// under _lockWorker.
        /// </summary>
        private MarshalChannel _restartChannel;

        protected readonly IRecordingLoggerImp _loggerImp;
        protected readonly CancellationTokenSource _tokenSource;
        protected readonly IBufferDestionationStream _outputStream;
        protected MarshalChannel _channel;

        protected volatile bool _isStopping;
        protected volatile bool _isNeedReadParameters;
        protected volatile bool _isNeedCreateFile;
        /// <summary>
        /// Reset on every written frame, on package open and on stream start.
        /// </summary>
        protected DateTime _lastWriteFrameDate = DateTime.Now;

        #endregion

        #region Constructor

        protected RecordingPackageAbstractStrategy(RecordingPackageStrategyParams strategyParams)
        {
            Id = Guid.NewGuid();
            _channel = strategyParams.Channel;
            _folder = strategyParams.Folder;
            _loggerImp = strategyParams.LoggerImp;
            _tokenSource = strategyParams.TokenSource;
            _archiveCleanerManager = strategyParams.ArchiveCleanerManager;
            IsWriteConstantly = strategyParams.NeedConstantRecord;

            // The file stream writes into the folder's path with the record buffer size from the
            // server parameters.
            var fileStream = new FileDestionationStream(_folder.Path, _loggerImp, _channel,
                ServerNodeParameters.Instance.ServerParameters.RecordService_RecordThread_RecordBufferSize);
            // A pre-record size of zero or less uses the buffer stream's constructor without a
            // size.
            var bufferSize = _channel.PreRecordSettings.BufferSizeByte;
            _outputStream = bufferSize > 0
                ? new BufferDestionationStream(_loggerImp, fileStream, strategyParams.IsUseBuffer, bufferSize)
                : new BufferDestionationStream(_loggerImp, fileStream, strategyParams.IsUseBuffer);
        }

        #endregion

        #region IRecordingPackageStrategy

        public Guid Id { get; private set; }

        public bool IsRecording { get; protected set; }

        public bool IsError { get; protected set; }

        public string Path
        {
            get { return _outputStream.Path; }
        }

        public bool IsUseBuffer
        {
            get { return _outputStream.IsUseBuffer; }
        }

        public bool IsWriteConstantly { get; set; }

        public bool IsWriteEvent { get; set; }

        public event EventHandler<RecordThreadStateChangedEventArgs> OnRecordThreadStateChanged;

        public event EventHandler<RecordParamsChangedEventArgs> OnRecordThreadParamsChanged;

        public event EventHandler<RecordStartedEventArgs> OnRecordStartedChanged;

        public void StartAsync()
        {
            lock (_lockWorker)
            {
                // _worker is never cleared, so only the first call starts a thread. Later calls
                // are no-ops, even after that thread has ended.
                if (_worker != null)
                {
                    return;
                }

                WriteMessage(Resource.RecordingPackageAbstractStrategy_StrategyId, Id, _channel.Name);
                _worker = new Thread(Run)
                {
                    IsBackground = true,
                    Name = string.Format("RecordingPackageStrategy {0}, channel {1}", Id, _channel.Guid)
                };
                _worker.Start();
            }
        }

        public void RestartAsync(MarshalChannel mChannel)
        {
            lock (_lockWorker)
            {
                WriteMessage(Resource.RecordingPackageAbstractStrategy_RestartStrategy, Id, mChannel.Name);
                // Before StartAsync there is no worker, so the new channel is just stored and the
                // first StartStream subscribes to it.
                if (_worker == null)
                {
                    _channel = mChannel;
                    return;
                }

                // Поток записи сам остановит текущий поток данных и запустит его заново с новым каналом.
                _restartChannel = mChannel;
                // If several restarts arrive before the worker runs, only the last channel is
                // applied. The Set wakes the worker instead of letting it sit out CheckInterval.
                _wakeUp.Set();
            }
        }

        public void Stop()
        {
            Thread worker;
            lock (_lockWorker)
            {
                _isStopped = true;
                _wakeUp.Set();
                worker = _worker;
            }

            // Skipping the join on the worker thread itself avoids waiting on its own end. The
            // wait is bounded: for a timeout of 10 s, Stop returns after at most 15 s, even if the
            // worker is still running.
            if (worker != null && worker != Thread.CurrentThread)
            {
                worker.Join(TimeSpan.FromSeconds(GetTimeout() + 5));
            }
        }

        public void EnableBuffer(int maxSize)
        {
            // The size is set before buffering is switched on, so buffering starts with the new
            // limit.
            _outputStream.SetBuffer(maxSize);
            _outputStream.IsUseBuffer = true;
        }

        public void DisableBuffer()
        {
            _outputStream.IsUseBuffer = false;
        }

        public abstract void StartFlush(DateTime dateStartEvent, bool writeOnDisk = true);

        public abstract void StopFlush();

        public void SetStreamType(MarshalStreamTypes streamType)
        {
            // The channel object is changed in place and then put through a normal restart, so the
            // worker resubscribes with the new stream type.
            _channel.RecordSettings.RecordStreamType = (int) streamType;
            RestartAsync(_channel);
        }

        #endregion

        #region Strategy steps

        /// <summary>
        ///     Подписка на поток данных канала.
        /// </summary>
        protected abstract StartStreamInfo StartNewStream(MarshalChannel mChannel);

        /// <summary>
        ///     Отписка от потока данных канала.
        /// </summary>
        protected abstract void StopCurrentStream(MarshalChannel mChannel, StartStreamInfo startStreamInfo = null);

        /// <summary>
        ///     Проверка поступления данных: продолжать запись или перезапустить поток.
        /// </summary>
        protected abstract StateCheckRecording CheckCustomWaitDataGetting(MarshalChannel mChannel,
            StartStreamInfo startStreamInfo, CancellationToken token, DateTime now);

        /// <summary>
        ///     Чтение параметров потока (частота кадров, кодирование) для только что созданного файла.
        /// </summary>
        protected abstract void ReadRecordingThreadParameters(string pathToFile, DateTime startTime);

        /// <summary>
        ///     Переход к новому пакету по достижении размера пакета.
        /// </summary>
        protected abstract void ContinueWriteNewPackage(MarshalChannel mChannel);

        /// <summary>
        ///     Время ожидания данных, секунды.
        /// </summary>
        protected abstract int GetTimeout();

        /// <summary>
        ///     Пауза перед повторным запуском потока.
        /// </summary>
        protected virtual void TimeoutBeforeStarted()
        {
            WriteMessage(Resource.RecordingPackageAbstractStrategy_RecordingSuspended, _channel.Name, GetTimeout());
            // Returns early if the token is cancelled, without throwing.
            _tokenSource.Token.WaitHandle.WaitOne(TimeSpan.FromSeconds(GetTimeout()));
        }

        /// <summary>
        ///     Увеличение времени ожидания после неудачи; по умолчанию время ожидания постоянно.
        /// </summary>
        protected virtual void IncrementalTimeout()
        {
            WriteMessage(Resource.RecordingPackageAbstractStrategy_RestartStrategy, Id, GetTimeout());
        }

        /// <summary>
        ///     Освобождение ресурсов конкретной стратегии.
        /// </summary>
        protected virtual void DisposeInternal()
        {
            WriteMessage(Resource.RecordingPackageAbstractStrategy_IdStrategyStopped, Id);
        }

        #endregion

        #region Packages

        /// <summary>
        ///     Открывает новый файл-пакет, если запись на диск нужна.
        /// </summary>
        /// <returns>true, если файл открыт (или уже был открыт).</returns>
        protected bool StartNewPackage(MarshalChannel mChannel)
        {
            lock (_lockPackage)
            {
                // A package that is already open counts as success, so repeated calls never open a
                // second file.
                if (_outputStream.IsFlushing)
                {
                    return true;
                }

                // Opened through the strategy's StartFlush, so an RTSP package begins with the header
                // packet that asked for it.
                var startDate = DateTime.Now;
                StartFlush(startDate, IsWriteConstantly || IsWriteEvent);
                // Whether a file is open is judged only by IsFlushing after StartFlush. When
                // writing to disk is off, nothing opens and the result is false.
                if (!_outputStream.IsFlushing)
                {
                    return false;
                }

                WriteMessage(Resource.RecordingPackageAbstractStrategy_NeedStartWritingPacketStream, mChannel.Name, _outputStream.Path);
                // The staleness clock restarts at open time, so the time before the first frame is
                // not counted.
                _lastWriteFrameDate = startDate;
                return true;
            }
        }

        /// <summary>
        ///     Закрывает текущий файл-пакет.
        /// </summary>
        protected void StopNewPackage()
        {
            lock (_lockPackage)
            {
                // With no open package this does nothing, so restart paths and Run's finally can
                // call it at any time.
                if (!_outputStream.IsFlushing)
                {
                    return;
                }

                WriteMessage(Resource.RecordingPackageAbstractStrategy_ChangingPacketFlow, _channel.Name, _outputStream.Path);
                StopFlush();
            }
        }

        protected void WriteToOutputStream(byte[] buffer)
        {
            // Once Stop has been called, frames are dropped and _lastWriteFrameDate no longer
            // moves.
            if (buffer == null || _isStopped)
            {
                return;
            }

            _outputStream.Write(buffer);
            _lastWriteFrameDate = DateTime.Now;
        }

        /// <summary>
        ///     Файл создан: сообщает менеджеру событий, запрашивает место под пакет у очистки архива и параметры потока.
        /// </summary>
        protected void ActionAfterCreateFile(MarshalChannel mChannel, string path, DateTime startDate)
        {
            var startedParams = new RecordingStartedParams(mChannel.Guid, mChannel.CoupledDevice.Vendor.Id, path,
                startDate, 0, MarshalEncodeModes.Unknown);
            var handler = OnRecordStartedChanged;
            if (handler != null)
            {
                handler(this, new RecordStartedEventArgs(true, startedParams));
            }

            // The cleaner is asked for room for one package of RecordingPacketSize in this folder
            // before the stream parameters are read.
            _archiveCleanerManager.StartAsync(_folder, mChannel.Guid, mChannel.RecordSettings.RecordingPacketSize);

            // The flag is set before ReadRecordingThreadParameters runs, so the subclass sees it
            // during that call.
            _isNeedReadParameters = true;
            ReadRecordingThreadParameters(path, startDate);
        }

        /// <summary>
        ///     Файл закрыт: сообщает менеджеру событий, прошел ли файл проверку после сохранения.
        /// </summary>
        protected void ActionAfterCloseFile(string path, bool afterSaveValidationPassed)
        {
            // Without a path there is no file to report, so no event is raised.
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            WriteMessage(Resource.RecordingPackageAbstractStrategy_RemoveFromQueueSetStop, path, afterSaveValidationPassed);
            var handler = OnRecordStartedChanged;
            if (handler != null)
            {
                handler(this, new RecordStartedEventArgs(false, new RecordingStartedParams(path, afterSaveValidationPassed)));
            }
        }

        protected void RaiseRecordThreadStateChanged(bool isRecording)
        {
            // IsRecording is updated before the handlers run, so they read the new state.
            IsRecording = isRecording;
            var handler = OnRecordThreadStateChanged;
            if (handler != null)
            {
                handler(this, new RecordThreadStateChangedEventArgs(isRecording, _channel));
            }
        }

        protected void RaiseOnRecordThreadParamsChanged(RecordingStartedParams recordingParams)
        {
            var handler = OnRecordThreadParamsChanged;
            if (handler != null)
            {
                handler(this, new RecordParamsChangedEventArgs(recordingParams));
            }
        }

        #endregion

        #region Messages

        protected void WriteMessage(string message, params object[] pars)
        {
            if (_loggerImp != null)
            {
                _loggerImp.Debug(message, pars);
            }
        }

        protected void SetErrorAndWriteMessage(string message, params object[] pars)
        {
            // IsError is set even when there is no logger. Only StartStream clears it.
            IsError = true;
            if (_loggerImp != null)
            {
                _loggerImp.Error(message, pars);
            }
        }

        #endregion

        #region Worker

        private void Run()
        {
            var token = _tokenSource.Token;
            StartStreamInfo startStreamInfo = null;
            try
            {
                WriteMessage(Resource.RecordingPackageAbstractStrategy_BeginningStartFlow, _channel.Name);
                // An exception here skips the loop, but finally still closes the package and calls
                // StopCurrentStream with a null startStreamInfo.
                startStreamInfo = StartStream();

                while (!_isStopped && !token.IsCancellationRequested)
                {
                    // The old package is closed and the old stream stopped before _channel is
                    // switched, so both are closed against the channel they were opened for.
                    var restartChannel = TakeRestartChannel();
                    if (restartChannel != null)
                    {
                        StopNewPackage();
                        StopCurrentStream(_channel, startStreamInfo);
                        _channel = restartChannel;
                        startStreamInfo = StartStream();
                    }

                    var state = CheckCustomWaitDataGetting(_channel, startStreamInfo, token, DateTime.Now);
                    if (state != StateCheckRecording.Continue)
                    {
                        WriteMessage(Resource.RecordingPackageAbstractStrategy_RestartStrategy, Id, state);
                        // Only NeedStartAndUnSubscribe closes the package. Any other state besides
                        // Continue restarts the stream and keeps the current file open.
                        if (state == StateCheckRecording.NeedStartAndUnSubscribe)
                        {
                            StopNewPackage();
                        }

                        StopCurrentStream(_channel, startStreamInfo);
                        startStreamInfo = StartStream();
                    }

                    CheckPackageSize();

                    // Returns on Set or timeout, or throws OperationCanceledException on
                    // cancellation, which is caught below. A Set that lands between Wait and Reset
                    // is lost, but the next pass reads _isStopped and _restartChannel anyway.
                    _wakeUp.Wait(CheckInterval, token);
                    _wakeUp.Reset();
                }
            }
            catch (OperationCanceledException)
            {
                WriteMessage(Resource.RecordingPackageAbstractStrategy_RecordingStrategyInterrupted, Id);
            }
            catch (Exception e)
            {
                // Any other exception ends the worker for good with IsError set, because
                // StartAsync will not start another thread.
                SetErrorAndWriteMessage(e.Message);
            }
            finally
            {
                // Always runs, so a stopped, cancelled or failed worker never leaves a file open
                // or a stream subscribed.
                StopNewPackage();
                StopCurrentStream(_channel, startStreamInfo);
                WriteMessage(Resource.RecordingPackageAbstractStrategy_IdStrategyStopped, Id);
            }
        }

        private StartStreamInfo StartStream()
        {
            IsError = false;
            _lastWriteFrameDate = DateTime.Now;
            // Recomputed on every stream start from the current recording flags.
            _isNeedCreateFile = IsWriteConstantly || IsWriteEvent;
            return StartNewStream(_channel);
        }

        private MarshalChannel TakeRestartChannel()
        {
            lock (_lockWorker)
            {
                var channel = _restartChannel;
                _restartChannel = null;
                return channel;
            }
        }

        private void CheckPackageSize()
        {
            var packetSize = _channel.RecordSettings.RecordingPacketSize;
            // A packet size of zero or less turns rollover off. With a size of 1000 and
            // CurrentSize at 1024, the subclass moves to a new package; at 999 it keeps writing.
            if (packetSize > 0 && _outputStream.IsFlushing && _outputStream.CurrentSize >= packetSize)
            {
                WriteMessage(Resource.RecordingPackageAbstractStrategy_PacketSizeReached, _channel.Name, _outputStream.CurrentSize);
                ContinueWriteNewPackage(_channel);
            }
        }

        #endregion

        protected override void DisposeObject()
        {
            // Stop runs first, so the worker has ended, or the join has timed out, before the
            // subclass's resources and the output stream are disposed.
            Stop();
            DisposeInternal();
            _outputStream.Dispose();
            _wakeUp.Dispose();
        }
    }
}
