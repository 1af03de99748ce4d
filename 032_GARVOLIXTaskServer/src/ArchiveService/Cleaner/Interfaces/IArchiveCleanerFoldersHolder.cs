using System;
using System.Collections.Generic;

using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Nodes.Satellite;

namespace GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces
{
	/// <summary>
	/// Представляет описание обработчика очереди папок для очистки.
	/// </summary>
	public interface IArchiveCleanerFoldersHolder
	{
		#region Публичные методы

		/// <summary>
		/// Добавляет или обновляет папку для очистки.
		/// </summary>
		/// <param name="folder">Папка для очистки.</param>
		/// <param name="channelGuid">Идетификатор канала.</param>
		/// <param name="size">Размер.</param>
		void AddOrUpdate(MarshalArchiveCleanerFolder folder, Guid channelGuid, long size);

		/// <summary>
		/// Добавляет или обновляет папки для очистки.
		/// </summary>
		/// <param name="list">Список папок для очистки.</param>
		void AddOrUpdate(List<MarshalArchiveCleanerFolder> list);

		/// <summary>
		/// Выгружает очередь.
		/// </summary>
		/// <returns>Список папок для очистки.</returns>
		List<MarshalArchiveCleanerFolder> DequeueAll();

		/// <summary>
		/// Ставит элемент в конец очереди, удаляя его с начала очереди.
		/// </summary>
		/// <returns>Папка для очистки.</returns>
		MarshalArchiveCleanerFolder Dequeue();

		#endregion Публичные методы
	}
}
