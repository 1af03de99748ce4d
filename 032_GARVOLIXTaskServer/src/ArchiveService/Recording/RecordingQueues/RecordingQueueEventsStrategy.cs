/*
 * Saves queued archive events and record files to the database in periodic batches. Callers only
 * enqueue into the holder. A RecurrentTask started in the constructor drains the holder on each
 * tick and writes every item through the repositories in one transaction, and it puts items back
 * when they fail. Items linked to a channel reported as removed are dropped rather than saved, for
 * 10 minutes after the report. Disposal stops new ticks, waits for any running batch, runs one
 * last batch and only then stops the timer and releases the holder.
 */
namespace GARVOLIX.TaskServer.ArchiveService.Recording.RecordingQueues
{
	using System;
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;
	using System.Threading;
	using Holders;
	using Interfaces;
	using MarshalObjects.Marshal;
	using MarshalObjects.Marshal.Archive;
	using MarshalObjects.Utils;
	using Recording;
	using RecordingLogger;
	using RecordingLogger.Interfaces;
	using Repository.Interfaces.Archive;
	using GARVOLIX.TaskServer.Core;

	/// <summary>
	/// Стратегия реализации очереди
	/// </summary>
	internal class RecordingQueueEventsStrategy : RecordingObject, IRecordingQueueEventsStrategy
	{
		#region -- Fields --

		/// <summary>
		/// Lock объект
		/// </summary>
		private readonly object _lockObj = new object();

		/// <summary>
		/// Очередь описывающая строку данных
		/// </summary>
		private readonly IRecordingQueueEventsHolder _gueue;

		/// <summary>
		/// Репозиторий работы с событиями
		/// </summary>
		private readonly IArchiveEventRepository _archiveEventRepository;

		/// <summary>
		/// Репозиторий работы с файлами событий
		/// </summary>
		private readonly IRecordFileRepository _fileRepository;

		/// <summary>
		/// Управление синхронизацией
		/// </summary>
		private RecurrentTask _taskQueue;

		/// <summary>
		/// Контроллер логирования
		/// </summary>
		private readonly IRecordingLoggerImp _logger;

		/// <summary>
		/// Контроллер запуска
		/// </summary>
		private static bool _isExecute;

		/// <summary>
		/// Контроллер освобождения ресурсов
		/// </summary>
		private bool _isDisposed;

		/// <summary>
		/// Управление записью
		/// </summary>
		private ManualResetEvent _controlRecordingDisposed;

		/// <summary>
		/// Контроллер идентификаторов для объектов, которые нельзя сохранять в базу данных (Из-за удаления удаленного устройства)
		/// </summary>
		private readonly ConcurrentDictionary<Guid, DateTime> _removedChannelGuids = new ConcurrentDictionary<Guid, DateTime>();

		#endregion -- Fields --

		#region -- Public Methods --

		/* --------------------------------------------*
		 * Public Methods                              *
		 * --------------------------------------------*/

		public RecordingQueueEventsStrategy(IRecordingQueueEventsHolder gueue, IRecordFileRepository fileRepository, IArchiveEventRepository archiveEventRepository)
		{
			_gueue = gueue;
			_fileRepository = fileRepository;
			_archiveEventRepository = archiveEventRepository;
			_logger = RecordingLoggerProvider.Create(GetType().Name);
			_controlRecordingDisposed = new ManualResetEvent(true);
			// The interval setting is in seconds and is multiplied to milliseconds, so a value of
			// 5 gives 5000 ms. The task starts at once, so saving begins as soon as the object is
			// constructed.
			_taskQueue = new RecurrentTask((ServerNodeParameters.Instance.ServerParameters.RecordingQueueEventsManagment_IntervalSave * 1000), ExecuteQueue, @"RecordingQueueEventsManagment execute queue", true);
			_taskQueue.Start();
		}

		public void StartAddOrUpdateAsync(MarshalArchiveEvent archiveEvent)
		{
			// This only enqueues the item; it reaches the database on the next timer tick.
			_gueue.Equeue(archiveEvent, RecordingEventState.AddOrUpdate);
		}

		public void StartAddOrUpdateAsync(MarshalRecordFile recordFile)
		{
			_gueue.Equeue(recordFile, RecordingEventState.AddOrUpdate);
		}

		public void StartRemoveAsync(MarshalRecordFile recordFile)
		{
			_gueue.Equeue(recordFile, RecordingEventState.Remove);
		}

		public MarshalArchiveEvent GetExternalEventFromQueue(Guid externalEventGuid)
		{
			return _gueue.GetExternalEventFromQueue(externalEventGuid);
		}

		public List<MarshalRecordFile> GetRecordFileFromQueue(Guid eventGuid)
		{
			return _gueue.GetRecordFileFromQueue(eventGuid);
		}

		public void RemoveQueueEventsForChannel(Guid channelGuid)
		{
			// TryAdd keeps the first timestamp for a channel, so repeating the call does not
			// extend the 10-minute window.
			_removedChannelGuids.TryAdd(channelGuid, DateTime.Now);

			_logger.Debug($@"RemoveQueueEventsForChannel(): В коллекции удаленных каналов устройств добавлен канал с Guid='{channelGuid}'");
		}

