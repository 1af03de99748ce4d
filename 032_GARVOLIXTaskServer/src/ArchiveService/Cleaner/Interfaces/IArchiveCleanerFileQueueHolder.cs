/*
 * A disposable container of cleaner file entries: Enqueue adds an entry, Remove drops a given one,
 * and Files enumerates what is held.
 */
using System;
using System.Collections.Generic;

namespace GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces
{
	/// <summary>
	/// Представляет описание контейнера файлов.
	/// </summary>
	internal interface IArchiveCleanerFileQueueHolder : IDisposable
	{
		IEnumerable<IArchiveCleanerFile> Files { get; }

		void Enqueue(IArchiveCleanerFile file);
		void Remove(IArchiveCleanerFile file);
	}
}
