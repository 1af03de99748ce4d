/*
 * Pairs a MarshalRecordFile with a Count that callers can change only through IncrementCount.
 */
using GARVOLIX.MarshalObjects.Marshal.Archive;

namespace GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces
{
	/// <summary>
	/// Представляет описание файла.
	/// </summary>
	internal interface IArchiveCleanerFile
	{
		MarshalRecordFile RecordFile { get; }
		int Count { get; }

		void IncrementCount();
	}
}
