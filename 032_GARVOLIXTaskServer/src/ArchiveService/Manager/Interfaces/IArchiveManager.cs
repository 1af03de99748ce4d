using System;
using System.Collections.Generic;

using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.RecordingChannelState;

namespace GARVOLIX.TaskServer.ArchiveService.Manager.Interfaces
{
	/// <summary>
	/// Представляет менеджер архива.
	/// </summary>
	public interface IArchiveManager : IDisposable
	{
		#region Публичные методы

		/// <summary>
		/// Заново создаёт архив.
		/// </summary>
		/// <param name="dateLimit">Предел даты, до которого удалять записи.</param>
		void Restore(DateTime dateLimit);

		/// <summary>
		/// Резервирует заданный объём.
		/// </summary>
		void Reserve();

		/// <summary>
		/// Резервирует заданный объём.
		/// </summary>
		/// <param name="recordFolder">Папка для резервирования.</param>
		void Reserve(GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings.MarshalRecordFolder recordFolder);
		
		/// <summary>
		/// Starts cleaning of the events that ring cleanup has removed.
		/// </summary>
		void StartCleanEventRemovedByRing();

		/// <summary>
		/// Cleans the archive through the cleaner without taking a folder or size. Compare with
		/// Reserve, which can target one folder.
		/// </summary>
		void Clean();

		/// <summary>
		/// Sweeps the archive database.
		/// </summary>
		void SweepDatabase();

		/// <summary>
		/// Initialises the archive manager.
		/// </summary>
		void Initialization();

		/// <summary>
		/// Starts writing the channel into the pre-record buffer, while StartSync and StartAsync
		/// start event recording. Stop buffer writing with StopWriteToBufferAsync.
		/// </summary>
		void StartWriteToBufferSync(Guid channelGuid);

		void StartWriteToBufferAsync(Guid channelGuid);

		/// <summary>
		/// Включает запись события.
		/// </summary>
		/// <param name="archiveEvent">Архивное событие.</param>
		void StartSync(MarshalArchiveEvent archiveEvent);

		void StartAsync(MarshalArchiveEvent archiveEvent);

		void StartSync(MarshalChannel channel, MarshalRecordEventType eventType);

		void StartAsync(MarshalChannel channel, MarshalRecordEventType eventType);

		/// <summary>
		/// If date is left null, the implementation chooses the stop time.
		/// </summary>
		void StopAsync(Guid channelGuid, MarshalRecordEventType eventType, DateTime? date = null);

		void StopAsync(MarshalArchiveEvent archiveEvent);

		void StopSync(MarshalArchiveEvent archiveEvent);

		/// <summary>
		/// clearChannelRecordingQueueEvents defaults to false, so queued recording events of the
		/// channel are kept unless the caller asks for them to be cleared.
		/// </summary>
		void StopSync(MarshalChannel channel, Boolean clearChannelRecordingQueueEvents = false);

		void StopAsync(MarshalChannel channel, MarshalRecordEventType eventType, DateTime? date = null);

		void StopWriteToBufferAsync(Guid channelGuid);

		/// <summary>
		/// Stops every event type on the channel, not just one. The queue flag has the same default
		/// as in StopSync.
		/// </summary>
		void StopAllEventsAsync(MarshalChannel mChannel, Boolean clearChannelRecordingQueueEvents = false);

		/// <summary>
		/// Takes a channel Guid, while IRecordService.RestartAsync takes a MarshalChannel, so the
		/// channel must be resolved from the Guid before the call is passed on.
		/// </summary>
		void RestartAsync(Guid channelGuid, MarshalRecordEventType eventType);

		Boolean IsRecording(Guid channelGuid);

		/// <summary>
		/// Narrows the check to one event type, whereas the Guid-only overload covers the channel
		/// as a whole.
		/// </summary>
		Boolean IsRecording(Guid guidChannel, MarshalRecordEventType eventType);

		Boolean IsRecording(MarshalArchiveEvent archiveEvent);

		IEnumerable<MarshalRecordEventType> GetRecordingTypes(Guid guidChannel);

		/// <summary>
		/// Возвращает событие из очереди по глобальному идентификатору.
		/// </summary>
		/// <param name="externalEventGuid">Событие, по которому происходит поиск.</param>
		/// <returns>Результат выполнения.</returns>
		MarshalArchiveEvent GetExternalEventFromQueue(Guid externalEventGuid);

		/// <summary>
		/// Returns the record files queued for the given event.
		/// </summary>
		List<MarshalRecordFile> GetRecordFileFromQueue(Guid eventGuid);

		/// <summary>
		/// Guids of the channels currently recording.
		/// </summary>
		List<Guid> RecordingChannelGuids { get; }

		List<RecordingChannel> RecordingChannels { get; }

		/// <summary>
		/// Channels writing to the pre-record buffer are listed apart from RecordingChannels.
		/// </summary>
		List<RecordingChannel> PreRecordingChannels { get; }
		
		#region Обновление архива

		/// <summary>
		/// Возвращает сторонние события с обновлениями
		/// </summary>
		/// <returns>Сторонние события с обновлениями</returns>
		List<MarshalArchiveEvent> GetEvents();

		/// <summary>
		/// Возвращает сторонние файлы записей с обновлениями
		/// </summary>
		/// <returns>Сторонние файлы записей с обновлениями</returns>
		List<MarshalRecordFile> GetFiles();

		/// <summary>
		/// Обновляет сторонние записи по узлам.
		/// Если события нет - добавляется. Если есть - ожидается, что передается обновленная версия, и она заменяет старую.
		/// </summary>
		/// <param name="events">Список событий для обновления.</param>
		/// <param name="files">Список файлов для обновления.</param>
		void UpdateEventsFromNodes(List<MarshalArchiveEvent> events, List<MarshalRecordFile> files);
		#endregion Обновление архива

		#endregion Публичные методы
	}
}
