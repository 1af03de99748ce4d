using System;

using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;

namespace GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces
{
	/// <summary>
	/// Представляет класс очистки папок.
	/// </summary>
	internal interface IArchiveCleanerStrategy : IDisposable
	{
		#region Публичные методы

		/// <summary>
		/// Очищает выбранную папку в синхронном режиме.
		/// </summary>
		/// <param name="recordFolder">Папка.</param>
		/// <param name="size">Максимальный допустимый размер.</param>
		/// <returns>Количество не удаленных файлов.</returns>
		long StartSync(MarshalRecordFolder recordFolder, long size);

		/// <summary>
		/// Очищает выбранную папку в асинхронном режиме.
		/// </summary>
		/// <param name="recordFolder">Папка.</param>
		/// <param name="size">Максимальный допустимый размер.</param>
		void StartAsync(MarshalRecordFolder recordFolder, long size);

		/// <summary>
		/// Очищает выбранную папку в асинхронном режиме.
		/// </summary>
		/// <param name="recordFolder">Папка.</param>
		/// <param name="size">Размер.</param>
		void StartWithoutCalculateSpaceAsync(MarshalRecordFolder recordFolder, long size);

		/// <summary>
		/// Очищает выбранную папку в асинхронном режиме.
		/// </summary>
		/// <param name="recordFolder">Папка.</param>
		/// <param name="channelGuid">Идентификатор канала.</param>
		/// <param name="size">Размер.</param>
		void StartAsync(MarshalRecordFolder recordFolder, Guid channelGuid, long size);

		/// <summary>
		/// Has the same members as IArchiveCleanerManager, so a manager can forward each call to a
		/// strategy one to one.
		/// </summary>
		long Clean();

		/// <summary>
		/// Returns nothing, so the caller does not learn how much a ring cleanup removed.
		/// </summary>
		void CleanByRing();

		#endregion Публичные методы
	}
}
