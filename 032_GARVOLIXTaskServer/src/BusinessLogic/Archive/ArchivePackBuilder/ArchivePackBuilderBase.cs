using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Export;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.ArchivePackBuilder
{
	/// <summary>
	/// Базовый класс построителя пакетов.
	/// </summary>
	public abstract class ArchivePackBuilderBase
	{
		#region Constants
		/// <summary>
		/// This pattern has no colons, so times formatted with it can go into a Windows file name.
		/// </summary>
		protected const string DateTimePattern = @"dd.MM.yyyy_HH-mm-ss";
		protected const string TimeSpanPattern = @"HH_mm_ss";

		private const string TemporaryFileFormat = ".mpeg";

		#endregion

		protected MarshalPackInfoBase packInfo;

		#region Virtual and Abstract

		/// <summary>
		/// Событие отображающее прогресс загрузки.
		/// </summary>
		public EventHandler<ArhiveEventArgs.DownloadProgressUpdatedEventArgs> OnDownloadedProgress;

		// Проверить готовность к работе. При необходимости вызвать исключение.
		public abstract void CheckStart();

		// Сформировать конвейер аргументов для обработки FFMPEG.
		public abstract IEnumerable<FFmpegArgument> GenerateArguments(CancellationTokenSource cancellationTokenSource);

		// Посчитать кол-во фрагментов.
		public abstract int GetCountFragments();

		// Получить список фрагментов.
		public abstract List<MarshalPackFragment> GetFragments();

		// Получить список временных файлов.
		public abstract List<string> GetTempFiles();

		/// <summary>
		/// Директория хранения выходных файлов.
		/// </summary>
		public virtual string OutputDirectory
		{
			get { return ServerNodeParameters.Instance.TempPackDirectory; }
		}

		/// <summary>
		/// Режим архива на выходе.
		/// </summary>
		public virtual MarshalExportArchiveMode ExportArchiveMode
		{
			get { return MarshalExportArchiveMode.Separate; }
		}
		#endregion

		protected ArchivePackBuilderBase(MarshalPackInfoBase packInfo)
		{
			this.packInfo = packInfo;
		}

		// cоздать необходимую директорию.
		public virtual void CreateDirectoryIfNotExist()
		{
			string pathDirectoryOutput = GetTempDirectory();
			if (!Directory.Exists(pathDirectoryOutput))
			{
				Directory.CreateDirectory(pathDirectoryOutput);
			}
		}

		/// <summary>
		/// Возвращает выходную директорию.
		/// </summary>
		/// <returns>Строка - директория, в которую будут выводиться временные и конечные файлы.</returns>
		protected string GetTempDirectory()
		{
			// Temporary and final files share this one folder, which CreateDirectoryIfNotExist
			// creates.
			return OutputDirectory;
		}

		/// <summary>
		/// Возвращает уникальное имя временного файла.
		/// </summary>
		/// <param name="extension">Расширение файла.</param>
		/// <returns>Строка - путь к временному файлу.</returns>
		protected string GetTempFileName(string extension = TemporaryFileFormat)
		{
			if (extension == null) throw new ArgumentNullException("extension");
			// A new GUID per call keeps temporary names distinct; the backslash separator assumes
			// Windows paths.
			return string.Format(@"{0}\{1}{2}", GetTempDirectory(), Guid.NewGuid(), extension);
		}

		/// <summary>
		/// Возвращает имя файла с маской экспорта, если необходимо.
		/// </summary>
		/// <param name="path">Путь к файлу.</param>
		/// <returns>Строка - путь к файлу с маской экспорта.</returns>
		protected string GetFormatFile(string path)
		{
			// The check is case-sensitive: only paths already ending in lowercase ".mkv" are left
			// unchanged.
			return !path.EndsWith(@".mkv") ?
				string.Format("{0}{1}", path, ApplicationSettings.ExportFileMask) :
				path;
		}

		/// <summary>
		/// Подбирает новое имя файла, если файл с таким именем уже существует.
		/// </summary>
		protected string CreateNewFileIfExist(string path)
		{
			if (packInfo.CreateNewFileIfExist)
			{
				string fileName = Path.GetFileName(path);
				if (string.IsNullOrWhiteSpace(fileName))
				{
					// A path ending in a separator has no file name to number.
					throw new ArgumentException();
				}
				int tryCount = 1;
				string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);
				// Existence is checked in the directory of path, which the result keeps.
				// Retries give "name (1)", "name (2)" and so on, always followed by
				// ExportFileMask.
				while (File.Exists(Path.Combine(Path.GetDirectoryName(path), fileName)))
				{
					fileName = string.Format("{0} ({1}){2}", fileNameWithoutExtension, tryCount, ApplicationSettings.ExportFileMask);
					++tryCount;
				}
				return Path.Combine(Path.GetDirectoryName(path), fileName);
			}
			return path;
		}

		/// <summary>
		/// Возвращает имя файла с путем.
		/// </summary>
		/// <param name="path">Путь для сохранения файла.</param>
		/// <param name="channel">Канал с записью.</param>
		/// <param name="fragment">Фрагмент.</param>
		/// <returns>Строка - путь к файлу.</returns>
		protected string GetFileName(string path, MarshalChannel channel, MarshalPackFragment fragment)
		{
			// Start and End are offsets added to midnight of fragment.Date, whatever its time
			// part.
			return GetFileName(path, channel, fragment.Date.Date.Add(fragment.Start), fragment.Date.Date.Add(fragment.End));
		}

		/// <summary>
		/// Возвращает имя файла с путем.
		/// </summary>
		/// <param name="path">Путь для сохранения файла.</param>
		/// <param name="channel">Канал с записью.</param>
		/// <param name="start">Начальное время.</param>
		/// <param name="end">Конечное время.</param>
		/// <returns>Строка - путь к файлу.</returns>
		protected string GetFileName(string path, MarshalChannel channel, DateTime start, DateTime end)
		{
			// A preset FileName is used for every fragment; with CreateNewFileIfExist off, all
			// fragments get the same name.
			string fileName = !string.IsNullOrWhiteSpace(packInfo.FileName) ?
				packInfo.FileName :
				string.Format("{0}_{1}_{2}_{3}",
					channel.CoupledDevice.Name,
					channel.Name,
					start.ToString(DateTimePattern),
					end.ToString(DateTimePattern));

			// Only the file name is cleaned, so separators in path survive.
			string fileNameProcessed = ReplaceInvalidCharacterHelper.ReplaceInvalidsCharacters(fileName);

			var pathFile = string.Format(@"{0}\{1}", path, fileNameProcessed);

			// If the joined path is rooted, Path.Combine returns it as is and OutputDirectory is
			// ignored.
			return CreateNewFileIfExist(Path.Combine(OutputDirectory, GetFormatFile(pathFile)));
		}

		/// <summary>
		/// Сформировать конвейер аргументов для обработки FFMPEG.
		/// </summary>
		/// <param name="paths">Список путей для конкатенации.</param>
		/// <param name="pathResult">Путь для результирующего файла.</param>
		/// <returns>Список аргументов <see cref="FFmpegArgument"/> с оконцовкой для фрагмента пакета.</returns>
		protected virtual FFmpegArgument GenerateArgumentsConcateFragmentsInOneFile(List<string> paths, string pathResult)
		{
			// paths must not be empty: with no entries, the trailing-separator removal below gets
			// index -1 and throws.
			var outputPaths = new StringBuilder();
			foreach (string filePath in paths)
			{
				outputPaths.AppendFormat(@"""{0}""|", filePath);
			}
			// удаление последнего разделителя
			outputPaths.Remove(outputPaths.Length - 1, 1);

			// -codec copy joins the streams without re-encoding them.
			string args = string.Format(@"-i concat:""{0}"" -codec copy ""{1}""", outputPaths, pathResult);

			return new FFmpegArgument(args, paths, pathResult, null);
		}

		/// <summary>
		/// Получить конвейер аргументов для конкатенации файлов.
		/// </summary>
		/// <param name="concatFiles">Список файлов для конкатенации.</param>
		/// <param name="finalFile">Выходной файл.</param>
		/// <returns>Список аргументов <see cref="FFmpegArgument"/> для конкатенации файлов.</returns>
		protected IEnumerable<FFmpegArgument> GetConcatChain(List<string> concatFiles, string finalFile)
		{
			if (concatFiles == null) throw new ArgumentNullException("concatFiles");
			if (finalFile == null) throw new ArgumentNullException("finalFile");

			// One file needs no joining, and the first step of the chain needs a pair.
			if (concatFiles.Count < 2)
			{
				throw new ArgumentException(Resource.ArchivePackBuilderBase_MustContainLeastTwoElements);
			}

			// Files are joined pairwise: [a, b, c] gives a+b -> temp1, then temp1+c -> finalFile.
			// Each step reads the previous output, so the arguments must run in order.
			var tempAppendFiles = new List<FFmpegArgument>();

			var previousFile = string.Empty;
			foreach (string file in concatFiles)
			{
				// первый файл
				if (string.IsNullOrEmpty(previousFile))
				{
					previousFile = file;
				}
				else
				{
					// если последний файл, то выводим его в финальный, иначе создаем временный файл
					string outFile = file.Equals(concatFiles.Last()) ? finalFile : GetTempFileName(TemporaryFileFormat);
					// приклеиваем текущий временный файл в выходной
					tempAppendFiles.Add(GenerateArgumentsConcateFragmentsInOneFile(new List<string> { previousFile, file }, outFile));
					previousFile = outFile;
				}
			}
			return tempAppendFiles;
		}
	}
}
