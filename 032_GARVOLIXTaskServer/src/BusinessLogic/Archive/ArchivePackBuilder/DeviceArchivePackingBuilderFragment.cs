/*
 * Turns selected time fragments of device archive channels into FFmpeg command descriptions that
 * cut, repackage and join the downloaded recordings. GenerateArguments first asks each channel for
 * record files that overlap the requested fragments and keeps only fragments that hit a record. It
 * then hands both maps to an iterator, either one output per channel or one per channel and
 * fragment. Downloads and repacking run lazily while the caller enumerates that iterator. Every
 * intermediate path is collected in _tempFiles, which the caller reads through GetTempFiles.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Export;
using GARVOLIX.PluginCore.Results.DeviceRecords;
using GARVOLIX.TaskServer.BusinessLogic.Archive.ArchivePackBuilder.ArhiveEventArgs;
using GARVOLIX.TaskServer.BusinessLogic.Archive.ArchivePackBuilder.BuilderException;
using GARVOLIX.TaskServer.BusinessLogic.Devices.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.EntitySystemPerimeter;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.ArchivePackBuilder
{
    /// <summary>
    /// Сборщик файла конвертации для видеофрагментов
    /// </summary>
    public class DeviceArchivePackingBuilderFragment : ArchivePackBuilderBase
    {
        /// <summary>
        /// Resolved from the IoC container when the builder is created; it is used only to query
        /// record files per channel and time window.
        /// </summary>
        private readonly IChannelImp _channelImp = IoCServiceServer.Instance.Get<IChannelImp>();

        /// <summary>
        /// Casts the base class field on each access, so it assumes the base was built with the
        /// MarshalDevicePackInfoFragments passed to the constructor.
        /// </summary>
        private MarshalDevicePackInfoFragments PackInfo => (MarshalDevicePackInfoFragments)packInfo;

        private readonly List<MarshalChannel> _channels = new List<MarshalChannel>();
        /// <summary>
        /// Shared by every generation pass, so paths accumulate across calls and may appear more
        /// than once.
        /// </summary>
        private readonly List<string> _tempFiles = new List<string>();
         
        public DeviceArchivePackingBuilderFragment(MarshalDevicePackInfoFragments packInfo, ISystemPerimeter systemPerimeter)
            : base(packInfo)
        {
            // Channels keep the order of ChannelGuids, and the generated outputs follow that
            // order.
            foreach (var c in packInfo.ChannelGuids)
            {
                _channels.Add(systemPerimeter.GetChannel(c));
            }
        }

        #region Implement ArchivePackBuilderBase

        /// <summary>
        /// Проверка стартовых параметров
        /// </summary>
        public override void CheckStart()
        {
            // Реализовано на конкетных девайсах
        }

        /// <summary>
        /// Генерация аргументов которые склеят разные потоки в один
        /// </summary>
        /// <exception cref="GARVOLIX.TaskServer.BusinessLogic.Archive.ArchivePackBuilder.BuilderException.PackingNotFoundException">Если не найден ни одн архив для выборки</exception>
        public override IEnumerable<FFmpegArgument> GenerateArguments(
            CancellationTokenSource cancellationTokenSource)
        {
            // Both maps are keyed by channel Guid. A channel gets an entry only when its list is
            // non-empty, so a missing key means nothing to export for that channel.
            var files = new Dictionary<Guid, List<MarshalDeviceRecord>>();
            var frags = new Dictionary<Guid, List<MarshalPackFragment>>();

            foreach (var channel in _channels)
            {
                var listFiles = GetRecordFiles(channel, PackInfo.PackFragments);
                if (listFiles.Count > 0)
                {
                    files.Add(channel.Guid, listFiles);
                }

                var listFragmentes = GetCountFragmentForRecords(listFiles, PackInfo.PackFragments);
                if (listFragmentes.Count > 0)
                {
                    frags.Add(channel.Guid, listFragmentes);
                }
            }

            // This method has no yield, so the check runs as soon as it is called, before any
            // download starts in the iterators below.
            if (files.Count == 0 || frags.Count == 0)
            {
                throw new PackingNotFoundException(null);
            }

            // The returned sequences are iterators, so no file is downloaded until the caller
            // enumerates them.
            if (PackInfo.ExportArchiveMode == MarshalExportArchiveMode.OneFile)
            {
                return GenerateArgumentsInOneFile(cancellationTokenSource, files, frags);
            }

            return GenerateArgumentsInSeveralFile(cancellationTokenSource, files, frags);
        }

        /// <summary>
        /// Возвращает количество итераций в заданном экземпляре задачи
        /// </summary>
        /// <returns>Количество итераций</returns>
        public override int GetCountFragments()
        {
            // OneFile mode yields one argument per channel; otherwise one per fragment per
            // channel, e.g. 3 fragments × 2 channels = 6. It counts every requested fragment, not
            // only those that matched records.
            if (PackInfo.ExportArchiveMode == MarshalExportArchiveMode.OneFile)
            {
                return _channels.Count;
            }

            return PackInfo.PackFragments.Count * _channels.Count;
        }

        /// <summary>
        /// Возвращает фрагменты с архивами
        /// </summary>
        /// <returns>Массив фрагментов</returns>
        public override List<MarshalPackFragment> GetFragments()
        {
            // Records from all channels are merged, so the result is every requested fragment that
            // overlaps a record on any channel.
            var recordFiles = new List<MarshalDeviceRecord>();
            foreach (var channel in _channels)
            {
                recordFiles.AddRange(GetRecordFiles(channel, PackInfo.PackFragments));
            }

            return GetCountFragmentForRecords(recordFiles, PackInfo.PackFragments);
        }

        /// <summary>
        /// Список имен временных файлов, которые хранятся в директории ArchivePackingBuilder.BuildedDirectory
        /// </summary>
        /// <returns>Список имен временных файлов</returns>
        public override List<string> GetTempFiles()
        {
            // Returns the live list rather than a copy, so paths added later during enumeration
            // show up in it as well.
            return _tempFiles;
        }

        private void downloading_OnDownloadProgress(object sender, DownloadProgressUpdatedEventArgs e)
        {
            // Forwards download progress from each DownloadingRecord to subscribers, with this
            // builder as sender.
            if (OnDownloadedProgress != null)
            {
                OnDownloadedProgress(this, e);
            }
        }
        #endregion

        #region Implementation

        /// <summary>
        /// Yields one argument per channel and fragment. Each fragment starts a fresh chain of
        /// child commands, so the recordings of one fragment become one output file.
        /// </summary>
        private IEnumerable<FFmpegArgument> GenerateArgumentsInSeveralFile(
            CancellationTokenSource cancellationTokenSource,
            Dictionary<Guid, List<MarshalDeviceRecord>> files,
            Dictionary<Guid, List<MarshalPackFragment>> frags)
        {
            foreach (var channel in _channels)
            {
                if (!files.ContainsKey(channel.Guid) || !frags.ContainsKey(channel.Guid))
                {
                    continue;
                }

                var filesChannel = files[channel.Guid];
                var fragsChannel = frags[channel.Guid];

                // Reset for each fragment, so only a fragment that hits a missing raw file
                // yields the FFmpegArgument(true) marker.
                var packaedFragesNames = false;

                foreach (var fragment in fragsChannel)
                {
                    cancellationTokenSource.Token.ThrowIfCancellationRequested();
                    packaedFragesNames = false;

                    // Records a fragment's packed files are chained through this path. It stays
                    // empty if no record of the fragment downloaded.
                    string lastPackFile = string.Empty;
                    var childs = new List<FFmpegArgument>();

                    try
                    {
                        // Only records that PeriodNotIncludeFile does not exclude for this
                        // fragment are downloaded and packed, in the order of the channel's record
                        // list.
                        var records =
                            filesChannel.Where(rec => !PeriodNotIncludeFile(rec, fragment)).ToList();
                        foreach (var record in records)
                        {
                            lastPackFile = GenerateChildArguments(cancellationTokenSource, record, childs,
                                fragment, lastPackFile);
                        }
                    }
                    catch (RawFileNotExistException)
                    {
                        // A missing raw file stops this fragment's records. Children built before
                        // the failure are dropped with the fragment.
                        packaedFragesNames = true;
                    }

                    // The true-flag argument stands in for the fragment, so the number of yielded
                    // items still matches GetCountFragments.
                    if (packaedFragesNames)
                    {
                        yield return new FFmpegArgument(true);
                        continue;
                    }

                    // The last path in the chain holds all joined records. The output name uses
                    // the channel and this fragment.
                    yield return new FFmpegArgument("", lastPackFile, GetFileName(OutputDirectory, channel, fragment),
                        childs);
                }
            }
        }

        /// <summary>
        /// Yields one argument per channel. Child commands and lastPackFile are shared across all
        /// of its fragments, so every fragment's records join into a single output.
        /// </summary>
        private IEnumerable<FFmpegArgument> GenerateArgumentsInOneFile(
            CancellationTokenSource cancellationTokenSource,
            Dictionary<Guid, List<MarshalDeviceRecord>> files,
            Dictionary<Guid, List<MarshalPackFragment>> frags)
        {
            foreach (var channel in _channels)
            {
                if (!files.ContainsKey(channel.Guid) || !frags.ContainsKey(channel.Guid))
                {
                    continue;
                }

                var filesChannel = files[channel.Guid];
                var fragsChannel = frags[channel.Guid];

                // Set without reset inside the loop, so one fragment with a missing raw file turns
                // the whole channel into the true-flag marker.
                var packaedFragesNames = false;

                var lastPackFile = string.Empty;
                var childs = new List<FFmpegArgument>();

                foreach (var fragment in fragsChannel)
                {
                    cancellationTokenSource.Token.ThrowIfCancellationRequested();

                    try
                    {
                        var records = filesChannel.Where(rec => !PeriodNotIncludeFile(rec, fragment)).ToList();
                        foreach (var record in records)
                        {
                            lastPackFile = GenerateChildArguments(cancellationTokenSource, record, childs, fragment,
                                lastPackFile);
                        }
                    }
                    catch (RawFileNotExistException)
                    {
                        packaedFragesNames = true;
                    }
                }

                if (packaedFragesNames)
                {
                    yield return new FFmpegArgument(true);
                    continue;
                }

                // A null fragment is passed for the output name, since one file covers all of the
                // channel's fragments.
                yield return new FFmpegArgument("", lastPackFile, GetFileName(OutputDirectory, channel, null), childs);
            }
        }

        /// <summary>
        /// Генерация аргументов для дочерних фрагментов
        /// </summary>
        private string GenerateChildArguments(CancellationTokenSource cancellationTokenSource,
            MarshalDeviceRecord record, List<FFmpegArgument> childs,  MarshalPackFragment fragment, string lastPackFile)
        {
            // A new temp path is taken for every record, even when the download below fails.
            var pathToTempFile = GetTempFileName(".mpeg");
            _tempFiles.Add(pathToTempFile);

            // Only a successful download extends the chain. On failure the previous lastPackFile
            // is returned unchanged.
            if (DownloadingFile(cancellationTokenSource,record, fragment.DateStart, fragment.DateEnd, pathToTempFile))
            {
                // Если скачивание завершилось нормально
                string tempPack;

                // На первой итерации временный файл уже создан нужно просто испортировать
                if (childs.Count == 0)
                {
                    // childs is empty only for the first record packed into this chain, so there
                    // is nothing to join yet and the packed file starts the chain.
                    tempPack = GetTempFileName(".mpeg");
                    childs.AddRange(
                        GenerateArgumentsFragmentsFromFile( record, fragment, pathToTempFile, tempPack));

                    lastPackFile = tempPack;
                }

                // При последующих итерациях нужно создать временный файл и объединить с ранее созданным вермененным файлом
                else
                {
                    // Later records are packed separately and then joined onto the chain. For
                    // records A, B, C: A→p1; B→p2, p1+p2→c2; C→p3, c2+p3→c3, and c3 is returned.
                    tempPack = GetTempFileName(".mpeg");
                    _tempFiles.Add(tempPack);
                    childs.AddRange(
                        GenerateArgumentsFragmentsFromFile( record, fragment, pathToTempFile, tempPack));

                    var tempConcateFile = GetTempFileName(".mpeg");
                    _tempFiles.Add(tempConcateFile);
                    childs.Add(GenerateArgumentsConcateFragmentsInOneFile(lastPackFile, tempPack, tempConcateFile));

                    lastPackFile = tempConcateFile;
                }
            }

            // The current chain end is registered as temporary on every call, including the first
            // one and failed downloads.
            _tempFiles.Add(lastPackFile);
            return lastPackFile;
        }

        private IEnumerable<FFmpegArgument> GenerateArgumentsFragmentsFromFile(MarshalDeviceRecord record, MarshalPackFragment fragment, 
            string pathToTempFile, string tempConcateFile)
        {
            // Dahua recordings take a separate path that may split one download into several AVI
            // files.
            if (record.Channel.Vendor == MarshalVendor.Dahua)
            {
                return DahuaGenerateArgumentsFragmentsFromFile(record, pathToTempFile, tempConcateFile);
            }

            var pathIsFile = pathToTempFile;

            // XM downloads are first exported to AVI. The raw download is deleted, and the first
            // exported file becomes the input for packing.
            if (record.Channel.Vendor == MarshalVendor.Xm)                // XM
            {
                var exportHelper = new ExportHelper();
                var rePackResult = exportHelper.Export(record.ChannelGuid, pathToTempFile, GetTempFileName(".avi"));
                File.Delete(pathIsFile);
                // If the export produced no file this is null, and Pack then throws
                // FileNotFoundException because File.Exists(null) is false.
                pathIsFile = rePackResult.Files.FirstOrDefault();

                // Retries deleting the export's first temp file every 500 ms while it is locked
                // (IOException). Any other exception, or an empty TempFiles list, ends the loop by
                // throwing.
                while (true)
                {
                    try
                    {
                        Thread.Sleep(500);
                        File.Delete(rePackResult.TempFiles.First());
                    }
                    catch (IOException)
                    {
                        //If block all file
                        continue;
                    }

                    break;
                }
            }

            // Pack only builds the FFmpeg command text; nothing runs here.
            var pathMpeg = Pack(
                    pathIsFile, tempConcateFile,
                    record.Channel.Vendor, fragment.Start, fragment.End);

            // Builds a unique output name in OutputDirectory from the device, channel and record
            // start and end times.
            var nameFile = GenerateFileName(record);

            return new List<FFmpegArgument>()
            {
                new FFmpegArgument(pathMpeg, pathIsFile, nameFile, false)
            };
        }

        private List<FFmpegArgument> DahuaGenerateArgumentsFragmentsFromFile(MarshalDeviceRecord record,
            string pathToTempFile, string tempConcateFile)
        {
            var resultList = new List<FFmpegArgument>();
            // Each Dahua record is converted into AVI files in a fresh temp directory, and one
            // pack argument is generated for each AVI.
            var directoryTempClientPath = GetTempDirectory();
            var dahuaExportHelper = new DahuaExportHelper();
            var rePackResult =
                dahuaExportHelper.ConvertRecordFileToAviFiles(record.ChannelGuid, pathToTempFile, directoryTempClientPath);
            var tempFilesPath = rePackResult.Files.ToList();
            resultList.AddRange(dahuaExportHelper.GeneratePackAviToMpegArgs(tempFilesPath));

            // With several AVI parts, their outputs are joined into tempConcateFile by a concat
            // chain appended after the pack arguments.
            if (resultList.Count() > 1)
            {
                var intermediateResultsFileNames = resultList.Select(arg => arg.File).ToList();
                var concatChainArgs = GetConcatChain(intermediateResultsFileNames, tempConcateFile);
                resultList.AddRange(concatChainArgs);
            }

            // The AVI parts are registered so the caller can clean them up.
            foreach (var tempPath in tempFilesPath)
            {
                _tempFiles.Add(tempPath);
            }

            return resultList;
        }

        /// <summary>
        /// Временно, т.к. ffmpeg не склеивает из закачанных файлов свой формат MPEGTS, только свой формат (-f mpegts)
        /// </summary>
        private FFmpegArgument GenerateArgumentsConcateFragmentsInOneFile(string pathFile1, string pathFile2,
            string pathResult)
        {
            // Wraps the two paths in a list for the list-based base overload, so the older chain
            // file comes before the new packed file.
            return GenerateArgumentsConcateFragmentsInOneFile(new List<string> {pathFile1, pathFile2}, pathResult);
        }

        private bool DownloadingFile(CancellationTokenSource cancellationTokenSource, MarshalDeviceRecord fragmentRecord,
            DateTime dateStart, DateTime dateEnd, string path)
        {
            bool download;

            // An existing file at the target path counts as already downloaded, and no download
            // runs.
            if (File.Exists(path))
            {
                download = true;
            }
            else
            {
                try
                {
                    // Cancellation is checked before each download. The null-conditional lets a
                    // null source skip the check.
                    cancellationTokenSource?.Token.ThrowIfCancellationRequested();
                    var downloading = new DownloadingRecord(fragmentRecord.ChannelGuid, dateStart, dateEnd, path,
                        cancellationTokenSource);

                    // Progress is forwarded through downloading_OnDownloadProgress. Execute's
                    // boolean result decides whether the record is packed.
                    downloading.OnDownloadProgress += downloading_OnDownloadProgress;
                     download = downloading.Execute();
                }
                catch (OperationCanceledException e)
                {
                    throw e;
                }
                catch (AggregateException e)
                {
                    // Task failures are mapped to single exceptions. Cancellation wins over lost
                    // connection when both are present, and any other inner failure becomes a
                    // plain Exception.
                    if (e.InnerExceptions.Any(innerExc => innerExc is TaskCanceledException || innerExc is OperationCanceledException))
                    {
                        throw new OperationCanceledException();
                    }
                    if (e.InnerExceptions.Any(innerExc => innerExc is TaskCanceledException || innerExc is DownloadedLostConnectionException))
                    {
                        throw new DownloadedLostConnectionException();
                    }
                    throw new Exception();
                }
                
            }

            return download;
        }

        /// <summary>
        /// Получаем массив имен файлов из архива согласно фрагментам
        /// </summary>
        /// <param name="channel">Канал</param>
        /// <param name="fragments">Фрагменты</param>
        /// <returns>Массив имен файлов из архива</returns>
        private List<MarshalDeviceRecord> GetRecordFiles(MarshalChannel channel, List<MarshalPackFragment> fragments)
        {
            // Collects, for one channel, every record file that overlaps any requested fragment,
            // with each file listed once.
            var recordFiles = new List<MarshalDeviceRecord>();

            foreach (var fragment in fragments)
            {
                // The query window is the fragment's calendar day plus its start and end times of
                // day, e.g. day D with 10:00–10:15 gives D 10:00 to D 10:15.
                var files = _channelImp.QueryRecordFiles(channel.Guid, fragment.Date.Date.Add(fragment.Start),
                    fragment.Date.Date.Add(fragment.End));

                foreach (var file in files)
                {
                    // Adjacent fragments can return the same file. Files count as duplicates when
                    // their string form and channel Guid both match.
                    if (recordFiles.FirstOrDefault(f => (f.ToString() == file.ToString()) && f.ChannelGuid == file.ChannelGuid) == null)
                    {
                        recordFiles.Add(file);
                    }
                }
            }

            return recordFiles;
        }
  
        /// <summary>
        /// Определяет, что записи не входят в заданный фрагмент
        /// </summary>
        /// <param name="record">Описание фрагмента</param>
        /// <param name="fragment">Фрагмент</param>
        private bool PeriodNotIncludeFile(MarshalDeviceRecord record, MarshalPackFragment fragment)
        {
            // Excludes only on the record's start date, when the fragment lies wholly before the
            // record start or wholly after its end. For a record 10:00–10:30, fragment 11:00–11:15
            // is excluded and 09:50–10:05 is kept. Records starting on another date are never
            // excluded.
            if ((fragment.Date == record.StartTime.Date) && ((fragment.Start < record.StartTime.TimeOfDay && fragment.End < record.StartTime.TimeOfDay) ||
                    (fragment.Start > record.EndTime.TimeOfDay && fragment.End > record.EndTime.TimeOfDay)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Метод, который подсчитывает количество запланированных файлов
        /// </summary>
        private List<MarshalPackFragment> GetCountFragmentForRecords(IEnumerable<MarshalDeviceRecord> recordFiles, 
            List<MarshalPackFragment> fragments)
        {
            // Despite the name, returns the distinct requested fragments that overlap at least one
            // record, in the order they are first matched.
            var newFragments = new List<MarshalPackFragment>();

            foreach (var record in recordFiles)
            {
                foreach (var fragment in fragments)
                {
                    // Fragments are distinct by Date, Start and End, so a fragment hit by several
                    // records is added once.
                    if (!PeriodNotIncludeFile(record, fragment) && newFragments.FirstOrDefault(fr => fr.Date == fragment.Date && fr.Start == fragment.Start && fr.End == fragment.End) == null)
                    {
                        newFragments.Add(fragment);
                    }
                }
            }

            return newFragments;
        }

        /// <summary>
        /// Генерация имени файла проекта
        /// </summary>
        /// <returns>имя файла</returns>
        private string GenerateFileName(MarshalDeviceRecord record)
        {
            // The channel is looked up again through ISystemPerimeter to reach its coupled device
            // name.
            var channel = IoCServiceServer.Instance.Get<ISystemPerimeter>().GetChannel(record.Channel.Guid);

            var fileName = string.Format("{0} {1}-{2}-{3}", channel.CoupledDevice.Name, channel.Name,
                record.StartTime.ToString(DateTimePattern), record.EndTime.ToString(DateTimePattern));

            // GetFormatFile and CreateNewFileIfExist come from the base class; the final name
            // depends on them.
            return CreateNewFileIfExist(Path.Combine(OutputDirectory, GetFormatFile(fileName)));
        }

        private string Pack(string inputFilePath, string outputFilePath, MarshalVendor vendor, TimeSpan start,
            TimeSpan end)
        {
            // Inputs are checked before the command is built, so a missing download or export
            // fails here instead of inside FFmpeg.
            if (!File.Exists(inputFilePath))
            {
                throw new FileNotFoundException(Resource.InputFileNotFound, "inputFilePath");
            }

            if (string.IsNullOrEmpty(outputFilePath))
            {
                throw new ArgumentNullException("outputFilePath");
            }

            if (vendor == null)
            {
                throw new ArgumentNullException("vendor");
            }

            // Copies the video stream unchanged and re-encodes audio to MP2. Both paths are quoted
            // so spaces survive.
            return string.Format("-i \"{0}\" -vcodec copy -acodec mp2 \"{1}\"", inputFilePath, outputFilePath);
        }

        #endregion
    }
}
