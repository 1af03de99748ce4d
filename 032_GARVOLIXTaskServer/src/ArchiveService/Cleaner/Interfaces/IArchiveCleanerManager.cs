using System;

using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;

namespace GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces
{
	/// <summary>
	/// Представляет менеджер очистки файлов.
	/// </summary>
	internal interface IArchiveCleanerManager : IDisposable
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
		/// Returns a long, like StartSync, whose result is documented as the number of files not
		/// deleted.
		/// </summary>
		long Clean();

		/// <summary>
		/// Returns nothing, so the caller learns nothing about the outcome of a ring cleanup.
		/// </summary>
		void CleanByRing();

		#endregion Публичные методы
	}
}
