/*
 * Runs archive folder cleanup either at once on the caller's thread or by queuing a request that a
 * recurring timer drains. One process-wide instance, created lazily under a lock, owns the timer,
 * which starts as soon as the instance is built. Its period comes from server parameters. The
 * direct path and the timer path both go through ExecuteInternal under the same instance lock, so
 * a direct cleanup and a queued one never run at the same time. Disposal drains the queue once
 * more before it stops the timer and releases the logger.
 */
using System;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces;
using GARVOLIX.TaskServer.ArchiveService.RecordingLogger;
using GARVOLIX.TaskServer.ArchiveService.RecordingLogger.Interfaces;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.TaskServer.ArchiveService.Cleaner.ArchiveCleanerQueues
{
    /// <summary>
    /// Менеджер очистки директорий архива
    /// </summary>
    internal class ArchiveCleanerFoldersManagment : RecordingObject, IArchiveCleanerFoldersManagment
    {
        private static readonly object _lockCreate = new object();
        private static ArchiveCleanerFoldersManagment _instance;
        private readonly IArchiveCleanerFolders _gueue;
        private readonly IArchiveCleanerStrategy _archiveCleanerStrategy;
        private RecurrentTask _taskQueue;
        private readonly IRecordingLoggerImp _logger;
        /// <summary>
        /// Static flag that is set while a drain is running. An overlapping timer tick sees it and
        /// returns at once instead of waiting behind the lock.
        /// </summary>
        private static bool _isExecute;
        private readonly object _lockObj = new object();

        private ArchiveCleanerFoldersManagment(IArchiveCleanerFolders gueue, IArchiveCleanerStrategy archiveCleanerStrategy)
        {
            _logger = RecordingLoggerProvider.Create(GetType().Name);
            _gueue = gueue;
            _archiveCleanerStrategy = archiveCleanerStrategy;

            // The interval is in seconds; for example, a value of 30 gives a 30-second period
            // between queue drains.
            var seconds = ServerNodeParameters.Instance.ServerParameters.ArchiveCleanerFoldersManagment_IntervalCleaning;
            _taskQueue = new RecurrentTask(TimeSpan.FromSeconds(seconds), this.ExecuteQueue,"ArchiveCleanerFoldersManagment execute queue", true);
            _taskQueue.Start();
        }

        /// <summary>
        /// Создает и возвращает экземпляр класса
        /// </summary>
        /// <returns></returns>
        public static IArchiveCleanerFoldersManagment GetInstance(IArchiveCleanerFolders gueue, IArchiveCleanerStrategy archiveCleanerStrategy)
        {
            lock (_lockCreate)
            {
                // Later calls return the first instance and ignore their arguments, so the queue
                // and strategy from the first call stay in use.
                if (_instance != null)
                    return _instance;

                _instance = new ArchiveCleanerFoldersManagment(gueue, archiveCleanerStrategy);

                return _instance;
            }
        }

        /// <summary>
        /// Выполнить очистку синхронно
        /// </summary>
        /// <param name="recordFolder">Папка, которую нужно очистить</param>
        /// <param name="channelGuid">Id канала, в которую будет идти запись</param>
        /// <param name="size">Размер, который нужно очистить в папке</param>
        public void StartSync(MarshalRecordFolder recordFolder, Guid channelGuid, long size)
        {
            // Blocks until the instance lock is free. The cleaned size that ExecuteInternal
            // returns is discarded here.
            ExecuteInternal(new ArchiveCleanerFolder(recordFolder, channelGuid, size));
        }

        /// <summary>
        /// Выполнить очистку асинхронно
        /// </summary>
        /// <param name="recordFolder">Папка, которую нужно очистить</param>
        /// <param name="channelGuid">Id канала, в которую будет идти запись</param>
        /// <param name="size">Размер, который нужно очистить в папке</param>
        public void StartAsync(MarshalRecordFolder recordFolder, Guid channelGuid, long size)
        {
            // Only queues the request; the cleanup itself happens on a later timer tick or during
            // disposal.
            _gueue.AddOrUpdate(new ArchiveCleanerFolder(recordFolder, channelGuid, size), channelGuid, size);
        }

        /// <summary>
        /// Выполнить очистку синхронно
        /// </summary>
        /// <param name="recordFolder">Папка и размеры, которые нужно очистить по каналам</param>
        /// <returns>Размер, который успешно очищен</returns>
        private long ExecuteInternal(ArchiveCleanerFolder recordFolder)
        {
            lock (_lockObj)
            {
                // Returns 0 without cleaning when the request is null, has no folder, has no
                // per-channel sizes, or its folder is not accessible.
                if (recordFolder == null || recordFolder.RecordFolder == null || recordFolder.ChannelSize.Count == 0 || recordFolder.RecordFolder.IsAccessible == false)
                    return 0;

                // The sizes for all channels are summed into one amount; for example, channels
                // needing 100 and 250 give 350 to free in the folder.
                var size = recordFolder.ChannelSize.Select(pair => pair.Value).Sum();
                _logger.Debug("Очистка директории \"{0}\". Размер, необходимый очистить: {1}", recordFolder.Key, size);
                return _archiveCleanerStrategy.StartSync(recordFolder.RecordFolder, size);
            }
        }

        private void ExecuteQueue()
        {
            // Checked before the lock is taken, so a tick that overlaps a running drain is skipped
            // rather than queued.
            if (_isExecute)
                return;

            lock (_lockObj)
            {
                try
                {
                    _isExecute = true;
                    _logger.Debug("Выполнение очистки директорий записи по таймеру");
                    // Takes all pending requests as one batch, and each one is cleaned on its own.
                    var list = _gueue.DequeueAll();
                    foreach (var folder in list)
                    {
                        // A per-folder catch lets one failed folder be logged without stopping the
                        // rest of the batch.
                        try
                        {
                            _logger.Debug("Ключ: {0}", folder.Key);
                            ExecuteInternal(folder);
                        }
                        catch (Exception exception)
                        {
                            _logger.Debug("Неудачная попытка очистки. Key: {0}, Ошибка: {1}", folder.Key, exception.Message);
                            _logger.Debug("StackTrace: {0}", exception.StackTrace);
                        }
                    }
                }
                catch (Exception exception)
                {
                    _logger.Debug("Неудачная попытка очистки. Ошибка: {0}", exception.Message);
                    _logger.Debug("StackTrace: {0}", exception.StackTrace);
                }
                finally
                {
                    // Reset in finally so that an exception from DequeueAll cannot leave every
                    // later tick skipped.
                    _isExecute = false;
                }
            }
        }

        protected override void DisposeObject()
        {
            // A final drain on the disposing thread processes requests still queued before the
            // timer is stopped.
            ExecuteQueue();
            _taskQueue.Stop();
            _taskQueue = null;

            _logger.Dispose();
        }
    }
}
