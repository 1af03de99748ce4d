/*
 * Builds ffmpeg command descriptions that pack a device's local archive recordings into one output
 * file per archive event. For each event, every finished record file is converted into avi files
 * in a fresh temp directory. Each non-empty avi gets its own mpeg conversion command, and when one
 * record file yields several mpegs, a join command merges them. The resulting per-record-file
 * mpegs feed a final stream-copy command trimmed by the event's start and duration, and all
 * conversion commands are attached to it as children. Intermediate paths are added to the
 * inherited TempFiles list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Export;
using GARVOLIX.PluginCore.Results.DeviceRecords;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.ArchivePackBuilder
{
    public class DahuaLocalArchivePackingBuilderSimple : LocalArchivePackingBuilderSimple
    {
        public DahuaLocalArchivePackingBuilderSimple(MarshalLocalPackInfo packInfo)
            : base(packInfo)
        {
        }

        /// <summary>
        /// Returns one argument per event that ends up with at least one mpeg; events without
        /// usable record files produce nothing. The cancellation source may be null, and when given
        /// it is checked once per event, before that event's conversion work.
        /// </summary>
        public override IEnumerable<FFmpegArgument> GenerateArguments(System.Threading.CancellationTokenSource cancellationTokenSource)
        {
            this.CheckRecordFilesAvailability();

            var resStrings = new List<FFmpegArgument>();

            foreach (var archiveEvent in this.PackInfo.ArchiveEvents)
            {
                if (cancellationTokenSource != null)
                {
                    cancellationTokenSource.Token.ThrowIfCancellationRequested();
                }

                // Record files without a StopRecord value are left out of packing entirely.
                var recordFiles = archiveEvent.RecordFiles.Where(rf => rf.StopRecord.HasValue).ToList();
                // Child commands and packed mpegs accumulate across all record files of the
                // current event and are reset for the next event.
                var childtFFMpegArgs = new List<FFmpegArgument>();
                var packedMpegs = new List<string>();
                foreach (var recordFile in recordFiles)
                {
                    //конвертируем запись из .dav в .avi  в подкаталоге
                    var subDirectory = this.GetTempDirectory();
                    var exportHelper = new DahuaExportHelper();
                    RecordRePackResult convertResult = exportHelper.ConvertRecordFileToAviFiles(recordFile.ChannelGuid, recordFile.FilePath, subDirectory);

                    var aviFiles = convertResult.Files.ToList();

                    //удаляем из результата экспорта пустые avi файлы
                    var realAviFiles = this.RemoveEmptyAviFiles(aviFiles.Select(af => new FileInfo(af))).ToList();
                    if (!realAviFiles.Any())
                    {
                        // A record file whose conversion yields only empty avi files contributes
                        // nothing to the event.
                        continue;
                    }

                    var realAviFilenames = realAviFiles.Select(fi => fi.FullName).ToList();

                    //генерируем для каждого avi файла команду на конвертацию в mpeg
                    var aviToMpegArgs = GeneratePackAviToMpegArgs(realAviFilenames);
                    childtFFMpegArgs.AddRange(aviToMpegArgs);

                    //если конвертируемый avi файл один, то склеивать ничего не требуется
                    if (aviToMpegArgs.Count() > 1)
                    {
                        //генерируем для всех конвертированных .mpeg файлов команду ffmpeg на их склейку
                        var mpegs = aviToMpegArgs.Select(arg => arg.File).ToList();
                        // The joined mpeg gets a GUID name inside this record file's own temp
                        // directory, so several joins within one event never collide.
                        var concatenetdMpeg = string.Format("{0}\\{1}.mpeg", subDirectory, Guid.NewGuid());
                        var concatenetdMpegArgs = this.GenerateArgumentsConcateFragmentsInOneFile(mpegs, concatenetdMpeg);
                        childtFFMpegArgs.Add(concatenetdMpegArgs);
                        TempFiles.Add(concatenetdMpeg);

                        packedMpegs.Add(concatenetdMpeg);
                    }
                    else
                    {
                        // With a single avi, its one conversion output is used directly as this
                        // record file's mpeg, and no join command is added.
                        packedMpegs.Add(aviToMpegArgs.First().TempFiles.FirstOrDefault());
                    }                    

                    foreach (var aviFilename in aviFiles) TempFiles.Add(aviFilename);
                }

                if (!packedMpegs.Any())
                {
                    // Skipping here also keeps GenerateInputFileArguments away from an empty list,
                    // where its Last call would throw.
                    continue;
                }

                //добавляем в базовую команду файлы, инициирующие построение отчета
                var inputFileArguments = this.GenerateInputFileArguments(packedMpegs);
                var posArguments = this.GenerateStartPosArguments(archiveEvent);
                var durationArguments = this.GenerateDurationArguments(archiveEvent);
                var outputFile = this.GenerateFileName(archiveEvent);

                //формируем базовую команду для построения отчета
                const string format = "-i {0} {1} -codec copy {2} \"{3}\"";
                // Example: packed mpegs a.mpeg and b.mpeg give -i concat:"a.mpeg|b.mpeg", then the
                // start and duration parts, stream copy, and the quoted output name.
                var arg = string.Format(format, inputFileArguments, posArguments, durationArguments, outputFile);

                //формируем аргумент по построению отчета
                var ffmpegArgument = new FFmpegArgument(arg, string.Empty, outputFile, childtFFMpegArgs);
                resStrings.Add(ffmpegArgument);
            }

            return resStrings;
        }


        /// <summary>
        /// Генерируем аргументы для файлов склеенных воедино. Для одного файла
        /// склеивать ничего не нужно - вернем имя конвертируемого файла
        /// </summary>
        /// <param name="recordFiles">Склеиваемые файлы</param>
        /// <returns>Аргументы склеенных файлов</returns>
        protected string GenerateInputFileArguments(IList<string> recordFiles)
        {
            // A single file is simply quoted, while several are joined with the ffmpeg concat
            // protocol, e.g. x, y and z become concat:"x|y|z". An empty list throws from Last.
            if (recordFiles.Count == 1)
            {
                return string.Format("\"{0}\"", recordFiles.First());
            }
            else
            {
                var lastFileRecord = recordFiles.Last();
                var inputMasterArg = new StringBuilder("concat:\"");
                foreach (var recordFile in recordFiles)
                {
                    inputMasterArg.Append(recordFile);
                    if (recordFile != lastFileRecord) inputMasterArg.Append("|");
                }
                inputMasterArg.Append("\"");
                return inputMasterArg.ToString();
            }
        }


        /// <summary>
        /// Генерируеь аргументы для конвертации конкретного .avi файла в .mpeg
        /// </summary>
        /// <param name="aviFiles">Конвертируемые avi файлы</param>
        /// <returns>Аргументы для построения отчета</returns>
        private List<FFmpegArgument> GeneratePackAviToMpegArgs(List<string> aviFiles)
        {
            var res = new List<FFmpegArgument>();

            foreach (var aviFile in aviFiles)
            {
                // The output is the avi path with .mpeg appended, e.g. C:\t\d\1.avi becomes
                // C:\t\d\1.avi.mpeg, so it stays beside its source.
                var nameAviToMpeg = string.Format("{0}\\{1}.mpeg", Path.GetDirectoryName(aviFile), Path.GetFileName(aviFile));
                // Video is stream-copied, while the later -acodec option overrides audio to be
                // re-encoded as mp2.
                var format = "-i \"{0}\" -codec copy -acodec mp2 \"{1}\"";
                var args = string.Format(format, aviFile, nameAviToMpeg);
                var ffpegArg = new FFmpegArgument(args, nameAviToMpeg, nameAviToMpeg, null);
                res.Add(ffpegArg);
            }

            return res;
        }
    }
}
