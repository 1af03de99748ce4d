using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingParams;
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingQueues.Interfaces;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.TaskServer.ArchiveService.Recording.RecordingQueues
{
    /// <summary>
    /// Представляет реализацию интерфейса <see cref="IRecordingEventManager"/> для управления событиями записи.
    /// </summary>
    internal class RecordingEventManager : IRecordingEventManager, IDisposable
    {
        private readonly IRecordingQueueEventsStrategy _queueEventsStrategy;
        /// <summary>
        /// The lock on this list also guards the reads of the file list in AddInQueue.
        /// </summary>
        private readonly List<MarshalArchiveEvent> _archiveEvents = new List<MarshalArchiveEvent>();
        private readonly List<MarshalRecordFile> _recordFiles = new List<MarshalRecordFile>();

        /// <summary>
        /// Использование нового экземпляра <see cref="RecordingEventManager"/> класса.
        /// </summary>
        public RecordingEventManager(IRecordingQueueEventsStrategy queueEventsStrategy)
        {
            _queueEventsStrategy = queueEventsStrategy;
        }

        /// <summary>
        /// Получение события по идентификатору.
        /// </summary>
        /// <param name="guid">Идентификатор события.</param>
        /// <returns>Событие.</returns>
        public MarshalArchiveEvent Get(Guid guid)
        {
            lock (_archiveEvents)
            {
                // Returns null when no event has this Guid; if the Guid appears twice, the first
                // added wins.
                return _archiveEvents.FirstOrDefault(ae => ae.Guid == guid);
            }
        }

        /// <summary>
        /// Получение всех событий по типу.
        /// </summary>
        /// <param name="eventType">Тип события.</param>
        /// <returns>Все события указанного <paramref name="eventType">типа</paramref>, если они есть; иначе пустой список.</returns>
        public List<MarshalArchiveEvent> GetByType(MarshalRecordEventType eventType)
        {
            List<MarshalArchiveEvent> result;
            lock (_archiveEvents)
            {
                // ToList copies the matches so callers can enumerate them outside the lock; the
                // events themselves are shared objects.
                result = _archiveEvents
                    .Where(et => et.EventType == eventType)
                    .Select(et => et)
                    .ToList();
            }
            return result;
        }

        /// <summary>
        /// Получение всех событий.
        /// </summary>
        /// <returns>Все события, если они есть; иначе пустой список.</returns>
        public List<MarshalArchiveEvent> GetAll()
        {
            lock (_archiveEvents)
            {
                return _archiveEvents.ToList();
            }
        }

        /// <summary>
        /// Получение всех типов событий.
        /// </summary>
        /// <returns>Все типы событий, если они есть; иначе пустой список.</returns>
        public List<MarshalRecordEventType> GetAllTypes()
        {
            lock (_archiveEvents)
            {
                var result = new List<MarshalRecordEventType>();
                // Types come back in order of first appearance, without duplicates.
                foreach (var et in _archiveEvents.ToList())
                {
                    if (!result.Contains(et.EventType))
                    {
                        result.Add(et.EventType);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Добавление события записи в очередь на асинхронное сохранение в архиве.
        /// </summary>
        /// <param name="archiveEvent">Событие архива.</param>
        public void AddInQueue(MarshalArchiveEvent archiveEvent)
        {
            lock (_archiveEvents)
            {
                // Picks the earliest open file that started at or before the event. Example: with
                // open files started at 10:00 and 10:05, an event at 10:07 links to the 10:00
                // file, and an event at 09:59 links to none.
                var recordFile = _recordFiles
                    .OrderBy(f => f.StartRecord)
                    .FirstOrDefault(f => f.StartRecord <= archiveEvent.StartTime && !f.StopRecord.HasValue);
                // Skipping a Guid already linked keeps the file's list free of duplicates and
                // avoids requeueing an unchanged file.
                if (recordFile != null && !recordFile.Events.Contains(archiveEvent.Guid))
                {
                    recordFile.Events.Add(archiveEvent.Guid);
                    _queueEventsStrategy.StartAddOrUpdateAsync(recordFile);
                }
                // The event is kept even when no open file matched; CreateFile links every active
                // event to the next file started.
                _archiveEvents.Add(archiveEvent);
                _queueEventsStrategy.StartAddOrUpdateAsync(archiveEvent);
            }
        }

        /// <summary>
        /// Добавление или остановка файла записи.
        /// </summary>
        /// <param name="recordParams">Параметры записи файла.</param>
        /// <param name="isCreated">true - создание файла записи; иначе false</param>
        public void AddOrStopFile(RecordingStartedParams recordParams, bool isCreated)
        {
            // False means recording of the file has stopped.
            if (isCreated)
            {
                CreateFile(recordParams);
            }
            else
            {
                RemoveFile(recordParams);
            }
        }

        /// <summary>
        /// Обновление файла записи.
        /// </summary>
        public void UpdateFile(RecordingStrategy.EventArgs.RecordParamsChangedEventArgs recordParams)
        {
            // Matches by path only, so a file with a blank path is never updated, and only the
            // first match is changed.
            var recordFile = _recordFiles.ToList().FirstOrDefault(rf => !string.IsNullOrWhiteSpace(rf.FilePath) && rf.FilePath == recordParams.RecordingParams.Path);
            // Requeues only when a value really changed, so repeated notifications with equal
            // values do not trigger saves.
            if (recordFile != null &&
                (recordFile.AudioEncodeMode != recordParams.RecordingParams.AudioEncodeMode ||
                 recordFile.EncodeMode != recordParams.RecordingParams.EncodeMode ||
                 recordFile.Fps != recordParams.RecordingParams.FrameRate))
            {
                recordFile.AudioEncodeMode = recordParams.RecordingParams.AudioEncodeMode;
                recordFile.EncodeMode = recordParams.RecordingParams.EncodeMode;
                recordFile.Fps = recordParams.RecordingParams.FrameRate;
                _queueEventsStrategy.StartAddOrUpdateAsync(recordFile);
            }
        }

        /// <summary>
        /// Удаление элемента из внутреннего списка и установка необходимых параметров для асинхронного обновления в архиве.
        /// </summary>
        /// <param name="archiveEvent">Событие.</param>
        public void RemoveFromQueueSetStop(MarshalArchiveEvent archiveEvent)
        {
            lock (_archiveEvents)
            {
                // Get takes the same lock again; Monitor locks are re-entrant on one thread, so
                // this call does not block.
                var deleteEvent = Get(archiveEvent.Guid);
                // An unknown Guid queues nothing.
                if (deleteEvent != null)
                {
                    // The stored instance is removed, but the passed-in object is the one that
                    // receives the stop time and is queued.
                    _archiveEvents.Remove(deleteEvent);
                    // A stop time already set by the caller is kept.
                    if (!archiveEvent.StopTime.HasValue)
                    {
                        archiveEvent.StopTime = DateTime.Now;
                    }
                    _queueEventsStrategy.StartAddOrUpdateAsync(archiveEvent);
                }
            }
        }

        /// <summary>
        /// Получение количества событий в списке.
        /// </summary>
        /// <returns>Количество событий в списке.</returns>
        public int Count()
        {
            return _archiveEvents.Count;
        }

        /// <summary>
        /// Есть ли события данного типа на указанном канале?
        /// </summary>
        /// <returns>true - типы событий в списке есть; иначе false</returns>
        public bool HasAny(Guid channel, MarshalRecordEventType type)
        {
            lock (_archiveEvents)
            {
                // True only when a single event matches both the channel and the type.
                return _archiveEvents.Any(ethr => ethr.ChannelGuid == channel && ethr.EventType == type);
            }
        }

        /// <summary>
        /// Получение события по <see cref="ExternalEvent"/> из очереди.
        /// <specification>
        /// Если событие не найдено возвращает null.
        /// </specification>
        /// </summary>
        /// <param name="externalEventGuid">Идентификатор внешнего события.</param>
        /// <returns>Событие с указанным идентификатором внешнего события.</returns>
        public MarshalArchiveEvent GetExternalEventFromQueue(Guid externalEventGuid)
        {
            // Reads the save queue, which can still hold items already dropped from the local
            // lists.
            return _queueEventsStrategy.GetExternalEventFromQueue(externalEventGuid);
        }

        /// <summary>
        /// Получение файлов записи из очереди по <see cref="MarshalArchiveEvent"/>.
        /// </summary>
        /// <param name="eventGuid">Идентификатор события.</param>
        /// <returns>Файлы записи с указанным идентификатором события.</returns>
        public List<MarshalRecordFile> GetRecordFileFromQueue(Guid eventGuid)
        {
            return _queueEventsStrategy.GetRecordFileFromQueue(eventGuid);
        }

        /// <summary>
        /// Удаляется запись файла записи и событий из очереди для указанного канала.
        /// </summary>
        /// <param name="channelGuid">Идентификатор канала.</param>
        public void RemoveQueueEventsForChannel(Guid channelGuid)
        {
            _queueEventsStrategy.RemoveQueueEventsForChannel(channelGuid);
        }

        /// <summary>
        /// Получение событий из очереди для синхронизации между нодами.
        /// </summary>
        /// <returns>Все события.</returns>
        public List<MarshalArchiveEvent> GetEvents()
        {
            return _queueEventsStrategy.GetEvents();
        }

        /// <summary>
        /// Получение файлов записи из очереди для синхронизации между нодами.
        /// </summary>
        /// <returns>Все файлы записи.</returns>
        public List<MarshalRecordFile> GetFiles()
        {
            return _queueEventsStrategy.GetFiles();
        }

        /// <summary>
        /// Обновление событий из очереди с нод
        /// </summary>
        public void UpdateEventsFromNodes(List<MarshalArchiveEvent> events, List<MarshalRecordFile> files)
        {
            // Events from other nodes go only into the save queue, not into the local list, so
            // Get, HasAny and Count do not see them.
            foreach (var nodeEvent in events)
            {
                _queueEventsStrategy.StartAddOrUpdateAsync(nodeEvent);
            }

            foreach (var nodeFile in files)
            {
                // A file deleted on another node is removed from the queue instead of being saved.
                if (nodeFile.IsDeleted)
                {
                    _queueEventsStrategy.StartRemoveAsync(nodeFile);
                }
                else
                {
                    _queueEventsStrategy.StartAddOrUpdateAsync(nodeFile);
                }
            }
        }

        #region Private/protected members.

        // Создание файла записи.
        private void CreateFile(RecordingStartedParams startedParams)
        {
            var recordFile = new MarshalRecordFile(ServerNodeParameters.Instance.CurrentServer)
            {
                IsCreated = true,
                Guid = Guid.NewGuid(),
                FilePath = startedParams.Path,
                StartRecord = startedParams.StartDate,
                ChannelGuid = startedParams.ChannelGuid,
                EncodeMode = startedParams.EncodeMode,
                Fps = startedParams.FrameRate,
                VendorId = (int)startedParams.VendorId,
                AudioEncodeMode = startedParams.AudioEncodeMode,
            };
            lock (_archiveEvents)
            {
                _recordFiles.Add(recordFile);
                // Every active event is linked to the new file, with no check of channel or start
                // time.
                foreach (var archiveEvent in _archiveEvents.ToList())
                {
                    AddToRecordFile(archiveEvent, recordFile);
                }
            }
            // Queued again after linking, so the file is saved even when no event is active.
            _queueEventsStrategy.StartAddOrUpdateAsync(recordFile);
        }

        // Добавление соответствующего события и файла записи.
        private void AddToRecordFile(MarshalArchiveEvent archiveEvent, MarshalRecordFile recordFile)
        {
            if (recordFile == null || archiveEvent == null)
            {
                return;
            }
            if (!recordFile.Events.Contains(archiveEvent.Guid))
            {
                recordFile.Events.Add(archiveEvent.Guid);
                _queueEventsStrategy.StartAddOrUpdateAsync(recordFile);
            }
        }

        // Удаление файла записи.
        private void RemoveFile(RecordingStartedParams recordParams)
        {
            lock (_archiveEvents)
            {
                // A stop for a path with no open file does nothing.
                var recordFile = _recordFiles
                    .FirstOrDefault(rf => rf.FilePath == recordParams.Path);
                if (recordFile != null)
                {
                    // A file that passed validation gets a stop time; one that failed is marked
                    // deleted and gets no stop time.
                    if (recordParams.AfterSaveValidationPassed)
                    {
                        recordFile.StopRecord = DateTime.Now;
                    }
                    else
                    {
                        recordFile.IsDeleted = true;
                    }
                    // Queued before removal; once removed from the list, AddInQueue can no longer link
                    // events to this file.
                    _queueEventsStrategy.StartAddOrUpdateAsync(recordFile);
                    _recordFiles.Remove(recordFile);
                }
            }
        }

        #endregion

        #region Implementation of IDisposable

        private bool _isDisposed;

        public void Dispose()
        {
            // Repeated calls do nothing.
            if (_isDisposed)
            {
                return;
            }
            _isDisposed = true;
            // Every remaining event and open file is closed with the current time and queued.
            foreach (var archiveEvent in _archiveEvents.ToList())
            {
                archiveEvent.StopTime = DateTime.Now;
                _queueEventsStrategy.StartAddOrUpdateAsync(archiveEvent);
            }
            foreach (var recordFile in _recordFiles.ToList())
            {
                recordFile.StopRecord = DateTime.Now;
                _queueEventsStrategy.StartAddOrUpdateAsync(recordFile);
            }
            _archiveEvents.Clear();
        }

        #endregion
    }
}