		public List<MarshalArchiveEvent> GetEvents()
		{
			return _gueue.GetEvents();
		}

		public List<MarshalRecordFile> GetFiles()
		{
			return _gueue.GetFiles();
		}

		#endregion -- Public Methods --

		#region -- Private Methods --

		/* --------------------------------------------*
		 * Private Methods                             *
		 * --------------------------------------------*/

		private void ExecuteQueue()
		{
			// A tick is skipped while a batch is flagged as running or once disposal has begun.
			// DisposeObject calls ExecuteQueueInternal directly, so its final batch bypasses this
			// check.
			if (_isExecute || _isDisposed)
			{
				return;
			}

			ExecuteEmptyRemovedChannelGuids();

			ExecuteQueueInternal();
		}

		private void ExecuteEmptyRemovedChannelGuids()
		{
			var now = DateTime.Now;

			// ToList takes a snapshot so entries can be removed during the loop. A channel added
			// at 12:00:00 is removed at the first tick after 12:10:00.
			foreach (var tryremove in _removedChannelGuids.ToList())
			{
				if (now.Subtract(tryremove.Value) > TimeSpan.FromMinutes(10))
				{
					DateTime value;

					if (_removedChannelGuids.TryRemove(tryremove.Key, out value))
					{
						_logger.Debug(string.Format(Resource.RecordingQueueEventsStrategy_RemoteDeviceChannels, tryremove.Key));
					}
				}
			}
		}

		private void ExecuteQueueInternal()
		{
			// The lock keeps a timer batch and the final batch from Dispose from running at the
			// same time.
			lock (_lockObj)
			{
				try
				{
					_isExecute = true;

					if (_controlRecordingDisposed != null)
					{
						// Resetting the event makes DisposeObject's WaitOne block until the
						// finally block sets it again. The field is null during the final batch
						// that Dispose runs itself.
						_controlRecordingDisposed.Reset();
					}

					// A null result from the holder is treated as an empty list, so the count and
					// the loops below still work.
					var events = _gueue.DequeueEvents(false) ?? new List<RecordingEvent<MarshalArchiveEvent>>();
					var files = _gueue.DequeueRecordFiles(false) ?? new List<RecordingEvent<MarshalRecordFile>>();

					_logger.Debug(Resource.SaveQueueDatabaseTimer, events.Count + files.Count);

					// The event repository's connection is used for both events and files, so one
					// transaction covers the whole batch, with events written before files.
					using (var connection = _archiveEventRepository.GetConnection())
					{
						connection.Open();

						using (var transaction = connection.BeginTransaction())
						{
							try
							{
								foreach (var recordEvent in events)
								{
									ExecuteQueueInternal(recordEvent, connection, transaction);
								}

								foreach (var recordEvent in files)
								{
									ExecuteQueueInternal(recordEvent, connection, transaction);
								}

								// SaveInDatabase catches errors per item, so one failing item does
								// not roll back the batch. Only an exception that escapes,
								// including one from Commit, leads to the rollback below.
								transaction.Commit();
							}
							catch (Exception ex)
							{
								_logger.Debug(Resource.UnsuccessfulAttemptSaveError, ex.Message);
								_logger.Debug(@"StackTrace: {0}", ex.StackTrace);
								// On rollback, the dequeued items are put back with their attempt
								// counts, so the next timer tick saves them again.
								foreach (var recordEvent in events)
								{
									_gueue.Equeue(recordEvent.Value, recordEvent.State, recordEvent.Count);
								}
								foreach (var recordEvent in files)
								{
									_gueue.Equeue(recordEvent.Value, recordEvent.State, recordEvent.Count);
								}
								transaction.Rollback();
							}
						}
					}
				}
				catch (Exception ex)
				{
					// Errors from dequeuing, opening the connection or starting the transaction
					// are logged here and do not reach the timer.
					_logger.Debug(Resource.RecordingQueueEventsStrategy_Error, ex.Message);
					_logger.Debug(@"StackTrace: {0}", ex.StackTrace);
				}

				finally
				{
					// Clearing the flag and signalling the event lets the next tick run and lets a
					// waiting Dispose continue.
					_isExecute = false;

					if (_controlRecordingDisposed != null)
					{
						_controlRecordingDisposed.Set();
					}
				}
			}
		}

		private void ExecuteQueueInternal<T>(RecordingEvent<T> recordEvent, IDbConnection connection, IDbTransaction transaction)
			where T : MarshalObject
		{
			var serialized = SerializationObject(recordEvent);

			_logger.Debug(Resource.RecordingQueueEventsStrategy_AttemptSave, serialized);

			// Из-за удаления удаленного устройства, при попытке сохранения происходит ошибка целостности базы данных - данные удаляются из очереди
			var linkedData = recordEvent.Value as IMarshalLinkedChannel;

			// Returning early skips SaveInDatabase, so no command is issued for that channel.
			if (linkedData != null && _removedChannelGuids.ContainsKey(linkedData.ChannelGuid))
			{
				_gueue.RemoveFromQueue(recordEvent.Value);

				_logger.Debug(Resource.RecordingQueueEventsStrategy_AttemptedSaveAborted, serialized);

				return;
			}

			// A false result is only logged; the retry or drop decision has already been made
			// inside SaveInDatabase.
			if (!SaveInDatabase(recordEvent, connection, transaction))
			{
				_logger.Debug(Resource.RecordingQueueEventsStrategy_UnsuccessfulAttemptSave, serialized);
			}
		}

