/*
 * Deletes archive record-file rows through the repository, either at once in its own transaction
 * or later from the shared cleaner queue drained on a timer. StartSync deletes immediately;
 * StartAsync only enqueues. The string overloads first look the record up by name, the async one
 * on a pooled thread. StartCleanerInternal is the shared step: it drops a file once its retry
 * count hits the configured limit, and on a failed delete it bumps the count, re-enqueues and
 * rethrows so the caller rolls back. ExecuteClearQueue runs a queue snapshot in one transaction
 * and dequeues only what was deleted before commit. Disposal stops the timer, drains once more and
 * clears references.
 */
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.Repository;
using GARVOLIX.Repository.Archive;
using GARVOLIX.Repository.Interfaces.Archive;
using GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces;
using GARVOLIX.TaskServer.ArchiveService.RecordingLogger;
using GARVOLIX.TaskServer.ArchiveService.RecordingLogger.Interfaces;
using GARVOLIX.TaskServer.Core;
using System;
using System.Collections.Generic;
using System.Data;

namespace GARVOLIX.TaskServer.ArchiveService.Cleaner
{
    internal class ArchiveCleanerQueueManager : RecordingObject, IArchiveCleanerQueueManager
    {
        private IArchiveCleanerQueue _gueue;
        private readonly object _lockObj = new object();
        private IRecordFileRepository _fileRepository;
        private readonly RecurrentTask _taskClearQueue;
        private readonly IRecordingLoggerImp _logger;
        private bool _isExecute = false;

        public ArchiveCleanerQueueManager(IArchiveCleanerQueue gueue, IRecordFileRepository fileRepository) {
            _gueue = gueue;
            _fileRepository = fileRepository;
            _logger = RecordingLoggerProvider.Create(GetType().Name);
            // The configured interval is in seconds and is converted to milliseconds, e.g. 60
            // becomes 60000; the timer starts here, so draining begins as soon as the object
            // exists.
            var intervalCleaning = ServerNodeParameters.Instance.ServerParameters.ArchiveCleanerQueueManager_IntervalCleaning;
            _taskClearQueue = new RecurrentTask(intervalCleaning * 1000, ExecuteClearQueue, "ArchiveCleanerQueueManager clear queue", true);
            _taskClearQueue.Start();
        }

        #region IArchiveCleanerQueueManager Members
        public void StartSync(MarshalRecordFile file) {
            StartInternal(file);
        }

        /// <summary>
        /// Only queues a new wrapper; the database delete happens on a later timer run.
        /// </summary>
        public void StartAsync(MarshalRecordFile file) {
            _gueue.Enqueue(new ArchiveCleanerFile(file));
        }

        public void StartSync (string file) {
            var recordFile = GetRecordFile(file);
            if (recordFile != null) {
                StartSync(recordFile);
            }
        }

        /// <summary>
        /// The name lookup runs on a pooled thread; if no record is found, nothing is queued.
        /// </summary>
        public void StartAsync(string file) {
            var task = new ThreadedTaskPool((th) => {
                var recordFile = GetRecordFile(file);
                if (recordFile != null) {
                    StartAsync(recordFile);
                }
            }, null, "ArchiveCleanerQueueManager StartAsync GetRecordFile", true);
            task.Start();
        }

        #endregion

        #region Methods

        /// <summary>
        /// A null file is ignored without opening a connection.
        /// </summary>
        private void StartInternal(MarshalRecordFile file) {
            if (file == null)
                return;
            using (IDbConnection conection = _fileRepository.GetConnection()) {
                conection.Open();
                using (IDbTransaction transaction = conection.BeginTransaction()) {
                    try {
                        var cleanerFile = new ArchiveCleanerFile(file);
                        StartCleanerInternal(cleanerFile, conection, transaction);
                        // The file leaves the queue only after a successful commit. On failure
                        // StartCleanerInternal has already re-queued it with a higher count, so
                        // the timer retries it.
                        transaction.Commit();
                        _gueue.Remove(cleanerFile);
                    }
                    catch (Exception ex) {
                        _logger.Debug("Неудачная попытка сохранения. Ошибка: {0}", ex.Message);
                        _logger.Debug("StackTrace: {0}", ex.StackTrace);
                        transaction.Rollback();
                    }

                }
            }
        }

