using System;
using System.Collections.Generic;

using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.RecordingChannelState;
using GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces;

namespace GARVOLIX.TaskServer.ArchiveService.Recording.Interfaces
{
	/// <summary>
	/// Представляет описание сервиса, который выполняет запись для переданных каналов.
	/// </summary>
	internal interface IRecordService : IDisposable
	{
		#region Публичные методы

		#region Включение событий

		/// <summary>
		/// Включает запись для данного канала и типа события.
		/// </summary>
		/// <param name="channel">Канал.</param>
		/// <param name="eventType">Тип события.</param>
		void StartSync(MarshalChannel channel, MarshalRecordEventType eventType);

		/// <summary>
		/// Асинхронно включает запись для данного канала и типа события.
		/// </summary>
		/// <param name="channel">Канал.</param>
		/// <param name="eventType">Тип события.</param>
		void StartAsync(MarshalChannel channel, MarshalRecordEventType eventType);

		/// <summary>
		/// Включает запись события.
		/// </summary>
		/// <param name="archiveEvent">Архивное событие.</param>
		void StartSync(MarshalArchiveEvent archiveEvent);

		/// <summary>
		/// Включает запись события.
		/// </summary>
		/// <param name="archiveEvent">Архивное событие.</param>
		void StartAsync(MarshalArchiveEvent archiveEvent);

		/// <summary>
		/// Включает запись данного канала в буфер предзаписи.
		/// </summary>
		/// <param name="channelGuid">Гуид канала.</param>
		void StartWithBufferSync(Guid channelGuid);

		/// <summary>
		/// Асинхронно включает запись данного канала в буфер предзаписи.
		/// </summary>
		/// <param name="channelGuid">Гуид канала.</param>
		void StartWithBufferAsync(Guid channelGuid);

		#endregion Включение событий

		#region Отключение событий

		/// <summary>
		/// Отключает запись для данного канала.
		/// </summary>
		/// <param name="channel">Канал записи.</param>
		void StopSync(MarshalChannel channel, Boolean clearChannelRecordingQueueEvents = false);

		/// <summary>
		/// Отключает запись события.
		/// </summary>
		/// <param name="archiveEvent">Архивное событие.</param>
		void StopSync(MarshalArchiveEvent archiveEvent);

		/// <summary>
		/// Асинхронно отключает запись события.
		/// </summary>
		/// <param name="archiveEvent">Архивное событие.</param>
		void StopAsync(MarshalArchiveEvent archiveEvent);

		/// <summary>
		/// Отключает запись для данного канала и типа события.
		/// </summary>
		/// <param name="channel">Канал.</param>
		/// <param name="eventType">Тип события.</param>
		void StopSync(MarshalChannel channel, MarshalRecordEventType eventType, DateTime? date = null);

		/// <summary>
		/// Отключает запись для данного канала и типа события.
		/// </summary>
		/// <param name="channel">Канал.</param>
		/// <param name="eventType">Тип события.</param>
		void StopAsync(MarshalChannel channel, MarshalRecordEventType eventType, DateTime? date = null);

		/// <summary>
		/// Асинхронно отключает записи для данного канала.
		/// </summary>
		/// <param name="channelGuid">Гуид канала записи.</param>
		void StopWriteToBufferAsync(Guid channelGuid);

		/// <summary>
		/// Полностью отключает запись для данного канала.
		/// </summary>
		/// <param name="mChannel">Канал записи.</param>
		void StopAllEventsAsync(MarshalChannel mChannel, Boolean clearChannelRecordingQueueEvents = false);

		/// <summary>
		/// Асинхронно перезагружает запись для данного канала и типа события, если он состоит в коллекции записей.
		/// </summary>
		/// <param name="channel">Канал записи.</param>
		/// <param name="eventType">Тип события.</param>
		void RestartAsync(MarshalChannel channel, MarshalRecordEventType eventType);

		#endregion Отключение событий

		#region Свойства

		/// <summary>
		/// Возвращает признак, указывающий ведется ли в настоящий момент запись данного канала.
		/// </summary>
		/// <param name="channelGuid">Гуид канала.</param>
		/// <returns>Статус записи.</returns>
		Boolean IsRecording(Guid channelGuid);

		/// <summary>
		/// Возвращает признак, указывающий ведется ли в настоящий момент запись данного канала и типа события.
		/// </summary>
		/// <param name="guidChannel">Гуид канала.</param>
		/// <param name="eventType">Тип события.</param>
		/// <returns>Статус записи.</returns>
		Boolean IsRecording(Guid guidChannel, MarshalRecordEventType eventType);

		/// <summary>
		/// Возвращает признак, указывающий ведется ли в настоящий момент запись данного события.
		/// </summary>
		/// <param name="archiveEvent">Архивное событие.</param>
		/// <returns>Статус записи.</returns>
		Boolean IsRecording(MarshalArchiveEvent archiveEvent);

		/// <summary>
		/// Возвращает состояние записи.
		/// </summary>
		/// <param name="guidChannel">Гуид канала.</param>
		/// <returns>Состояние записи.</returns>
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

		/// <summary>
		/// Channels currently recording, with their recording state.
		/// </summary>
		List<RecordingChannel> RecordingChannels { get; }

		/// <summary>
		/// Channels writing to the pre-record buffer, listed apart from RecordingChannels.
		/// </summary>
		List<RecordingChannel> PreRecordingChannels { get; }

		/// <summary>
		/// Gives access to the cleaner that this service uses. Its type is IArchiveCleanerManager
		/// despite the property name.
		/// </summary>
		IArchiveCleanerManager CleanerStrategy { get; }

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

		#endregion Свойства

		/// <summary>
		/// Заново создаёт архив.
		/// </summary>
		/// <param name="dateLimit">Предел даты, до которого удалять записи.</param>
		void Restore(DateTime dateLimit);

		#endregion Публичные методы
	}
}
