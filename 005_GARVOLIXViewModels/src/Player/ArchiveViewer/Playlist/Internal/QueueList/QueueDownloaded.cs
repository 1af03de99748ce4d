/*
 * Downloads archive files from a retranslator server into local paths, one at a time, taking
 * requests from a shared queue. A RecurrentTask with a one-second interval calls
 * ExecuteDownloadedFile, which takes the head entry and runs DownloadCurrentFile. That method
 * opens the local file, starts a retranslator reader and blocks until the last package arrives, a
 * write fails or the current token is cancelled. Reader_OnReadBuffer writes each buffer to disk
 * and sets a received flag, and a timer checks that flag to requeue or abandon stalled downloads.
 * _queue is guarded by its own lock and the file stream by a lock on the current file object.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.Client.Retranslator;
using GARVOLIX.Client.Retranslator.Interfaces;
using GARVOLIX.MarshalObjects.Marshal.Retranslator.Commands;
using GARVOLIX.MarshalObjects.Marshal.Retranslator.Helpers;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.Utils.Logger;
using GARVOLIX.ViewModels.Helpers;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.Playlist.Internal.QueueList
{
    public class QueueDownloaded : IQueueDownloaded, IDisposable
    {
        #region Private constants

        /// <summary>
        /// Размер буфера в байтах, для записи на диск (используется при записи). 
        /// Один мегабайт.
        /// </summary>
        private const int BufferSize = 1024 * 1024;

        /// <summary>
        /// Константа определяющая количество попыток повторного запроса данныхю
        /// </summary>
        private const byte MaxCountTryReceiveThread = 3;

        #endregion

        #region Private fields

        /// <summary>
        /// Задача запускаемая один раз в секунду, для скачивания файлов с сервера.
        /// </summary>
        private readonly RecurrentTask _taskDownloadedFile;
 
        /// <summary>
        /// Очередь событий.
        /// </summary>
        private readonly List<QueueDownloadedFile> _queue = new List<QueueDownloadedFile>();

        /// <summary>
        /// Utils be work with disk. 
        /// </summary>
        private readonly DirectoryHelper _directoryHelper = new DirectoryHelper();

        /// <summary>
        /// Поток записи файла на диск.
        /// </summary>
        private FileStream _fileStream;
        /// <summary>
        /// Reader_OnReadBuffer completes this with the file on the last package, or faults it on a
        /// write error. DownloadCurrentFile blocks on its Task, so completing it is what ends a
        /// successful download.
        /// </summary>
        private TaskCompletionSource<QueueDownloadedFile> _currentDownloadFileTask;
        // CancellationTokenSource для выполняемого завдания.
        private CancellationTokenSource _currentTokenSource;
        // Файл для загрузки.
        private QueueDownloadedFile _currentDownloadedFile;
        // Флаг признака , наличия потока получения данных.
        private volatile bool _isReceiveThread;
        // Счетчик повторов запроса данных
        private volatile byte _countTryReceiveThread;
        // Таймер , определения наличия потока.
        private Timer _timer;

        #endregion

        #region Log

        /// <summary>
        /// Per-buffer timing records of elapsed milliseconds from sw and bytes written. They are
        /// cleared when each download starts and whenever the file stream is closed.
        /// </summary>
        private LinkedList<LogData> _log = new LinkedList<LogData>();
        private Stopwatch sw = new Stopwatch();

        private struct LogData
        {
            public long Ms;
            public long Size;
        }

        #endregion

        public QueueDownloaded()
        {
            // ExecuteDownloadedFile runs a whole download synchronously inside this task's
            // callback.
            _taskDownloadedFile = new RecurrentTask(TimeSpan.FromSeconds(1), ExecuteDownloadedFile, "execute downloaded file", false);
            _taskDownloadedFile.Start();
            // Created stopped. DownloadCurrentFile arms it for each download and stops it in its
            // finally block.
            _timer = new Timer(CheckReceiveThread, null, Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// Добавляет в очередь 
        /// </summary>
        public void Add(QueueDownloadedFile downloadedFile)
        {
            // A null file throws. A file with an empty or whitespace server path is ignored.
            // Duplicates are not checked, so the same file can be queued twice.
            downloadedFile.ThrowIfArgumentIsNull("");
            if (string.IsNullOrWhiteSpace(downloadedFile.PathOnServer))
                return;

            lock (_queue)
                _queue.Add(downloadedFile);
        }

        /// <summary>
        /// Удаляет файл с очереди на загрузку
        /// </summary>
        /// <param name="pathOnServer">Путь к файлу на сервере</param>
        /// <param name="serverId">Сервер с которого загружается файл</param>
        public void Remove(string pathOnServer, string serverId)
        {
            if (string.IsNullOrWhiteSpace(pathOnServer))
                return;

            lock (_queue)
            {
                // This removes the first queued entry whose server path matches, whatever its
                // server id. The current download is cancelled only when both path and server id
                // match.
                var item = _queue.FirstOrDefault(df => df.PathOnServer.Equals(pathOnServer));
                if (item != null)
                    _queue.Remove(item);

                // Если это время на сервере уже запрошено, тогда заканчиваем загрузку и будем пытаться загрузить другой фаил
                if (_currentDownloadedFile != null && _currentDownloadedFile.PathOnServer == pathOnServer && _currentDownloadedFile.ServerId == serverId)
                {
                    Logger.Debug("Cancelling current download...");
                    // Cancelling makes the Wait in DownloadCurrentFile throw. While the retry
                    // counter is not above the limit, its finally block raises neither event, so a
                    // removed file is dropped quietly.
                    CancelToken();
                }
            }
        }

        public event EventHandler<QueueDownloadedEventArgs> OnDownloaded;
        public event EventHandler<QueueDownloadedEventArgs> OnDownloadFailed;

        /// <summary>
        /// The head entry is taken under the lock but downloaded outside it, so Add and Remove are
        /// not blocked during a download.
        /// </summary>
        private void ExecuteDownloadedFile()
        {
            QueueDownloadedFile file = null;

            lock (_queue)
            {
                file = _queue.FirstOrDefault();
                if (file != null)
                    _queue.Remove(file);
            }

            if (file != null)
            {
                // A fresh token source per file, so CancelToken only affects the download that is
                // current.
                _currentTokenSource = new CancellationTokenSource();
                _currentDownloadedFile = file;
                DownloadCurrentFile(_currentTokenSource.Token);
            }
        }

        /// <summary>
        /// Runs one full download and blocks until it ends. The last package gives success, an
        /// exception from the reader or file write gives an error, and cancellation by Remove or
        /// CheckReceiveThread gives a cancel that is also flagged as an error. The finally block
        /// releases the stream and reader, deletes an empty or failed file and picks the event to
        /// raise.
        /// </summary>
        private void DownloadCurrentFile(CancellationToken token)
        {
            // По умолчанию считаем , что поток отстутствует
            _isReceiveThread = false;

            bool isCancel = false;
            bool isError = false;

            IRetranslatorStreamReader reader = null;

            try
            {
                CreateDirectoryIfNotExists(_currentDownloadedFile);
                Logger.Debug(Resources.QueueDownloaded_LocalArchiveFileDownloaded, _currentDownloadedFile.PathOnClient);

                _log.Clear();
                sw.Restart();

                _currentDownloadFileTask = new TaskCompletionSource<QueueDownloadedFile>();

                lock (_currentDownloadedFile)
                {
                    // FileMode.Create truncates a partial file left from an earlier attempt.
                    // WriteThrough asks the OS to write through its cache, and FileShare.None
                    // keeps other openers out until the stream closes.
                    _fileStream = new FileStream(_currentDownloadedFile.PathOnClient, FileMode.Create, FileAccess.Write,
                                                 FileShare.None, BufferSize, FileOptions.WriteThrough);
                }

                // The handler is attached before Start, so buffers delivered right after Start
                // reach Reader_OnReadBuffer.
                reader = RetranslatorReaderFactory.CreateReader(_currentDownloadedFile.PathOnServer, _currentDownloadedFile.StartTime, _currentDownloadedFile.ServerId, true);
                reader.OnReadBuffer += Reader_OnReadBuffer;
                reader.Start();

                // Через 5 секунд начинаем регулярно проверять получен ли поток.
                _timer.Change(5000, 1000);

                // Returns once the completion source has a result. A faulted source surfaces here
                // as an exception caught by the general catch, and a cancelled token as
                // OperationCanceledException.
                _currentDownloadFileTask.Task.Wait(token);
            }
            catch (OperationCanceledException operationCanceledException)
            {
                // A cancellation sets both flags, so the partial file is deleted below and
                // OnDownloaded is not raised.
                isCancel = true;
                isError = true;
                
                Logger.Error(operationCanceledException.Message);
                Logger.Error(operationCanceledException.StackTrace);
            }
            catch (Exception exception)
            {
                isError = true;
                
                Logger.Error(exception.Message);
                Logger.Error(exception.StackTrace);
            }
            finally
            {
                // Stops further stall checks before the stream and reader are released.
                _timer.Change(Timeout.Infinite, Timeout.Infinite);

                Logger.Debug(Resources.QueueDownloaded_LocalArchiveFileDownloaded2, _currentDownloadedFile.PathOnClient, isCancel ? Resources.QueueDownloaded_Aborted : Resources.QueueDownloaded_Completed, isError ? Resources.QueueDownloaded_WithAnError : "");
                
                // Does nothing to the stream if Reader_OnReadBuffer already closed it on the last
                // package, since FileStreamClose checks for null.
                FileStreamClose();

                if (reader != null)
                {
                    reader.OnReadBuffer -= Reader_OnReadBuffer;
                    reader.Stop();
                }

                if (File.Exists(_currentDownloadedFile.PathOnClient))
                {
                    var fileInfo = new FileInfo(_currentDownloadedFile.PathOnClient);

                    // An empty file is deleted even on success. A file left by an error or a
                    // cancellation is deleted as partial.
                    if (fileInfo.Length == 0 || isError)
                    {
                        _directoryHelper.RemoveFile(_currentDownloadedFile.PathOnClient);
                    }
                }

                // With MaxCountTryReceiveThread at 3, each stall while the counter is below 3
                // requeues the file and cancels, leaving the counter at 1, 2, then 3, and nothing
                // is raised here. The fourth stall increments it to 4, and 4 > 3 raises
                // OnDownloadFailed and resets the counter. A plain error raises OnDownloadFailed
                // at once.
                if (!isCancel && !isError)
                {
                    RaiseOnDownloaded(_currentDownloadedFile);
                }
                else if (!isCancel || _countTryReceiveThread > MaxCountTryReceiveThread)
                {
                    RaiseOnDownloadFailed(_currentDownloadedFile);
                    _countTryReceiveThread = 0;
                }
            }
        }

        /// <summary>
        /// Timer callback, first fired after five seconds and then every second. A set
        /// _isReceiveThread means data arrived since the last check, so the flag and retry counter
        /// are cleared and the download goes on. A clear flag means no buffer arrived for a whole
        /// interval, so the timer is stopped and the download cancelled.
        /// </summary>
        private void CheckReceiveThread(object state)
        {
            Logger.Debug(Resources.QueueDownloaded_CheckGetFlow, _isReceiveThread, _currentDownloadedFile.PathOnClient);

            bool isCancelled = true;

            lock (_currentDownloadedFile)
            {
                if (_isReceiveThread)
                {
                    isCancelled = false;
                    _countTryReceiveThread = 0;
                    _isReceiveThread = false;
                }
            }

            if (isCancelled)
            {
                _timer.Change(Timeout.Infinite, Timeout.Infinite);

                // Below the limit, the file goes back to the head of the queue, so
                // ExecuteDownloadedFile picks it up next and restarts it from the beginning, since
                // the local file is recreated.
                if (_currentDownloadedFile != null && _countTryReceiveThread < MaxCountTryReceiveThread)
                {
                    Logger.Debug(Resources.QueueDownloaded_RetryingThreadRetrieval, _countTryReceiveThread + 1, _currentDownloadedFile.PathOnClient);
                    lock (_queue)
                    {
                        // Skips the requeue when the download is already cancelled, for example by
                        // Remove, so a removed file is not put back.
                        if (_currentTokenSource != null && !_currentTokenSource.IsCancellationRequested)
                        {
                            _queue.Insert(0, _currentDownloadedFile);
                            _countTryReceiveThread++;
                            CancelToken();
                        }
                    }
                }
                else
                {
                    // At the limit, the counter is pushed past MaxCountTryReceiveThread, so the
                    // finally block in DownloadCurrentFile reports the failure.
                    lock (_queue)
                    {
                        _countTryReceiveThread++;
                        CancelToken();
                    }
                }
            }
        }

        /// <summary>
        /// Если диретория не существует, ее создает.
        /// </summary>
        /// <param name="downloadedFile">Фаил для загрузки.</param>
        private void CreateDirectoryIfNotExists(QueueDownloadedFile downloadedFile)
        {
            var directory = Path.GetDirectoryName(downloadedFile.PathOnClient);
            if (directory != null && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
        }

        /// <summary>
        /// Получение данных с ретранслятора
        /// </summary>
        private void Reader_OnReadBuffer(object sender, StreamerBufferEventArgs e)
        {
            try
            {
                // Marks that data arrived. CheckReceiveThread reads and clears this flag under the
                // same lock.
                lock (_currentDownloadedFile)
                    _isReceiveThread = true;

                // A negative notEmptyBufferLength makes the whole buffer count as data. Otherwise
                // only that many leading bytes are written.
                int notEmptyBufferLength;
                // Признак пришел ли последний буфер потока.
                bool isLast = e.Buffer.ToRetranslatorCommand(out notEmptyBufferLength) == RetranslatorCommand.ArchiveLastPackage;
                // Вычисляем длинну данных , имеющих смысл.
                int length = notEmptyBufferLength < 0 ? e.Buffer.Length : notEmptyBufferLength;

                lock (_currentDownloadedFile)
                {
                    // The stream is null once the last package or the end of the download has
                    // closed it, and then the buffer is dropped.
                    if (_fileStream != null)
                    {
                        _fileStream.Write(e.Buffer, 0, length);
                    }
                }

                _log.AddLast(new LogData() { Ms = sw.ElapsedMilliseconds, Size = length });

                if (isLast)
                {
                    FileStreamClose();
                    // Completing the source releases the Wait in DownloadCurrentFile, which then
                    // raises OnDownloaded. TrySetResult ignores a second completion.
                    _currentDownloadFileTask.TrySetResult(_currentDownloadedFile);
                }
            }
            catch (Exception exception)
            {
                Logger.Error(exception.Message);
                Logger.Error(exception.StackTrace);

                // Faulting the source makes the Wait throw, so the download counts as an error and
                // its file is deleted.
                _currentDownloadFileTask.TrySetException(exception);
            }
        }

        /// <summary>
        /// Закрывает поток если он был создан.
        /// Для закрытия потока требуется блокировка.
        /// </summary>
        private void FileStreamClose()
        {
            // Shares the lock with Reader_OnReadBuffer, so the stream is not closed in the middle
            // of a write.
            lock (_currentDownloadedFile)
            {
                if (_fileStream != null)
                {
                    _fileStream.Close();
                    _fileStream = null;
                }
            }            

            _log.Clear();
        }

        /// <summary>
        /// Событие завершения загрузки файла
        /// </summary>
        private void RaiseOnDownloaded(QueueDownloadedFile file)
        {
            if (OnDownloaded != null)
            {
                OnDownloaded(this, new QueueDownloadedEventArgs(file));
            }
        }

        /// <summary>
        /// Событие при ошибке загрузки файла
        /// </summary>
        private void RaiseOnDownloadFailed(QueueDownloadedFile file)
        {
            if (OnDownloadFailed != null)
            {
                OnDownloadFailed(this, new QueueDownloadedEventArgs(file));
            }
        }

        /// <summary>
        /// Cancels the current token at most once. With no token source, or one already cancelled,
        /// it does nothing.
        /// </summary>
        private void CancelToken()
        {
            if (_currentTokenSource != null && !_currentTokenSource.IsCancellationRequested)
            {
                _currentTokenSource.Cancel();
            }
        }

        public void Dispose()
        {
            _taskDownloadedFile.Dispose();

            if (_timer != null)
            {
                _timer.Dispose();
            }
        }
    }
}
