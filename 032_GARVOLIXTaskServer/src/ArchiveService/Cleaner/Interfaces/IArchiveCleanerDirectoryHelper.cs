using System;
using System.Collections.Generic;
using System.IO;

namespace GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces
{
	/// <summary>
	/// Содержит методы для работы с папками.
	/// </summary>
	public interface IArchiveCleanerDirectoryHelper
	{
		/// <summary>
		/// Возвращает список всех файлов в папке и во всех дочерних папках старше указанной даты
		/// </summary>
		/// <param name="path">Путь к папке.</param>
		/// <param name="daysCount">Количество дней.</param>
		/// <returns>Список файлов.</returns>
		IEnumerable<FileInfo> GetFilesByAge(String path, int daysCount);

		/// <summary>
		/// Возвращает список всех файлов в папке и во всех дочерних папках.
		/// </summary>
		/// <param name="path">Путь к папке.</param>
		/// <returns>Список файлов.</returns>
		IEnumerable<FileInfo> GetFilesByDirectory(String path);

		/// <summary>
		/// Возвращает список файлов, отсортированных по дате последнего изменения файла.
		/// </summary>
		/// <param name="path">Путь к папке.</param>
		/// <param name="recordingsFiles">Файлы записей.</param>
		/// <returns>Список файлов.</returns>
		IEnumerable<FileInfo> GetFilesOrderedByLastWriteTime(String path, FileInfo[] recordingsFiles);

		/// <summary>
		/// Возвращает размер папки.
		/// </summary>
		/// <param name="path">Путь к папке.</param>
		/// <returns>Размер папки.</returns>
		long GetDirectorySize(String path);

		/// <summary>
		/// Возвращает размер файла.
		/// </summary>
		/// <param name="path">Путь к файлу.</param>
		/// <returns></returns>
		long GetFileSize(String path);

		/// <summary>
		/// Создает указанную директорию, если она отсутствует на диске.
		/// </summary>
		/// <param name="directory"></param>
		void CreateDirectoryIfNotExist(String directory);

		/// <summary>
		/// Очищает папку.
		/// </summary>
		/// <param name="directory">Путь к папке.</param>
		void CleanDirectory(String directory);

		/// <summary>
		/// Возвращает свободное место в папке.
		/// </summary>
		/// <param name="path">Путь к папке.</param>
		/// <param name="maxSize">Размер папки.</param>
		/// <returns>Свободное пространство.</returns>
		long GetFreeSpace(String path, long maxSize);

		/// <summary>
		/// Возвращает размер диска.
		/// </summary>
		/// <param name="driveName">Имя диска.</param>
		/// <returns>Размер диска.</returns>
		long GetDriveTotalSpace(String driveName);

		/// <summary>
		/// Возвращает свободное место на диске.
		/// </summary>
		/// <param name="driveName">Имя диска.</param>
		/// <returns>Свободное место на диске.</returns>
		long GetDriveTotalFreeSpace(String driveName);

		/// <summary>
		/// Проверяет на наличие всего одной директории.
		/// </summary>
		/// <param name="diskName">Имя диска</param>
		/// <returns>Признак, указывающий на наличие всего 1 директории.</returns>
		bool IsOnlyOneDirectoryOnDisk(String diskName);
	}
}
