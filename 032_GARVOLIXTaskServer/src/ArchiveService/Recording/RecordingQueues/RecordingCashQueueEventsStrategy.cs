/*
 * Keeps recorded events and files only in the holder and never writes them to a database. The
 * enqueue and lookup methods pass straight through to the holder. Reading with GetEvents or
 * GetFiles also removes from the holder any item that stopped more than 60 seconds ago. Disposal
 * releases the holder and then the logger, and it runs only once.
 */
namespace GARVOLIX.TaskServer.ArchiveService.Recording.RecordingQueues
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Interfaces;
	using MarshalObjects.Marshal.Archive;
	using GARVOLIX.TaskServer.ArchiveService.Recording;
	using GARVOLIX.TaskServer.ArchiveService.RecordingLogger;
	using GARVOLIX.TaskServer.ArchiveService.RecordingLogger.Interfaces;

	/// <summary>
	/// Кэширующая стратегия реализации очереди
	/// </summary>
	internal class RecordingCashQueueEventsStrategy : RecordingObject, IRecordingQueueEventsStrategy
	{
		#region -- Fields --

		/// <summary>
		/// Очередь описывающая строку данных
		/// </summary>
		private readonly IRecordingQueueEventsHolder _gueue;

		/// <summary>
		/// Контроллер логирования
		/// </summary>
		private readonly IRecordingLoggerImp _logger;

		/// <summary>
		/// Контроллер освобождения ресурсов
		/// </summary>
		private bool _isDisposed;

		#endregion -- Fields --

		#region -- Public Methods --

		/* --------------------------------------------*
		 * Public Methods                              *
		 * --------------------------------------------*/

		public RecordingCashQueueEventsStrategy(IRecordingQueueEventsHolder gueue)
		{
			_gueue = gueue;
			_logger = RecordingLoggerProvider.Create(GetType().Name);
		}

		/// <summary>
		/// Both overloads and StartRemoveAsync only tag the item with a state and enqueue it.
		/// Nothing here saves it, so the item stays in the holder until a later GetEvents or
		/// GetFiles call removes it.
		/// </summary>
		public void StartAddOrUpdateAsync(MarshalArchiveEvent archiveEvent)
		{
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
			throw new NotImplementedException("RecordingCashQueueEventsStrategy RemoveQueueEventsForChannel");
		}

		public List<MarshalArchiveEvent> GetEvents()
		{
			var events = _gueue.GetEvents();

			// An event is removed only when it has a StopTime more than 60 seconds before now. For
			// example, an event stopped at 12:00:00 and read at 12:01:01 (61 s) is removed, while
			// one read at 12:00:59 stays. Events without a StopTime always stay. The list fetched
			// before removal is what gets returned.
			foreach (var archiveEvent in events.Where(e => e.StopTime.HasValue && (DateTime.Now - e.StopTime.Value).TotalSeconds > 60))
			{
				_gueue.RemoveFromQueue(archiveEvent);
			}

			return events;
		}

		public List<MarshalRecordFile> GetFiles()
		{
			var files = _gueue.GetFiles();

			// Files follow the same 60-second rule, using StopRecord in place of StopTime.
			foreach (var file in files.Where(f => f.StopRecord.HasValue && (DateTime.Now - f.StopRecord.Value).TotalSeconds > 60))
			{
				_gueue.RemoveFromQueue(file);
			}

			return files;
		}

		#endregion -- Public Methods --

		#region -- Private Methods --

		/* --------------------------------------------*
		 * Private Methods                             *
		 * --------------------------------------------*/

		protected override void DisposeObject()
		{
			// The flag makes a second Dispose call do nothing.
			if (_isDisposed)
			{
				return;
			}

			_isDisposed = true;

			_gueue.Dispose();

			_logger.Debug("Disposed очередь");

			// The logger is disposed last so the debug line above can still be written.
			_logger.Dispose();
		}

		#endregion -- Private Methods --
	}
}