        private void StartCleanerInternal(IArchiveCleanerFile file, IDbConnection connection, IDbTransaction transaction) {
            if (file == null || file.RecordFile == null)
                return;
            try {
                // With a limit of 3, counts 0 to 2 still try the delete; after the third failure
                // the count is 3, and the next call just drops the file. This branch returns
                // normally, so callers commit and treat the file as done.
                if (file.Count == ServerNodeParameters.Instance.ServerParameters.ArchiveCleanerQueueManager_CountDeleting) {
                    _gueue.Remove(file);
                    return;
                }
                // The file leaves the queue only after the caller commits the transaction.
                _fileRepository.DeleteCommand(file.RecordFile, connection, transaction);
            }
            catch (Exception) {
                // The count grows on the object itself even when Enqueue finds an equal entry
                // already queued and adds nothing.
                file.IncrementCount();
                _gueue.Enqueue(file);
                throw;
            }
        }

        private void ExecuteClearQueue() {
            // The flag is read outside the lock, so a run that starts while another is in progress
            // returns at once instead of waiting; this includes the final call from disposal.
            if (_isExecute)
                return;
            lock (_lockObj) {
                _isExecute = true;
                try {
                    // Iterates a copy, because StartCleanerInternal may enqueue during the loop,
                    // and changing the live LinkedList would break its enumeration.
                    var collection = new List<IArchiveCleanerFile>(_gueue.Files);
                    _logger.Debug("Выполнение сохранения очереди в БД по таймеру. Событий до сохранения в БД: {0}", collection.Count);
                    using (IDbConnection conection = _fileRepository.GetConnection()) {
                        conection.Open();

                        using (IDbTransaction transaction = conection.BeginTransaction()) {
                            try {
                                var deleted = new List<IArchiveCleanerFile>();
                                foreach (IArchiveCleanerFile file in collection) {
                                    try {
                                        _logger.Debug("Попытка удаления файла в БД: {0}", file.RecordFile.FilePath);
                                        // A failure is caught per file, so the remaining files
                                        // still run in the same transaction; the failed file stays
                                        // queued with its count raised.
                                        StartCleanerInternal(file, conection, transaction);
                                        deleted.Add(file);
                                    }
                                    catch (Exception ex) {
                                        _logger.Debug("Неудачная попытка удаления файла: {0}, Ошибка: {1}, Объект: {2}", file.RecordFile.FilePath, ex.Message);
                                    }
                                }
                                // Files are removed from the queue only after the commit succeeds;
                                // if the commit throws, every file in the snapshot stays queued.
                                transaction.Commit();
                                foreach (IArchiveCleanerFile file in deleted) {
                                    _gueue.Remove(file);
                                }
                            }
                            catch (Exception ex) {
                                _logger.Debug("Неудачная попытка сохранения. Ошибка: {0}", ex.Message);
                                _logger.Debug("StackTrace: {0}", ex.StackTrace);
                                transaction.Rollback();
                            }
                        }
                    }
                }
                catch (Exception e) {
                    // The outer catch covers failures outside the transaction, such as opening the
                    // connection, and the finally always clears the running flag.
                    _logger.Debug("ExecuteClearQueue Exception: {0}", e.Message);
                }
                finally {
                    _isExecute = false;
                }
            }
        }

        /// <summary>
        /// Looks the record up through a fresh RecordFileRepository, not the injected one.
        /// </summary>
        private MarshalRecordFile GetRecordFile (string file) {
            IRecordFileRepository repository = new RecordFileRepository();
            return repository.FindByName(file);
        }

        #endregion

        /// <summary>
        /// The timer is disposed first, then one last drain runs while the queue and repository are
        /// still set; only after that are they cleared and the logger disposed.
        /// </summary>
        protected override void DisposeObject() {
            _taskClearQueue.Dispose();
            ExecuteClearQueue();
            _gueue = null;
            _fileRepository = null;
            _logger.Dispose();
        }
    }
}
