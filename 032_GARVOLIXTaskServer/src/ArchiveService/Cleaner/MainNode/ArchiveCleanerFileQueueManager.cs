/*
 * Deletes record file entries through the record file repository, either at once or in periodic
 * batches. StartSync deletes one file in its own transaction, while StartAsync queues a file
 * object in the holder _gueue or a bare name in _files. A RecurrentTask created in the constructor
 * calls ExecuteClearQueue at a configured interval. Each pass deletes all pending names and then
 * all queued file objects in one transaction, commits, and only then forgets the names that
 * succeeded. A queued file whose delete fails is re-enqueued with its count incremented and is
 * dropped once that count reaches the configured limit.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.Repository;
using GARVOLIX.Repository.Archive;
using GARVOLIX.Repository.Interfaces.Archive;
using GARVOLIX.TaskServer.ArchiveService.Cleaner.Holders;
using GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces;
using GARVOLIX.TaskServer.ArchiveService.RecordingLogger;
using GARVOLIX.TaskServer.ArchiveService.RecordingLogger.Interfaces;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.TaskServer.ArchiveService.Cleaner.MainNode
{
    internal class ArchiveCleanerFileQueueManager : RecordingObject, IArchiveCleanerFileQueueManager
    {
        private IArchiveCleanerFileQueueHolder _gueue;
        private IRecordFileRepository _fileRepository;
        private readonly object _lockObj = new object();
        /// <summary>
        /// Unlike _gueue entries, these names carry no retry count and stay here until a pass
        /// deletes them and commits.
        /// </summary>
        private readonly List<string> _files = new List<string>();
        private readonly RecurrentTask _taskClearQueue;
        private readonly IRecordingLoggerImp _logger;

        /// <summary>
        /// Lets a timer tick or the final call from DisposeObject return at once while a pass is
        /// running; volatile so a value written on one thread is seen on others.
        /// </summary>
        private volatile bool _isExecute;

        public ArchiveCleanerFileQueueManager(IArchiveCleanerFileQueueHolder gueue, IRecordFileRepository fileRepository)
        {
            _gueue = gueue;
            _fileRepository = fileRepository;
            _logger = RecordingLoggerProvider.Create(GetType().Name, false);
            // The configured interval is multiplied by 1000 before it is given to the task, so a
            // setting of 30 becomes 30000.
            var seconds = ServerNodeParameters.Instance.ServerParameters.ArchiveCleanerQueueManager_IntervalCleaning;
            _taskClearQueue = new RecurrentTask(seconds * 1000, ExecuteClearQueue,
                "ArchiveCleanerQueueManager clear queue", true);
            _taskClearQueue.Start();
        }

        public void StartSync(MarshalRecordFile file)
        {
            StartInternal(file);
        }

        public void StartAsync(MarshalRecordFile file)
        {
            // Nothing is deleted now; the wrapped file waits in the holder for the next clearing
            // pass.
            _gueue.Enqueue(new ArchiveCleanerFile(file));
        }

        public void StartSync(string file)
        {
            var recordFile = GetRecordFile(file);
            if (recordFile != null)
            {
                StartSync(recordFile);
            }
        }

        public void StartAsync(string file)
        {
            // Duplicate names are kept only once. This list is read and changed here under
            // _lockObj.
            lock (_lockObj)
            {
                if (!_files.Contains(file))
                {
                    _files.Add(file);
                }
            }
        }

        public List<string> DequeueAll()
        {
            // Returns the paths of the queued file objects without removing them from the holder;
            // names waiting in _files are not included.
            return _gueue.Files.Select(f => f.RecordFile.FilePath).ToList();
        }

        private void StartInternal(MarshalRecordFile file)
        {
            if (file == null)
            {
                return;
            }

            // Each synchronous delete gets its own connection and transaction. On failure the
            // exception is logged and swallowed, and StartCleanerInternal has already re-enqueued
            // the file, so a failed immediate delete turns into a queued retry.
            using (var connection = _fileRepository.GetConnection())
            {
                connection.Open();
                using (var transaction = connection.BeginTransaction())
                {
                    try
                    {
                        StartCleanerInternal(new ArchiveCleanerFile(file), connection, transaction);
                        transaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        _logger.Debug(Resource.UnsuccessfulAttemptSaveError, ex.Message);
                        _logger.Debug("StackTrace: {0}", ex.StackTrace);
                        transaction.Rollback();
                    }
                }
            }
        }

        private void StartCleanerInternal(IArchiveCleanerFile file, IDbConnection connection, IDbTransaction transaction)
        {
            if (file == null || file.RecordFile == null)
            {
                return;
            }

            try
            {
                // A file whose count has reached the configured limit leaves the queue without
                // another delete attempt, e.g. with a limit of 3 and a count of 3 it is simply
                // dropped.
                if (file.Count == ServerNodeParameters.Instance.ServerParameters.ArchiveCleanerQueueManager_CountDeleting)
                {
                    _gueue.Remove(file);
                    return;
                }

                _fileRepository.DeleteCommand(file.RecordFile, connection, transaction);
                _gueue.Remove(file);
            }
            catch (Exception)
            {
                // On failure the file goes back into the queue with one more counted attempt, and
                // the exception is rethrown so the caller can log it and, on the synchronous path,
                // roll back.
                file.IncrementCount();
                _gueue.Enqueue(file);
                throw;
            }
        }

        private void StartCleanerInternal(string file, IDbConnection connection, IDbTransaction transaction)
        {
            // Blank names return without error, so ExecuteClearQueue counts them as deleted and
            // removes them from _files.
            if (string.IsNullOrWhiteSpace(file))
            {
                return;
            }

            // The caller removes the name from the list only after the delete succeeds and the
            // run commits. Otherwise it stays in the list and is retried on the next run.
            _fileRepository.DeleteCommand(file, connection, transaction);
        }

        private void ExecuteClearQueue()
        {
            if (_isExecute)
            {
                return;
            }

            _isExecute = true;

            // The whole pass holds _lockObj, so StartAsync(string) blocks until the pass ends.
            lock (_lockObj)
            {
                try
                {
                    // Both collections are copied first because StartCleanerInternal removes and
                    // re-enqueues entries in _gueue while the loops run.
                    var filesOldApi = _gueue.Files.ToList(); // полный список c количеством
                    var files = _files.ToList(); // полный список без учета количества

                    _logger.Debug(Resource.SaveQueueDatabaseTimer, filesOldApi.Count + files.Count);

                    using (var connection = _fileRepository.GetConnection())
                    {
                        connection.Open();

                        using (var transaction = connection.BeginTransaction())
                        {
                            try
                            {
                                // Names are collected here and removed from _files only after the
                                // commit, so a rolled-back pass leaves them all pending.
                                var deletedFiles = new List<string>();
                                foreach (var file in files)
                                {
                                    var fileName = file;

                                    _logger.Debug(Resource.ArchiveCleanerFileQueueManager_AttemptDeleteFile,
                                        fileName);

                                    // A failing name is logged and skipped, so the rest of the
                                    // batch still runs in the same transaction.
                                    try
                                    {
                                        StartCleanerInternal(fileName, connection, transaction);
                                        deletedFiles.Add(fileName);
                                    }
                                    catch (Exception ex)
                                    {
                                        _logger.Debug(Resource.ArchiveCleanerFileQueueManager_UnsuccessfulAttemptDeleteFile,
                                            fileName, ex.Message);
                                    }
                                }

                                foreach (var file in filesOldApi)
                                {
                                    try
                                    {
                                        _logger.Debug(Resource.ArchiveCleanerFileQueueManager_AttemptDeleteFile,
                                            file.RecordFile.FilePath);

                                        // A failure here has already been re-enqueued with an
                                        // incremented count before it reaches the catch below.
                                        StartCleanerInternal(file, connection, transaction);
                                    }
                                    catch (Exception ex)
                                    {
                                        _logger.Debug(Resource.ArchiveCleanerFileQueueManager_UnsuccessfulAttemptDeleteFile,
                                            file.RecordFile.FilePath, ex.Message);
                                    }
                                }

                                transaction.Commit();

                                foreach (var file in deletedFiles)
                                {
                                    var fileName = file;

                                    _files.Remove(fileName);
                                }
                            }
                            catch (Exception ex)
                            {
                                _logger.Debug(Resource.UnsuccessfulAttemptSaveError, ex.Message);
                                _logger.Debug("StackTrace: {0}", ex.StackTrace);
                                // Successful deletes removed their files from the queue, but the
                                // rollback undoes those deletes, so every snapshot file that is no
                                // longer queued is put back.
                                foreach (var file in filesOldApi.Where(f => !_gueue.Files.Contains(f)).ToList())
                                {
                                    _gueue.Enqueue(file);
                                }
                                transaction.Rollback();
                            }

                            // The flag is cleared both here and in the outer catch, e.g. when
                            // opening the connection fails, so later passes are not blocked.
                            _isExecute = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    _logger.Debug("ExecuteClearQueue Exception: {0}", ex.Message);
                    _isExecute = false;
                }
            }
        }

        /// <summary>
        /// Turns each pending name into a file object when the repository finds it; every name is
        /// removed from _files, found or not.
        /// </summary>
        private IEnumerable<IArchiveCleanerFile> GetCleanerFiles()
        {
            var list = new List<IArchiveCleanerFile>();

            foreach (var file in _files.ToList())
            {
                var recordFile = GetRecordFile(file);
                if (recordFile != null)
                {
                    list.Add(new ArchiveCleanerFile(recordFile));
                }

                _files.Remove(file);
            }

            return list;
        }

        private MarshalRecordFile GetRecordFile(string file)
        {
            // Each lookup uses a new RecordFileRepository rather than the injected
            // _fileRepository; callers handle a null result.
            IRecordFileRepository fileRepository = new RecordFileRepository();
            return fileRepository.FindByName(file);
        }

        protected override void DisposeObject()
        {
            // The timer is disposed first so no scheduled pass starts, then one last pass runs to
            // flush pending deletes. The references and the logger are released only afterwards
            // because that pass uses them.
            _taskClearQueue.Dispose();

            ExecuteClearQueue();

            _gueue = null;
            _fileRepository = null;

            _logger.Dispose();
        }
    }
}
