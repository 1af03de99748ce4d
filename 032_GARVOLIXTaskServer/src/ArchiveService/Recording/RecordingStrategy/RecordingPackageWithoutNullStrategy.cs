/*
 * Records a stream package while adapting a wait timeout in seconds and throwing away package
 * files that stayed empty. The timeout starts at the configured value and resets to it on every
 * written frame. It grows by one, up to 60, when a stop finds a started recording with no frames,
 * or when the periodic check finds that frames stopped arriving. That check stops the recording
 * and marks it LostThread. Stops and failed starts then look at the record file and, if it has
 * zero length, delete it on a background task and queue its removal.
 */
using System;
using System.IO;
using System.Threading;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingParams;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.TaskServer.ArchiveService.Recording.RecordingStrategy
{
    /// <summary>
    /// Стратегия записи пакета, в которой нет пустых
    /// </summary>
    internal class RecordingPackageWithoutNullStrategy : RecordingPackageAbstractStrategy
    {
        /// <summary>
        /// Current wait in seconds. It is read by GetTimeout, the timeout check and the pre-start
        /// sleep, and changed by ResetTimeout, IncrementalTimeout and each frame write.
        /// </summary>
        private volatile int _timeout = 0;

        /// <summary>
        /// Set by ResetTimeout and cleared by IncrementalTimeout, so a reset after an increase
        /// applies again.
        /// </summary>
        private volatile bool _isResetTimeout = false;

        /// <summary>
        /// Configured base timeout, read once when the instance is created; every frame write
        /// restores _timeout to it.
        /// </summary>
        private readonly int _timeoutInit = ServerNodeParameters.Instance.ServerParameters.RecordService_Timeout;

        public RecordingPackageWithoutNullStrategy(RecordingPackageStrategyParams strategyParams)
            : base(strategyParams)
        {
            ResetTimeout();
        }

        /// <summary>
        /// A failing base start is swallowed: any empty file is removed and DateTime.Now is
        /// returned as the start date; the lock keeps concurrent starts from interleaving.
        /// </summary>
        protected override DateTime StartInternal(bool isSubscribeStream)
        {
            lock (_lockObjectStart)
            {
                try
                {
                    return base.StartInternal(isSubscribeStream);
                }
                catch (Exception)
                {
                    CheckAndRemoveNullPackage();
                }
                return DateTime.Now;
            }
        }

        protected override void StopInternal(DateTime stopDate, bool isUnsubscribeStream)
        {
            lock (_lockObjectStop)
            {
                // A started recording that never wrote a frame means the stream gave nothing, so
                // the next wait is one second longer; with a configured 10, two such stops give
                // 12.
                if (State == RecordingStrategyState.Started && _lastWriteFrameDate == _lastWriteFrameDateDefault)
                {
                    IncrementalTimeout();
                }

                base.StopInternal(stopDate, isUnsubscribeStream);

                // Runs after the base stop, so a package that ended with zero bytes is deleted
                // rather than kept.
                CheckAndRemoveNullPackage();
            }
        }

        protected override bool CheckCustomWaitDataGetting(DateTime now)
        {
            // Fires only after at least one frame was written; with a timeout of 10 and the last
            // frame at t, a check at t+11s sees 11 ≥ 10 and stops.
            if (_lastWriteFrameDate != _lastWriteFrameDateDefault
                // ожидание получения потока больше _timeout c
                && now - _lastWriteFrameDate >= TimeSpan.FromSeconds(_timeout)
                // запись уже не остановлена по userAbort
                && State != RecordingStrategyState.Aborted)
            {
                // проверяем, что не запущен Stop, для этого попытаемся получить токен отмены
                _tokenSource.Token.ThrowIfCancellationRequested();

                _loggerImp.Debug("---Запись остановлена по таймауту. Канал {0}, Последняя дата фрейма: {1}, Дата проверки по таймауту: {2}---", _channel.Name, _lastWriteFrameDate, now);
                // Останавливаем запись, передаем дату последней отправленной команды
                IncrementalTimeout();
                // Stops at the last frame date; since a frame was written, StopInternal's own
                // increment does not fire, so the timeout rises once here.
                StopInternal(_lastWriteFrameDate, false);
                // Set after the stop; returning true then ends the waiting task.
                State = RecordingStrategyState.LostThread;

                // прерываем выполнение задачи
                return true;
            }
            return false;
        }

        protected override void WriteToFile(byte[] bytes, int length)
        {
            // Ресетим таймаут при записи кадра
            _timeout = _timeoutInit;
            // Every frame restores the base timeout, so raised waits only last while the stream
            // stays silent.
            base.WriteToFile(bytes, length);
        }

        protected override void TimeoutBeforeStarted()
        {
            // Sleeps only before the first frame of a not-yet-started recording, and only when the
            // timeout differs from the base value; it blocks the calling thread for _timeout
            // seconds.
            if (State == RecordingStrategyState.NotStarted && _lastWriteFrameDate == _lastWriteFrameDateDefault && _timeout != _timeoutInit)
            {
                _loggerImp.Debug("Таймаут перед запуском получения потока: {0}", _timeout);
                Thread.Sleep(TimeSpan.FromSeconds(_timeout));
            }
        }

        protected override int GetTimeout()
        {
            return _timeout;
        }

        /// <summary>
        /// Errors are logged, not rethrown, because this runs inside the start failure handler and
        /// the stop path.
        /// </summary>
        private void CheckAndRemoveNullPackage()
        {
            try
            {
                // Если файл существует и пуст - удаляться и не регистрируется в БД.
                // Иначе - регистрация в БД и удаление файла в RecordService
                if (_recordFile != null && File.Exists(_recordFile.FilePath))
                {
                    var file = new FileInfo(_recordFile.FilePath);
                    if (file.Length == 0)
                    {
                        RecordRemoveEmptyFile();
                    }
                }
            }
            catch (Exception ex)
            {
                _loggerImp.Error("CheckAndRemoveNullPackage. Ошибка при удалении пустого? файла. Message: {0}, Source: {1}.", ex.Message, ex.Source);
            }
        }

        private void RecordRemoveEmptyFile()
        {
            if (_recordFile == null) return;

            // Copied to a local so the background task works on this file even if _recordFile is
            // later replaced.
            var recordRemoveFile = _recordFile;
            var thread =
                new ThreadedTaskPool(
                    task =>
                    {
                        _loggerImp.Debug("Пустой файл. Должен быть удален {0}.", recordRemoveFile.FilePath);
                        try
                        {
                            if (File.Exists(recordRemoveFile.FilePath))
                            {
                                var file = new FileInfo(recordRemoveFile.FilePath);
                                // Length is checked again inside the task, so a file that gained
                                // data before the task ran is not deleted.
                                if (file.Length == 0)
                                {
                                    File.Delete(recordRemoveFile.FilePath);

                                }
                            }
                            // Removal is queued even when the file was already gone or was not
                            // empty.
                            _queueEventsManagment.StartRemoveAsync(recordRemoveFile);
                        }
                        catch (Exception)
                        {
                            _loggerImp.Debug("Ошибка при удалении пустого пакета {0}", recordRemoveFile.FilePath);
                        }
                    },
                    null, string.Format("emptyFileTask ChannelGuid : {0}", _channel.Guid), true);
            thread.Start();
        }

        private void ResetTimeout()
        {
            // если уже сбросили, то в следующий раз увеличиваем таймаут
            if (_isResetTimeout) return;
            _isResetTimeout = true;
            _timeout = _timeoutInit;
        }

        private void IncrementalTimeout()
        {
            // Caps growth at 60 seconds; a configured base above 60 never grows.
            if (_timeout >= 60) return;
            _isResetTimeout = false;
            _timeout++;
            if (_loggerImp != null)
            {
                _loggerImp.Debug("Увеличен счетчик таймаута ожидания потока: {0}", _timeout);
            }
        }
    }
}
