/*
 * Saves archive events and record files to the database by two paths. Sync methods save one item
 * at once, under a lock, through the repositories' plain Create, Update and Delete calls. Async
 * methods only enqueue; a recurrent task started in the constructor later dequeues every group,
 * sorts it and writes it within one connection and transaction. Both paths take _lockObj, so a
 * direct save never runs during a batch flush. Failed saves go back to the queue until a retry
 * limit is reached, and queued items of channels marked as removed are dropped.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.Repository.Interfaces.Archive;
using GARVOLIX.TaskServer.ArchiveService.Recording.Interfaces;
using GARVOLIX.TaskServer.ArchiveService.RecordingLogger;
using GARVOLIX.TaskServer.ArchiveService.RecordingLogger.Interfaces;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.TaskServer.ArchiveService.Recording.RecordingQueues
{
    /// <summary>
    /// Cleanup runs through the DisposeObject override of RecordingObject. It blocks until any
    /// running flush ends and then flushes once more.
    /// </summary>
    internal class RecordingQueueEventsManagment : RecordingObject,
        IRecordingQueueEventsManagment
    {
        /// <summary>
        /// Shared by StartInternal and ExecuteQueueInternal, so a single synchronous save and a
        /// whole timer flush never overlap.
        /// </summary>
        private readonly object _lockObj = new object();
        /// <summary>
        /// Holds the pending RecordingEvent items grouped by string key. Failed saves are
        /// re-enqueued here, and Complete states are passed to its EventComplete instead of a
        /// repository.
        /// </summary>
        private readonly IRecordingQueueEvents _gueue;
        private readonly IArchiveEventRepository _archiveEventRepository;
        private readonly IRecordFileRepository _fileRepository;
        /// <summary>
        /// Periodic driver of ExecuteQueue. DisposeObject stops it and sets it to null after the
        /// final flush.
        /// </summary>
        private RecurrentTask _taskQueue;
        private readonly IRecordingLoggerImp _logger;
        /// <summary>
        /// Static, so one flag is shared by every instance of this class. While any instance is
        /// inside ExecuteQueueInternal, timer ticks on all instances return at once.
        /// </summary>
        private static bool _isExecute;
        /// <summary>
        /// Set first in DisposeObject, so timer ticks that arrive during disposal do nothing.
        /// </summary>
        private bool _isDisposed;
        /// <summary>
        /// Signalled while no flush is running. ExecuteQueueInternal resets it on entry and sets it
        /// in finally, and DisposeObject waits on it before its final flush.
        /// </summary>
        private ManualResetEvent _controlRecordingDisposed;
        /// <summary>
        /// Maps a channel Guid to the local time it was marked removed. Batch flushes consult it to
        /// skip that channel's queued items, and entries older than ten minutes are purged.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, DateTime> _removedChannelGuids = new ConcurrentDictionary<Guid, DateTime>();

        /// <param name="gueue"></param> очередь
        /// <param name="fileRepository"></param> сохранение RecordFile
        /// <param name="archiveEventRepository"></param> сохранение ArchiveEvent
        public RecordingQueueEventsManagment(IRecordingQueueEvents gueue,
            IRecordFileRepository fileRepository, IArchiveEventRepository archiveEventRepository)
        {
            _gueue = gueue;
            _fileRepository = fileRepository;
            _archiveEventRepository = archiveEventRepository;
            _logger = RecordingLoggerProvider.Create(GetType().Name);

            // Created signalled, so disposal before any flush has run does not block.
            _controlRecordingDisposed = new ManualResetEvent(true);
            // The configured save interval is multiplied by 1000 before it is passed to the task;
            // a setting of 5 becomes 5000.
            _taskQueue = new RecurrentTask(ServerNodeParameters.Instance.ServerParameters.RecordingQueueEventsManagment_IntervalSave * 1000,
                ExecuteQueue, "RecordingQueueEventsManagment execute queue", true);
            // Periodic flushing begins as soon as the object is constructed, so the queue and
            // repositories must be usable by then.
            _taskQueue.Start();
        }

        #region Control

        /// <summary>
        /// Добавление в очередь на запись события с синхронным сохранением в БД
        /// </summary>
        public void StartAddSync(MarshalArchiveEvent archiveEvent)
        {
            // Saves at once on the caller's thread without touching the queue, unless the save
            // fails, in which case SaveInDatabase re-queues the event for the timer.
            StartInternal(archiveEvent, RecordingEventState.Add);
        }

        /// <summary>
        /// Добавление в очередь на запись события с асинхронным сохранением в БД
        /// </summary>
        public void StartAddAsync(MarshalArchiveEvent archiveEvent)
        {
            // Queued only. It reaches the database on the next timer flush, inside that flush's
            // transaction.
            _gueue.Equeue(new RecordingEvent(archiveEvent, RecordingEventState.Add));
        }

        /// <summary>
        /// Добавление в очередь на обовление события с синхронным сохранением в БД
        /// </summary>
        public void StartUpdateSync(MarshalArchiveEvent archiveEvent)
        {
            StartInternal(archiveEvent, RecordingEventState.Update);
        }

        /// <summary>
        /// Добавление в очередь на обовление события с асинхронным сохранением в БД
        /// </summary>
        public void StartUpdateAsync(MarshalArchiveEvent archiveEvent)
        {
            _gueue.Equeue(new RecordingEvent(archiveEvent, RecordingEventState.Update));
        }

        /// <summary>
        /// Добавление в очередь на обновление события с синхронным сохранением в БД
        /// </summary>
        public void StartCompleteSync(MarshalArchiveEvent archiveEvent)
        {
            StartInternal(archiveEvent, RecordingEventState.Complete);
        }

        /// <summary>
        /// Добавление в очередь на обновление события с асинхронным сохранением в БД
        /// </summary>
        public void StartCompleteAsync(MarshalArchiveEvent archiveEvent)
        {
            _gueue.Equeue(new RecordingEvent(archiveEvent, RecordingEventState.Complete));
        }

        /// <summary>
        /// Добавление в очередь на запись файла с синхронным сохранением в БД
        /// </summary>
        public void StartAddSync(MarshalRecordFile recordFile)
        {
            StartInternal(recordFile, RecordingEventState.Add);
        }

        /// <summary>
        /// Добавление в очередь на запись файла с асинхронным сохранением в БД
        /// </summary>
        public void StartAddAsync(MarshalRecordFile recordFile)
        {
            _gueue.Equeue(new RecordingEvent(recordFile, RecordingEventState.Add));
        }

        /// <summary>
        /// Добавление в очередь на обновление файла с синхронным сохранением в БД
        /// </summary>
        public void StartUpdateSync(MarshalRecordFile recordFile)
        {
            StartInternal(recordFile, RecordingEventState.Update);
        }

        /// <summary>
        /// Добавление в очередь на обновление файла с асинхронным сохранением в БД
        /// </summary>
        public void StartUpdateAsync(MarshalRecordFile recordFile)
        {
            _gueue.Equeue(new RecordingEvent(recordFile, RecordingEventState.Update));
        }

        /// <summary>
        /// Добавление в очередь на обновление файла с синхронным сохранением в БД
        /// </summary>
        public void StartCompleteSync(MarshalRecordFile recordFile)
        {
            StartInternal(recordFile, RecordingEventState.Complete);
        }

        /// <summary>
        /// Добавление в очередь на обновление файла с асинхронным сохранением в БД
        /// </summary>
        public void StartCompleteAsync(MarshalRecordFile recordFile)
        {
            _gueue.Equeue(new RecordingEvent(recordFile, RecordingEventState.Complete));
        }

        /// <summary>
        /// Добавление в очередь на удаление файла с синхронным удалением из БД
        /// </summary>
        public void StartRemoveSync(MarshalRecordFile recordFile)
        {
            // Goes to _fileRepository.Delete immediately. The removed-channel filter is not
            // consulted on this direct path.
            StartInternal(recordFile, RecordingEventState.Remove);
        }

        /// <summary>
        /// Добавление в очередь на удаление файла с асинхронным сохранением из БД
        /// </summary>
        public void StartRemoveAsync(MarshalRecordFile recordFile)
        {
            _gueue.Equeue(new RecordingEvent(recordFile, RecordingEventState.Remove));
        }

        /// <summary>
        /// Метод поиска вошедшего события в очерди
        /// </summary>
        /// <param name="externalEventGuid"></param> Guid вошедшего события
        public MarshalArchiveEvent GetExternalEventFromQueue(Guid externalEventGuid)
        {
            // Looks only in the pending queue, not the database, so it finds events that have not
            // been flushed yet.
            return _gueue.GetExternalEventFromQueue(externalEventGuid);
        }

        /// <summary>
        /// Метод получения из очереди событий по Guid вошедшего события
        /// </summary>
        /// <param name="eventGuid"></param> Guid вошедшего события
        public List<MarshalRecordFile> GetRecordFileFromQueue(Guid eventGuid)
        {
            return _gueue.GetRecordFileFromQueue(eventGuid);
        }

        /// <summary>
        /// Метод добавляет канал устройства в коллекцию удаленных каналов, помечая канал как удаленный для прерывания сохранения данных записи в базу данных
        /// </summary>
        public void RemoveQueueEventsForChannel(Guid channelGuid)
        {
            // TryAdd keeps the first timestamp if the channel is already marked. Marking it again
            // does not extend its ten-minute lifetime.
            _removedChannelGuids.TryAdd(channelGuid, DateTime.Now);

            _logger.Debug("RemoveQueueEventsForChannel(): В коллекции удаленных каналов устройств добавлен канал с Guid='{0}'", channelGuid);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Добавление в очередь
        /// </summary>
        /// <param name="obj"> записываемый объект</param>
        /// <param name="state"> Состояние записи</param>
        private void StartInternal<T>(T obj, RecordingEventState state) where T : class
        {
            // Taking the flush lock means a direct save waits while a timer flush is running.
            lock (_lockObj)
            {
                // A null object is ignored silently, with no save and no log entry.
                if (obj == null)
                    return;

                // The record-file cast is tried first; whichever cast succeeds decides the
                // RecordingEvent constructor used. Any other type is ignored.
                var mrf = obj as MarshalRecordFile;
                if (mrf != null)
                {
                    ExecuteInternal(new RecordingEvent(mrf, state));
                    return;
                }

                var archive = obj as MarshalArchiveEvent;
                if (archive != null)
                    ExecuteInternal(new RecordingEvent(archive, state));
            }
        }

        /// <summary>
        /// Сохранение события записи в БД
        /// </summary>
        private bool ExecuteInternal(RecordingEvent recordingEvent)
        {
            // Both branches below call the same SaveInDatabase. The type checks only reject
            // objects that are neither of the two supported types.
            if (recordingEvent == null || recordingEvent.Obj == null)
            {
                return false;
            }

            var archiveObj = recordingEvent.Obj as MarshalArchiveEvent;
            if (archiveObj != null)
            {
                return SaveInDatabase(recordingEvent);
            }

            var recordFileObj = recordingEvent.Obj as MarshalRecordFile;
            if (recordFileObj != null)
            {
                return SaveInDatabase(recordingEvent);
            }

            return false;
        }

        /// <summary>
        /// Запись в базу
        /// </summary>
        private bool SaveInDatabase(RecordingEvent recordingEvent)
        {
            try
            {
                // SaveInDatabase branches on the runtime type of Obj and then on State. Each
                // repository call runs outside any shared transaction.
                var archiveObj = recordingEvent.Obj as MarshalArchiveEvent;

                if (archiveObj != null)
                {
                    switch (recordingEvent.State)
                    {
                        case RecordingEventState.Add:
                            _archiveEventRepository.Create(archiveObj);
                            break;
                        case RecordingEventState.Update:
                            _archiveEventRepository.Update(archiveObj);
                            break;
                        case RecordingEventState.Complete:
                            // Complete writes nothing to the database here; it only tells the
                            // queue that the event is finished.
                            _gueue.EventComplete(archiveObj);
                            break;
                        // For archive events, Remove and any other state fall through to this
                        // default, so nothing is written and the method still returns true.
                        default:
                            break;
                    }
                }
                else
                {
                    var recordFileObj = recordingEvent.Obj as MarshalRecordFile;
                    if (recordFileObj != null)
                    {
                        switch (recordingEvent.State)
                        {
                            case RecordingEventState.Add:
                                _fileRepository.Create(recordFileObj);
                                break;
                            case RecordingEventState.Update:
                                _fileRepository.Update(recordFileObj);
                                break;
                            case RecordingEventState.Remove:
                                _fileRepository.Delete(recordFileObj);
                                break;
                            case RecordingEventState.Complete:
                                _gueue.EventComplete(recordFileObj);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // При ошибке сохранения увеличивается счетчик попыток, событие возвращается в очередь
                recordingEvent.IncrementCount();

                //  проверка количества попыток записи события в БД
                if (recordingEvent.Count == ServerNodeParameters.Instance.ServerParameters.RecordService_RecordThread_CountSave)
                {
                    // The event is dropped only when the count, after incrementing, equals the
                    // configured limit exactly. With a limit of 3, a count going 1, 2, 3 re-queues
                    // twice and then discards the event.
                    _logger.Debug("Удаление из очереди в связи с превышением количества попыток сохранения Guid: {0}", recordingEvent.Guid);
                    return false;
                }

                _logger.Debug("Ошибка при сохранении в БД. Guid:{0}, Ключ: {1}, Объект: {2}, Ошибка: {3}",
                        recordingEvent.Guid, recordingEvent.Key, SerializationObject(recordingEvent),
                        ex.Message);
                _logger.Debug("StackTrace: {0}", ex.StackTrace);

                // Returned to the async queue, so a failed synchronous save is retried by the next
                // timer flush.
                _gueue.Equeue(recordingEvent);
                return false;
            }

            // True only when no exception was thrown, even if the state matched no case.
            return true;
        }

        /// <summary>
        /// таймерное сохранение в базу из очереди
        /// </summary>
        private void ExecuteQueue()
        {
            // Skips this tick while a flush is already running. Because the flag is static, a
            // flush in any instance counts.
            if (_isExecute)
                return;

            if (_isDisposed)
                return;

            // Expired removed-channel marks are purged before flushing. A channel marked more than
            // ten minutes ago is no longer filtered in this flush.
            ExecuteEmptyRemovedChannelGuids();

            ExecuteQueueInternal();
        }

        /// <summary>
        /// Метод удаляет неактуальные Guid удаленных каналов устройств из коллекции удаленных каналов
        /// </summary>
        private void ExecuteEmptyRemovedChannelGuids()
        {
            // One snapshot time is used for the whole pass. The ToList copy below lets entries be
            // removed while the loop iterates.
            DateTime now = DateTime.Now;
            foreach (var removedChannelGuid in _removedChannelGuids.ToList())
            {
                // An entry marked at time T is kept at T plus 9 minutes and removed at T plus 11
                // minutes; exactly 10 minutes still counts as fresh.
                if (now.Subtract(removedChannelGuid.Value) <= TimeSpan.FromMinutes(10))
                {
                    continue;
                }

                DateTime removedTime;
                // TryRemove can fail if the entry is already gone, in which case nothing is
                // logged.
                if (_removedChannelGuids.TryRemove(removedChannelGuid.Key, out removedTime))
                {
                    _logger.Debug("ExecuteEmptyRemovedChannelGuids(): Из коллекции удаленных каналов устройств убран канал с Guid='{0}'", removedChannelGuid.Key);
                }
            }
        }

        /// <summary>
        /// Сохранение очереди
        /// </summary>
        private void ExecuteQueueInternal()
        {
            // The same lock as StartInternal, so direct saves wait for the whole batch and its
            // commit.
            lock (_lockObj)
            {
                List<KeyValuePair<string, LinkedList<RecordingEvent>>> dict = null;

                try
                {
                    // Raised inside the try so that the finally always clears it, even when
                    // Dequeue or the connection fails.
                    _isExecute = true;

                    if (_controlRecordingDisposed != null)
                    {
                        // Puts DisposeObject's wait on hold until the finally below signals again.
                        // The null check covers the final flush, which runs after disposal has
                        // released the handle.
                        _controlRecordingDisposed.Reset();
                    }

                    // Выборка очереди
                    dict = _gueue.Dequeue();

                    // The count is the total number of events across all dequeued groups, for
                    // example two groups of 3 and 4 log 7.
                    _logger.Debug("Выполнение сохранения очереди в БД по таймеру. Событий до сохранения в БД: {0}",
                        dict.Sum(e => e.Value.Count));

                    // The connection comes from the archive event repository, but record-file
                    // commands in the same batch share it and its transaction.
                    using (IDbConnection connection = _archiveEventRepository.GetConnection())
                    {
                        connection.Open();

                        using (IDbTransaction transaction = connection.BeginTransaction())
                        {
                            try
                            {
                                foreach (var events in dict)
                                {
                                    // Each group is copied and sorted with RecordingEvent's own
                                    // ordering, so the queue's linked list is left unchanged.
                                    List<RecordingEvent> listEvents = events.Value.ToList();
                                    listEvents.Sort();

                                    //сохранение очереди 
                                    //проверка последний элемент очереди на  статус удаления

                                    RecordingEvent removEvent = listEvents.LastOrDefault();
                                    // If the last event after sorting is Remove, only that event
                                    // runs and earlier ones in the group are skipped; a group
                                    // sorted as Add, Update, Remove issues only the delete.
                                    if (removEvent != null && removEvent.State == RecordingEventState.Remove)
                                    {
                                        ExecuteQueueInternal(removEvent, connection, transaction);
                                        continue;
                                    }

                                    // Otherwise every event in the group runs in sorted order
                                    // within the shared transaction.
                                    foreach (var rec in listEvents)
                                    {
                                        ExecuteQueueInternal(rec, connection, transaction);
                                    }
                                }

                                // One commit covers all groups. Until it succeeds, nothing from
                                // this flush is persisted.
                                transaction.Commit();
                            }
                            catch (Exception ex)
                            {
                                _logger.Debug("Неудачная попытка сохранения. Ошибка: {0}", ex.Message);
                                _logger.Debug("StackTrace: {0}", ex.StackTrace);

                                // After the rollback the error is passed on, so the outer catch
                                // re-queues the dequeued items.
                                transaction.Rollback();
                                // The error is rethrown after rollback so that the outer catch can
                                // log it and re-queue the dequeued groups.
                                throw;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Reached on dequeue, connection, command or commit errors.
                    _logger.Debug("Ошибка: {0}", ex.Message);
                    _logger.Debug("StackTrace: {0}", ex.StackTrace);

                    // при неудачном коммите вернуть назад в очередь
                    if (dict != null)
                    {
                        // Every dequeued event is enqueued again, whatever its state or its
                        // outcome in the batch. If Dequeue itself threw, dict is still null and
                        // nothing is re-queued.
                        foreach (var item in dict)
                        {
                            foreach (var itemLinkedList in item.Value)
                            {
                                _gueue.Equeue(itemLinkedList);
                            }
                        }
                    }
                }
                finally
                {
                    // Always cleared, so a failed flush does not block later timer ticks.
                    _isExecute = false;

                    if (_controlRecordingDisposed != null)
                    {
                        // Releases DisposeObject if it is waiting on this flush.
                        _controlRecordingDisposed.Set();
                    }
                }
            }
        }

        /// <summary>
        /// Сохранение объекта в очерди в БД
        /// С последующим удалением из очерди
        /// </summary>
        private void ExecuteQueueInternal(RecordingEvent recordEvent)
        {
            // Variant without a transaction. It logs before and after, and leaves retry and
            // re-queue handling to ExecuteInternal.
            _logger.Debug("Попытка сохранения. Guid: {0}, Key: {1}, Объект: {2}", recordEvent.Guid,
                        recordEvent.Key, SerializationObject(recordEvent));
            if (!ExecuteInternal(recordEvent))
            {
                _logger.Debug("Неудачная попытка сохранения. Guid: {0}, Key: {1}, Объект: {2}",
                    recordEvent.Guid, recordEvent.Key, SerializationObject(recordEvent));
            }
        }

        /// <summary>
        /// Сохранение объекта в очерди в БД
        /// С последующим удалением из очерди для асинхронной записи
        /// </summary>
        private void ExecuteQueueInternal(RecordingEvent recordEvent, IDbConnection connection, IDbTransaction transaction)
        {
            // The description is built once, before the save, so both log lines show the attempt
            // count as it was when the attempt began.
            var recordInfo = string.Format("Guid: {0}, Key: {1}, Объект: {2}", recordEvent.Guid, recordEvent.Key, SerializationObject(recordEvent));

            _logger.Debug("Попытка сохранения. {0}", recordInfo);

            var imarshallinkedchannel = recordEvent.Obj as IMarshalLinkedChannel;

            // Only objects that implement IMarshalLinkedChannel can be filtered. Events of a
            // channel marked in the last ten minutes are removed from the queue and never saved.
            if (imarshallinkedchannel != null && _removedChannelGuids.ContainsKey(imarshallinkedchannel.ChannelGuid))
            {
                _gueue.Remove(recordEvent);

                _logger.Debug("Канал удален. Попытка сохранения '{0}' прервана", recordInfo);
                return;
            }

            // A false result has already been handled inside SaveInDatabase by re-queueing or
            // dropping; here it is only logged.
            if (!ExecuteInternal(recordEvent, connection, transaction))
            {
                _logger.Debug("Неудачная попытка сохранения. {0}", recordInfo);
            }
        }

        /// <summary>
        /// Сохранение события записи в БД
        /// </summary>
        private bool ExecuteInternal(RecordingEvent recordingEvent, IDbConnection connection, IDbTransaction transaction)
        {
            // Same type dispatch as the non-transactional ExecuteInternal, but it passes the
            // caller's connection and transaction on.
            if (recordingEvent == null || recordingEvent.Obj == null)
            {
                return false;
            }

            var archiveObj = recordingEvent.Obj as MarshalArchiveEvent;
            if (archiveObj != null)
            {
                return SaveInDatabase(recordingEvent, connection, transaction);
            }

            var recordFileObj = recordingEvent.Obj as MarshalRecordFile;
            // Objects of any other type return false without logging or re-queueing.
            if (recordFileObj == null)
                return false;

            return SaveInDatabase(recordingEvent, connection, transaction);
        }

        /// <summary>
        /// Запись в базу
        /// </summary>
        private bool SaveInDatabase(RecordingEvent recordingEvent, IDbConnection connection, IDbTransaction transaction)
        {
            // Commands are only enlisted in the caller's transaction; nothing is durable until
            // ExecuteQueueInternal commits.
            try
            {
                var archiveObj = recordingEvent.Obj as MarshalArchiveEvent;

                if (archiveObj != null)
                {
                    switch (recordingEvent.State)
                    {
                        case RecordingEventState.Add:
                            _archiveEventRepository.CreateCommand(
                                archiveObj
                                , connection
                                , transaction);
                            break;
                        case RecordingEventState.Update:
                            _archiveEventRepository.UpdateCommand(
                                archiveObj
                                , connection
                                , transaction);
                            break;
                        // Unlike the direct path, a queued Remove of an archive event does issue a
                        // delete.
                        case RecordingEventState.Remove:
                            _archiveEventRepository.DeleteCommand(
                                archiveObj
                                , connection
                                , transaction);
                            break;
                        // Complete only notifies the queue and adds no command to the transaction.
                        case RecordingEventState.Complete:
                            _gueue.EventComplete(archiveObj);
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    var recordFileObj = recordingEvent.Obj as MarshalRecordFile;
                    if (recordFileObj != null)
                    {
                        // Record files use the same state mapping through _fileRepository.
                        switch (recordingEvent.State)
                        {
                            case RecordingEventState.Add:
                                _fileRepository.CreateCommand(
                                    recordFileObj
                                    , connection
                                    , transaction);
                                break;
                            case RecordingEventState.Update:
                                _fileRepository.UpdateCommand(
                                    recordFileObj
                                    , connection
                                    , transaction);
                                break;
                            case RecordingEventState.Remove:
                                _fileRepository.DeleteCommand(
                                    recordFileObj
                                    , connection
                                    , transaction);
                                break;
                            case RecordingEventState.Complete:
                                _gueue.EventComplete(recordFileObj);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // При ошибке сохранения увеличивается счетчик попыток, событие возвращается в очередь
                recordingEvent.IncrementCount();

                //  проверка количества попыток записи события в БД
                if (recordingEvent.Count == ServerNodeParameters.Instance.ServerParameters.RecordService_RecordThread_CountSave)
                {
                    // The limit check works as in the direct path: the event is discarded once its
                    // count equals the configured limit.
                    _logger.Debug("Удаление из очереди в связи с превышением количества попыток сохранения Guid: {0}", recordingEvent.Guid);                    
                    return false;
                }

                _logger.Debug("Ошибка при сохранении в БД. Guid:{0}, Ключ: {1}, Объект: {2}, Ошибка: {3}",
                        recordingEvent.Guid, recordingEvent.Key, SerializationObject(recordingEvent),
                        ex.Message);
                _logger.Debug("StackTrace: {0}", ex.StackTrace);

                // The event is re-enqueued here while the batch continues. The transaction itself
                // is not rolled back for this one failure.
                _gueue.Equeue(recordingEvent);
                return false;
            }

            // True when the command was issued without an exception; the write is still pending
            // the batch commit.
            return true;
        }

        /// <summary>
        /// Сериализация объекта записи в строку
        /// </summary>
        private string SerializationObject(RecordingEvent recordEvent)
        {
            // Builds a one-line description for the logs. Archive events show their file count,
            // with a null RecordFiles list shown as 0.
            var marshalArchiveEvent = recordEvent.Obj as MarshalArchiveEvent;

            if (marshalArchiveEvent != null)
            {
                return
                    string.Format(
                        "State: {0}, ChannelGuid: {1}, Start: {2}, End: {3}, TotalCount Files: {4}, Попытка сохранения: {5}",
                        recordEvent.State, marshalArchiveEvent.ChannelGuid, marshalArchiveEvent.StartTime, marshalArchiveEvent.StopTime,
                        marshalArchiveEvent.RecordFiles != null ? marshalArchiveEvent.RecordFiles.Count : 0, recordEvent.Count);
            }

            var marshalRecordFile = recordEvent.Obj as MarshalRecordFile;

            if (marshalRecordFile != null)
            {
                return
                    string.Format(
                        "State: {0}, ChannelGuid: {1}, FilePath: {2}, Start:{3}, Stop: {4}, Попытка сохранения: {5}",
                        recordEvent.State, marshalRecordFile.ChannelGuid, marshalRecordFile.FilePath, marshalRecordFile.StartRecord, marshalRecordFile.StopRecord, recordEvent.Count);
            }

            // Returned for any object that is neither of the two supported types.
            return String.Empty;
        }

        #endregion Private Methods

        /// <summary>
        /// Disposal order matters. The flag stops new ticks, the wait lets a running flush finish,
        /// and only then does the final flush run.
        /// </summary>
        protected override void DisposeObject()
        {
            // A second Dispose returns at once.
            if (_isDisposed)
                return;

            _isDisposed = true;

            _logger.Debug("Disposed очередь. Дожидаемся выполнения текущей очереди.");

            // Blocks until any in-progress flush signals from its finally block.
            _controlRecordingDisposed.WaitOne();
            _controlRecordingDisposed.Dispose();
            // Set to null so that the final flush below skips its Reset and Set calls instead of
            // touching a disposed handle.
            _controlRecordingDisposed = null;

            _logger.Debug("Disposed очередь");

            // Calls ExecuteQueueInternal directly, bypassing the _isDisposed check in
            // ExecuteQueue, so items still queued are written once more.
            ExecuteQueueInternal();
            // The task is stopped only after the final flush.
            _taskQueue.Stop();
            _taskQueue = null;

            // The logger is disposed last, after the final flush has written its log lines.
            _logger.Dispose();
        }
    }
}
