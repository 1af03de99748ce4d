using System;
using System.Collections.Generic;

using GARVOLIX.MarshalObjects.Marshal.Archive;

namespace GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces
{
	/// <summary>
	/// Представляет класс управления очередями обработки файлов.
	/// </summary>
	internal interface IArchiveCleanerFileQueueManager : IDisposable
	{
		#region Публичные методы
		/// <summary>
		/// Задаёт процесс очистки синхронно.
		/// </summary>
		/// <param name="file">Файл.</param>
		void StartSync(MarshalRecordFile file);

		/// <summary>
		/// Задаёт процесс очистки асинхронно.
		/// </summary>
		/// <param name="file">Файл.</param>
		void StartAsync(MarshalRecordFile file);

		/// <summary>
		/// Задаёт процесс очистки синхронно.
		/// </summary>
		/// <param name="file">Файл.</param>
		void StartSync(String file);

		/// <summary>
		/// Задаёт процесс очистки асинхронно.
		/// </summary>
		/// <param name="file">Файл.</param>
		void StartAsync(String file);

		/// <summary>
		/// Empties the queue and returns the file paths it held.
		/// </summary>
		List<String> DequeueAll();

		#endregion Публичные методы
	}
}