		private bool SaveInDatabase<T>(RecordingEvent<T> recordingEvent, IDbConnection connection, IDbTransaction transaction)
			where T : MarshalObject
		{
			try
			{
				var archiveEvent = recordingEvent.Value as MarshalArchiveEvent;

				if (archiveEvent != null)
				{
					// A state other than AddOrUpdate or Remove, or a value that is neither type,
					// issues no command and still counts as a success.
					switch (recordingEvent.State)
					{
						case RecordingEventState.AddOrUpdate:
							_archiveEventRepository.CreateOrUpdateCommand(archiveEvent, connection, transaction);
							break;

						case RecordingEventState.Remove:
							_archiveEventRepository.DeleteCommand(archiveEvent, connection, transaction);
							break;
					}
				}
				else
				{
					var recordFile = recordingEvent.Value as MarshalRecordFile;

					if (recordFile != null)
					{
						switch (recordingEvent.State)
						{
							case RecordingEventState.AddOrUpdate:
								_fileRepository.CreateOrUpdateCommand(recordFile, connection, transaction);
								break;

							case RecordingEventState.Remove:
								_fileRepository.DeleteCommand(recordFile, connection, transaction);
								break;
						}
					}
				}

				// This runs only after the command has executed without throwing.
				_gueue.SetFirstSave(recordingEvent, false);

				return true;
			}
			catch (Exception ex)
			{
				// The count is compared for equality with RecordService_RecordThread_CountSave.
				// With a limit of 3, an item with Count 2 becomes 3 and is logged and not
				// re-enqueued. An item with Count 1 becomes 2 and goes back into the queue.
				recordingEvent.IncrementCount();

				if (recordingEvent.Count == ServerNodeParameters.Instance.ServerParameters.RecordService_RecordThread_CountSave)
				{
					// При исчерпании попыток сохранения - объект уже не сохранить даже при перезагрузке службы
					_logger.Debug(Resource.RecordingQueueEventsStrategy_RemovalQueue, SerializationObject(recordingEvent));

					return false;
				}
				_logger.Debug(Resource.RecordingQueueEventsStrategy_ErrorOccurredSavingDatabase, SerializationObject(recordingEvent), ex.Message);

				_logger.Debug(@"StackTrace: {0}", ex.StackTrace);

				// The item is re-enqueued with its incremented count, so the next attempt
				// continues the count toward the limit.
				_gueue.Equeue(recordingEvent.Value, recordingEvent.State, recordingEvent.Count);

				return false;
			}
		}

		private string SerializationObject<T>(RecordingEvent<T> recordEvent)
			where T : MarshalObject
		{
			// Builds the log text for one item. Types other than MarshalArchiveEvent and
			// MarshalRecordFile give an empty string.
			var archiveEvent = recordEvent.Value as MarshalArchiveEvent;

			if (archiveEvent != null)
			{
				return $"Guid: {recordEvent.Value.Guid}, State: {recordEvent.State}, ChannelGuid: {archiveEvent.ChannelGuid}, Start: {archiveEvent.StartTime}, End: {archiveEvent.StopTime}, Попытка сохранения: {recordEvent.Count}";
			}

			var recordFile = recordEvent.Value as MarshalRecordFile;

			if (recordFile != null)
			{
				return $"Guid: {recordEvent.Value.Guid}, State: {recordEvent.State}, ChannelGuid: {recordFile.ChannelGuid}, FilePath: {recordFile.FilePath}, Start:{recordFile.StartRecord}, Stop: {recordFile.StopRecord}, Попытка сохранения: {recordEvent.Count}";
			}

			return string.Empty;
		}

		protected override void DisposeObject()
		{
			if (_isDisposed)
			{
				return;
			}

			//Обработать все данные в бд
			_isDisposed = true;

			// The disposed flag is already set at this point, so any tick that fires from now on
			// returns early.
			_logger.Debug(Resource.RecordingQueueEventsStrategy_WaitingExecutionCurrentQueue);

			// The event starts signalled, so WaitOne returns at once unless a batch is running.
			// Setting the field to null makes the batch's Reset and Set calls be skipped
			// afterwards.
			_controlRecordingDisposed.WaitOne();
			_controlRecordingDisposed.Dispose();
			_controlRecordingDisposed = null;

			_logger.Debug(Resource.RecordingQueueEventsStrategy_DisposedQueue);

			// The final batch saves whatever is still queued. The timer is stopped and the holder
			// disposed only after it, so the holder is still usable here.
			ExecuteQueueInternal();

			_taskQueue.Stop();
			_taskQueue = null;

			_gueue.Dispose();

			_logger.Dispose();
		}


		#endregion -- Private Methods --
	}
}
