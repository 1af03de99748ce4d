/*
 * Builds FFmpeg command lines that cut each archive event of a local pack out of its recorded
 * files. GenerateArguments first validates the record files of all events. Then, for each event on
 * an RTSP-enabled channel, it copies the finished record files into temp .mkv files. It joins
 * input, seek, duration and frame-rate options, derived from event and record-file times, into one
 * stream-copy command; events on other channels add nothing. Other helpers convert Dahua raw files
 * to AVI and then MPEG by running ffmpeg directly, or queue Xm repack commands, deleting
 * intermediate files as they go.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Runtime.Caching;

using Quartz.Util;

using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Export;
using GARVOLIX.PluginCore.Results.DeviceRecords;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Exceptions;

using GARVOLIX.TaskServer.Core;
using GARVOLIX.Utils.Logger;
using Resource = GARVOLIX.TaskServer.Core.Resource;


namespace GARVOLIX.TaskServer.BusinessLogic.Archive.ArchivePackBuilder
{
    public class LocalArchivePackingBuilderSimple : ArchivePackBuilderBase
    {
        /// <summary>
        /// Allowed gap, in seconds, between the event stop and the first file's start plus the
        /// computed span before GenerateDurationArguments drops the -t limit.
        /// </summary>
        const int STOP_DIFF_THRESHOLD = 5;
        /// <summary>
        /// Resolved once from the IoC container at construction; looked up per event to read the
        /// channel's coupled device (RTSP flag, vendor) and to name output files.
        /// </summary>
        readonly BusinessLogic.EntitySystemPerimeter.ISystemPerimeter _systemPerimeter;

        /// <summary>
        /// Exposes the base packInfo field as the local pack type this builder was constructed
        /// with.
        /// </summary>
        public MarshalLocalPackInfo PackInfo
        {
            get { return (MarshalLocalPackInfo)packInfo; }
        }

        /// <summary>
        /// Returned by reference from GetTempFiles(), so callers see this same list instance.
        /// </summary>
        protected readonly List<String> TempFiles = new List<string>();
        public LocalArchivePackingBuilderSimple(MarshalLocalPackInfo packInfo)
            : base(packInfo)
        {
            _systemPerimeter = IoCServiceServer.Instance.Get<BusinessLogic.EntitySystemPerimeter.ISystemPerimeter>();
        }

        /// <summary>
        /// Performs no start checks; record file validation happens at the start of
        /// GenerateArguments.
        /// </summary>
        public override void CheckStart()
        {
        }


        /// <summary>
        /// All events are validated before any file is touched, so one bad event aborts the whole
        /// pack before any temp copy is made. Cancellation is checked once per event. If any
        /// produced argument reports HasError, the whole result is replaced by a single
        /// FFmpegArgument constructed with true, and the other arguments are discarded.
        /// </summary>
        public override IEnumerable<FFmpegArgument> GenerateArguments(System.Threading.CancellationTokenSource cancellationTokenSource)
        {
            CheckRecordFilesAvailability();
            var fFmpegArguments = new List<FFmpegArgument>();

            foreach (var archiveEvent in PackInfo.ArchiveEvents)
            {
                if (cancellationTokenSource != null)
                {
                    cancellationTokenSource.Token.ThrowIfCancellationRequested();
                }
                // Events on channels whose device is not RTSP-enabled go through
                // FfmpegSdkArguments, which returns an empty list, so they yield no command.
                if (_systemPerimeter.GetChannel(archiveEvent.ChannelGuid).CoupledDevice.RtspEnabled)
                    fFmpegArguments.AddRange(FfmpegRtspArguments(archiveEvent));

              else
                    fFmpegArguments.AddRange(FfmpegSdkArguments(archiveEvent));
            }

            return fFmpegArguments.Any(x => x.HasError) ? new List<FFmpegArgument> { new FFmpegArgument(true) } : fFmpegArguments;
        }

        private IEnumerable<FFmpegArgument> FfmpegRtspArguments(MarshalArchiveEvent archiveEvent)
        {
            var fFmpegArguments = new List<FFmpegArgument>();

            #region log

            Logger.Debug(Resource.LocalArchivePackingBuilderSimple_EventExport, archiveEvent.EventType, archiveEvent.ChannelGuid,
                archiveEvent.StartTime + " - " + archiveEvent.StopTime, _systemPerimeter.GetChannel(archiveEvent.ChannelGuid).CoupledDevice.Vendor.ToString());
            #endregion

            #region get record files

            // Only finished record files (StopRecord set) become inputs; the seek, duration and
            // fps below are still computed from all of the event's record files.
            var recordFiles = archiveEvent.RecordFiles.Where(rf => rf.StopRecord.HasValue).ToList();
            

            // With no finished file the event yields no command instead of failing.
            if (!recordFiles.Any())
            {
                Logger.Warn(Resource.LocalArchivePackingBuilderSimple_NoWritableFiles, archiveEvent.StartTime, archiveEvent.StopTime);
                return fFmpegArguments;
            }
            #endregion

            #region check range events and RecordFile

            // Files from more than one vendor cannot be joined into one input.
            if (recordFiles.GroupBy(rf => rf.Vendor).Count() > 1)
            {
                throw new InvalidOperationException(Resource.LocalArchivePackingBuilderSimple_InvalidSourceFileFormat);
            }
            Logger.Debug(string.Format(Resource.LocalArchivePackingBuilderSimple_EventTime, archiveEvent.EventType, archiveEvent.StartTime.TimeOfDay,
                                archiveEvent.StopTime.HasValue ? archiveEvent.StopTime.Value.TimeOfDay.ToString() : ""));
            foreach (var recordFile in recordFiles)
            {
                Logger.Debug(string.Format(Resource.LocalArchivePackingBuilderSimple_RecordFileTime, recordFile.FilePath,
                    recordFile.StartRecord.TimeOfDay, recordFile.StopRecord.Value.TimeOfDay));
            }

            // Duplicate GUIDs are only logged; every listed file is still copied and concatenated,
            // duplicates included.
            if (recordFiles.GroupBy(rf => rf.Guid).Count() > 1)
            {
                Logger.Debug(Resource.LocalArchivePackingBuilderSimple_Duplicate);
            }

            #endregion

            #region copy record files to temp directory
            // FFmpeg reads the temp copies, not the originals; their paths are handed to the
            // FFmpegArgument below as that command's temp files.
            var tempRecordFiles = CopyRecordFilesToTempDirectory(recordFiles);

            #endregion

            #region generate FFmpeg arguments
#region generate input file arguments
            //input file arguments
            var inputFileArgs = GenerateInputFileArguments(tempRecordFiles);
#endregion
#region generate start pos arguments

            //start pos arguments
            var startPosArgs = GenerateStartPosArguments(archiveEvent);
#endregion
#region generate duration arguments

            //duration arguments
            var durationArgs = GenerateDurationArguments(archiveEvent);
#endregion
#region generate fps arguments
            // fps arguments
            var fpsArgs = GenerateFpsArguments(archiveEvent, PackInfo);
#endregion

#region generate file name

            var outputFileName = GenerateFileName(archiveEvent);
#endregion

            // Example: one file starting 10:00:00, event 10:00:10–10:01:00, pack Fps 0, non-Mjpg
            // mode gives -i "t.mkv" -ss 00:00:10 -t 00:00:50 -vcodec copy -acodec copy "out".
            // Seek, duration and rate follow -i, so ffmpeg applies them to the output.
            var args = string.Format(@"-i {0} {1} {2} {3} -vcodec copy -acodec copy ""{4}""", inputFileArgs, startPosArgs, durationArgs, fpsArgs, outputFileName);
            fFmpegArguments.Add(new FFmpegArgument(args, GetTempFiles(tempRecordFiles), outputFileName, null));
            #endregion

            return fFmpegArguments;
        }

        /// <summary>
        /// Collects the paths of the temp copies.
        /// </summary>
        private List<String> GetTempFiles(IList<MarshalRecordFile> recordFiles)
        {
            return recordFiles.Select(recordFile => recordFile.FilePath).ToList();
        }

        /// <summary>
        /// Each file is copied to a fresh .mkv name from GetTempFileName; File.Copy is called
        /// without overwrite. The original record objects are left untouched; metadata clones point
        /// at the copies.
        /// </summary>
        private IList<MarshalRecordFile> CopyRecordFilesToTempDirectory(List<MarshalRecordFile> recordFiles)
        {
            var tempRecordFiles = new List<MarshalRecordFile>();

            foreach (var recordFile in recordFiles)
            {
                string tempFileName = GetTempFileName(@".mkv");
                File.Copy(recordFile.FilePath, tempFileName);
                var tempRecordFile = CopyRecordFile(recordFile);
                tempRecordFile.FilePath = tempFileName;
                tempRecordFiles.Add(tempRecordFile);

            }
            return tempRecordFiles;
        }

        /// <summary>
        /// Returns an empty list for every event, so non-RTSP channels contribute no commands.
        /// </summary>
        private IEnumerable<FFmpegArgument> FfmpegSdkArguments(MarshalArchiveEvent archiveEvent)
        {
            var fFmpegArguments = new List<FFmpegArgument>();
          
            return fFmpegArguments;
        }

        
       


        /// <summary>
        /// Drops unfinished files, repeats of an already accepted GUID (first occurrence wins),
        /// missing files and files not larger than the server's MinimumValidRecordFileSize. Input
        /// order is kept.
        /// </summary>
        public List<MarshalRecordFile> GetRecordFiles(MarshalArchiveEvent archiveEvent)
        {
            var minFileSize = ServerNodeParameters.Instance.ServerParameters.MinimumValidRecordFileSize;

            var recordFiles = new List<MarshalRecordFile>();
            foreach (var file in archiveEvent.RecordFiles)
            {
                var fileInfo = new FileInfo(file.FilePath);
                if (!file.StopRecord.HasValue || recordFiles.FirstOrDefault(f => f.Guid == file.Guid) != null || !fileInfo.Exists || fileInfo.Length <= minFileSize)
                {
                    continue;
                }
                
                    recordFiles.Add(file);
            }
            return recordFiles;
        }

        /// <summary>
        /// Exports each record file to a temp .avi through ExportHelper and rewrites that same
        /// object's FilePath in place to the first exported file (null when none), so the caller's
        /// list changes too. Every exporter temp file is gathered into tempFiles.
        /// </summary>
        private List<MarshalRecordFile> GetXmAviFile(List<MarshalRecordFile> recordFiles, out List<string> tempFiles)
        {
            
            var resultRecordFiles = new List<MarshalRecordFile>();
            tempFiles = new List<string>();
            foreach (var recordFile in recordFiles)
            {
                var exporter = new ExportHelper();
                var result = exporter.Export(recordFile.ChannelGuid, recordFile.FilePath, GetTempFileName(".avi"));
                recordFile.FilePath = result.Files.FirstOrDefault();
                tempFiles.AddRange(result.TempFiles);
                resultRecordFiles.Add(recordFile);
            }
            return resultRecordFiles;
        }

        /// <summary>
        /// Lazy iterator: nothing happens until the result is enumerated. Each step appends a
        /// stream-copy repack command to the caller's fFmpegArguments list and rewrites the
        /// record's FilePath to the temp .mpeg target, so the list fills only as far as enumeration
        /// goes.
        /// </summary>
        private IEnumerable<MarshalRecordFile> PackXmRecordFiles(List<MarshalRecordFile> recordFiles, List<FFmpegArgument> fFmpegArguments)
        {
            foreach (var recordFile in recordFiles)
            {
             
                var tempOutputFile = GetTempFileName(".mpeg");
                var args = Pack(recordFile.FilePath, tempOutputFile, MarshalVendor.Xm);
             
                fFmpegArguments.Add(new FFmpegArgument(args, recordFile.FilePath, tempOutputFile,false));
                recordFile.FilePath = tempOutputFile;
                yield return recordFile;
            }
        }
    

         

        /// <summary>
        /// Builds, but does not run, a stream-copy command after checking that the input exists and
        /// the output path is non-empty.
        /// </summary>
        private string Pack(string inputFilePath, string outputFilePath, MarshalVendor vendor)
        {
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
            return string.Format("-i \"{0}\" -vcodec copy \"{1}\"", inputFilePath, outputFilePath);
        }

        /// <summary>
        /// Deletes each listed file that exists, logging a warning for each. Null entries and
        /// repeated paths pass harmlessly, because File.Exists returns false for null and for files
        /// already deleted.
        /// </summary>
        private void RemoveFiles(IEnumerable<string> files)
        {
            foreach (var file in files)
            {
                if (File.Exists(file))
                {
                    Logger.Warn(Resource.LocalArchivePackingBuilderSimple_FileWasDeleted, file);
                    File.Delete(file);
                }
            }
        }

        /// <summary>
        /// Turns each Dahua raw record file into one MPEG. It converts the raw file to one or more
        /// AVI files, repacks each AVI with ffmpeg, and concatenates the pieces when there are
        /// several. If any record file converts to no AVI at all, an empty list is returned and
        /// earlier results are dropped. A record whose AVIs are all too small is skipped. tempFiles
        /// tracks intermediates so a cancellation deletes them before throwing.
        /// </summary>
        private List<MarshalRecordFile> PackDahuaRecordFiles(IEnumerable<MarshalRecordFile> recordFiles, CancellationTokenSource cancellationTokenSource)
        {
            var result = new List<MarshalRecordFile>();
            var tempFiles = new List<string>();
            foreach (var recordFile in recordFiles)
            {
                var aviFiles = ConvertDahuaRawFileToAvi(recordFile);
                if (!aviFiles.Any())
                    return new List<MarshalRecordFile>();

                // Files under 10 KiB (10240 bytes) are kept by path and the others become null, so
                // emptyFiles has one entry per AVI. Example: a.avi at 5 KB and b.avi at 50 KB give
                // emptyFiles [a, null] and nonEmptyFiles [b]; the null matches nothing in Except.
                var emptyFiles = aviFiles.ToList().Select(cf => new FileInfo(cf).Length < 1024 * 10 ? cf : null).ToList();
                var nonEmptyFiles = aviFiles.ToList().Except(emptyFiles).ToList();
                tempFiles.AddRange(nonEmptyFiles);
                Logger.Debug(string.Format(Resource.LocalArchivePackingBuilderSimple_DeleteEmptyAviFiles, emptyFiles.Count()));
                RemoveFiles(emptyFiles);

                // A record whose AVIs were all too small contributes nothing to the result.
                if (!nonEmptyFiles.Any())
                    continue;

                var tempMepgFiles = new List<string>();
                foreach (var aviFile in nonEmptyFiles)
                {
                    if (cancellationTokenSource != null)
                    {
                        // Temp files are deleted before the throw, because the exception leaves
                        // this method before the later cleanup is reached.
                        if (cancellationTokenSource.IsCancellationRequested)
                        {
                            RemoveFiles(tempFiles);
                        }
                        cancellationTokenSource.Token.ThrowIfCancellationRequested();
                    }
                    //avi unmuxer
                    var mpegOutputFileName = aviFile + ".mpeg";
                    tempMepgFiles.Add(mpegOutputFileName);
                    // The whole mpeg list is added each time, so tempFiles holds repeats;
                    // RemoveFiles tolerates them.
                    tempFiles.AddRange(tempMepgFiles);

                    // Video is copied as-is and audio is re-encoded to MP2; the output is the AVI
                    // path with .mpeg appended.
                    var args = string.Format("-i \"{0}\" -codec copy -acodec mp2 \"{1}\"", aviFile, mpegOutputFileName);
                    Logger.Debug(string.Format(Resource.LocalArchivePackingBuilderSimple_RepackingAviFile, args));
                    var p = new PackProcess(@"Vendors\ffmpeg.exe", args, cancellationTokenSource, false);
                    p.Start();
                    // A missing output is only logged; its path stays in tempMepgFiles and may
                    // still become the result path.
                    if (!File.Exists(mpegOutputFileName))
                    {
                        Logger.Warn(Resource.LocalArchivePackingBuilderSimple_FileMissing, mpegOutputFileName);
                    }
                }

                Logger.Warn(Resource.LocalArchivePackingBuilderSimple_RemovingTemporaryAviFiles, nonEmptyFiles.Count);
                // The AVIs are deleted once every repack command has been started and checked.
                RemoveFiles(nonEmptyFiles);

                // merge all mpeg (if count > 1)
                var resFile = CopyRecordFile(recordFile);
           

                // Several pieces are merged into a new GUID-named .mpeg in the AVI directory, then
                // deleted, and the merged file is tracked in tempFiles. With exactly one piece,
                // that file becomes the result path.
                if (tempMepgFiles.Count > 1)
                {
                   var directory =  Path.GetDirectoryName(nonEmptyFiles.FirstOrDefault());
                    var mpegOutputFileName = string.Format(@"{0}\{1}{2}", directory, Guid.NewGuid(), ".mpeg");
                    resFile.FilePath = mpegOutputFileName;

                    var mpegMergeFileArguments = GenerateArgumentsConcateFragmentsInOneFile(tempMepgFiles, mpegOutputFileName);
                    Logger.Debug(string.Format(Resource.LocalArchivePackingBuilderSimple_MergeAviMpegFiles, mpegMergeFileArguments.Args));
                    var p = new PackProcess(@"Vendors\ffmpeg.exe", mpegMergeFileArguments.Args, cancellationTokenSource, false);
                   p.Start();

                    if (!File.Exists(mpegMergeFileArguments.File))
                    {
                        Logger.Warn(Resource.LocalArchivePackingBuilderSimple_FileMissing, mpegMergeFileArguments.File);
                    }
                
                    Logger.Warn(Resource.LocalArchivePackingBuilderSimple_DeleteTemporaryMpegFiles, nonEmptyFiles.Count);
                    RemoveFiles(tempMepgFiles);
                    tempFiles.Add(mpegOutputFileName);
                }
                else
                {
                    resFile.FilePath = (tempMepgFiles.First());
                }
                result.Add(resFile);
            }
            return result;
        }

        /// <summary>
        /// Copies the listed metadata into a new record bound to the same Server; properties not
        /// listed keep the constructor's values.
        /// </summary>
        private MarshalRecordFile CopyRecordFile(MarshalRecordFile originalRecordFile)
        {
            var resFile = new MarshalRecordFile(originalRecordFile.Server)
            { 
                FilePath = originalRecordFile.FilePath,
                AudioEncodeMode = originalRecordFile.AudioEncodeMode,
                ChannelGuid = originalRecordFile.ChannelGuid,
                EncodeMode = originalRecordFile.EncodeMode,
                Fps = originalRecordFile.Fps,
                Guid = originalRecordFile.Guid,
                IsRemoved = originalRecordFile.IsRemoved,
                StartRecord = originalRecordFile.StartRecord,
                StopRecord = originalRecordFile.StopRecord,
                VendorId = originalRecordFile.VendorId
            };
            return resFile;
        }

        /// <summary>
        /// The target name is "&lt;tempdir&gt;\&lt;source file name&gt;_&lt;new GUID&gt;.avi", and
        /// the exporter may return several files for it. A missing raw file is logged and yields an
        /// empty list, which makes PackDahuaRecordFiles return no results; other exceptions
        /// propagate.
        /// </summary>
        private List<string> ConvertDahuaRawFileToAvi(MarshalRecordFile recFile)
        {
            var result = new List<string>();
            var fileName = Path.GetFileName(recFile.FilePath);
            var outputFile = string.Format(@"{0}\{1}_{2}.avi", GetTempDirectory(), fileName, Guid.NewGuid());

            try
            {
                var exporter = new DahuaExportHelper();
                var r = exporter.ConvertRecordFileToAviFiles(recFile.ChannelGuid, recFile.FilePath, outputFile);
                result.AddRange(r.Files);
            }
          
            catch (RawFileNotExistException e)
            {
                Logger.Error("ConvertDahuaRawFileToAvi : " + Resource.LocalArchivePackingBuilderSimple_RecordFileNotFound, e.FilePath);
            }

            return result;
        }
        /// <summary>
        /// One fragment per archive event.
        /// </summary>
        public override int GetCountFragments()
        {
            return PackInfo.ArchiveEvents.Count;
        }

        /// <summary>
        /// This builder does not produce fragment lists.
        /// </summary>
        public override List<MarshalPackFragment> GetFragments()
        {
            throw new NotSupportedException();
        }

        public override void CreateDirectoryIfNotExist()
        {
            CreateDirectoryIfNotExist(OutputDirectory);
        }

        public override List<string> GetTempFiles()
        {
            return TempFiles;
        }

        /// <summary>
        /// Runs three passes over all events: every event must have record files, each event's
        /// earliest-starting file must be finished, and no finished file may be marked removed. The
        /// first failure throws; the removed-file case uses the first such file's path as the
        /// FileNotFoundException message.
        /// </summary>
        protected void CheckRecordFilesAvailability()
        {
            if (PackInfo.ArchiveEvents == null)
            {
                throw new ArgumentNullException("archiveEvent");
            }
            foreach (var archiveEvent in PackInfo.ArchiveEvents)
            {
                if (!archiveEvent.RecordFiles.Any())
                {
                    throw new RecordFilesCollectionIsEmptyException(string.Format(Resource.LocalArchivePackingBuilderSimple_ListRecordFileEvents, archiveEvent.Guid));

                }
            }
            foreach (var archiveEvent in PackInfo.ArchiveEvents)
            {
                // This guarantees at least one finished file per event, which GenerateFileName
                // relies on when the event has no stop time.
                if (!archiveEvent.RecordFiles.OrderBy(rf => rf.StartRecord).First().StopRecord.HasValue)
                {
                    throw new NoFlushedRecordFilesException(string.Format(Resource.LocalArchivePackingBuilderSimple_NoPackageHasBeenDisk, archiveEvent.Guid));
                }
            }

            var records = PackInfo.ArchiveEvents
            .SelectMany(ev => ev.RecordFiles)
            .Where(rf => rf.IsRemoved && rf.StopRecord.HasValue).ToList();

            if (records.Any())
                throw new FileNotFoundException(records.First().FilePath);
        }

        protected void CreateDirectoryIfNotExist(string directory)
        {
            // A null or empty directory is logged and rejected with ArgumentException.
            if (string.IsNullOrEmpty(directory))
            {
                string message = "CreateDirectoryIfNotExist: " + Resource.LocalArchivePackingBuilderSimple_InvalidArgumentValue;
                Logger.Error(message);
                throw new ArgumentException(message);
            }
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
        }


        protected string GenerateFileName(MarshalArchiveEvent archiveEvent)
        {
            // An event without a stop time is exported to the end of its finished record files
            // (no "-t"), so the name ends there.
            return GetFileName(OutputDirectory, _systemPerimeter.GetChannel(archiveEvent.ChannelGuid), archiveEvent.StartTime, archiveEvent.StopTime ?? archiveEvent.RecordFiles.Max(rf => rf.StopRecord).Value);
        }

        /// <summary>
        /// StopTime must be set; casting a null StopTime throws InvalidOperationException.
        /// </summary>
        protected RecordFileMetadata GenerateRecordFileMetadata(MarshalArchiveEvent archiveEvent)
        {
            return new RecordFileMetadata { StartTime = archiveEvent.StartTime, StopTime = (DateTime)archiveEvent.StopTime };
        }

        /// <summary>
        /// Duration runs to the event stop from whichever is later, the event start or the earliest
        /// file's start. Example: event 10:00:00–10:05:00 with the earliest file from 10:01:00
        /// gives "-t 00:04:00". No stop time means no limit. TimeSpan's default format adds days or
        /// fractions when present, such as 1.02:00:00 or 00:00:50.5000000.
        /// </summary>
        protected string GenerateDurationArguments(MarshalArchiveEvent archiveEvent)
        {
            if (archiveEvent.StopTime == null)
            {
                return string.Empty;
            }
            var firsrecFileRf = archiveEvent.RecordFiles.OrderBy(rf => rf.StartRecord).First();
            var reFilRecordTime = firsrecFileRf.StartRecord;

            
            TimeSpan timestamp;
            
            if (reFilRecordTime > archiveEvent.StartTime)
            {
                timestamp = ((DateTime)archiveEvent.StopTime).Subtract(reFilRecordTime);
            }
            else
            {
                timestamp = archiveEvent.StopTime.Value.Subtract(archiveEvent.StartTime);
            }
            // With several record files, the duration limit is dropped when the event stop lands
            // within STOP_DIFF_THRESHOLD of the first file's start plus the computed span.
            // Example: event 10:00:10–10:01:00 with the first file starting at 10:00:08 gives 50
            // s. 10:00:08 + 50 s = 10:00:58, which is 2 s off, so "-t" is omitted. When the first
            // file starts after the event, the sum always equals the stop exactly. The whole
            // difference is compared, not only its seconds component.
            if (archiveEvent.RecordFiles.Count > 1 && Math.Abs(((DateTime)archiveEvent.StopTime).Subtract(reFilRecordTime.Add(timestamp)).TotalSeconds) <= STOP_DIFF_THRESHOLD)
            {
                return string.Empty;
            }

            return "-t " + timestamp.ToString();
        }

        /// <summary>
        /// The seek offset is the event start minus the earliest file's start. Example: event
        /// 10:00:10 with a file from 10:00:08 gives "-ss 00:00:02". A file starting after the event
        /// gives a negative value such as "-ss -00:00:05", passed as is.
        /// </summary>
        protected string GenerateStartPosArguments(MarshalArchiveEvent archiveEvent)
        {
            var timestamp = archiveEvent.StartTime.Subtract(archiveEvent.RecordFiles.OrderBy(rf => rf.StartRecord).First().StartRecord);

            return "-ss " + timestamp.ToString();
        }

        /// <summary>
        /// Uses only the first record file's encode mode and vendor; an unmapped mode yields no -f
        /// option.
        /// </summary>
        protected string GenerateInputFormatArguments(IList<MarshalRecordFile> recordFiles)
        {
            var mode = recordFiles.First().EncodeMode;
            var vendor = recordFiles.First().Vendor;
            var format = ConvertEncodeMode(mode, vendor);
            return format == string.Empty ? string.Empty : "-f " + format;
        }

        protected string ConvertEncodeMode(MarshalEncodeModes encodeMode, MarshalVendor vendor)
        {
            // The Dahua check comes before the switch, so Dahua H265 maps to h264 while H265 from
            // any other vendor maps to nothing.
            if (vendor == MarshalVendor.Dahua && encodeMode == MarshalEncodeModes.H265)
            {
                return "h264";
            }
            switch (encodeMode)
            {
                case MarshalEncodeModes.Mjpg:
                    return "mjpeg";
                case MarshalEncodeModes.DivxMpeg4:
                    return "h264";
            }
            return string.Empty;
        }

        /// <summary>
        /// One file is passed as a quoted path. Several are joined in StartRecord order with
        /// ffmpeg's concat protocol; files from 10:00, 10:05 and 10:10 give "concat:p1|p2|p3", with
        /// only the whole string quoted. The last file, found with == against the ordered sequence,
        /// gets no trailing separator.
        /// </summary>
        protected string GenerateInputFileArguments(IList<MarshalRecordFile> recordFiles)
        {
            if (recordFiles.Count == 1)
            {
                return string.Format("\"{0}\"", recordFiles.First().FilePath);
            }

            var builder = new StringBuilder(@"""concat:");
            var lastRecordFile = recordFiles.OrderBy(rf => rf.StartRecord).Last();
            foreach (var recordFile in recordFiles.OrderBy(rf => rf.StartRecord))
            {
                builder.Append(recordFile.FilePath);
                if (recordFile == lastRecordFile)
                {
                    continue;
                }
                builder.Append("|");

            }
            builder.Append(@"""");
            return builder.ToString();
        }
        /// <summary>
        /// Same concat form, but the array's own order is kept. At least one path is required: an
        /// empty array reaches index -1 and throws.
        /// </summary>
        private string GenerateInputFileArguments(string[] recordFiles)
        {
            if (recordFiles.Count() == 1)
            {
                return string.Format("\"{0}\"", recordFiles.First());
            }

            var builder = new StringBuilder(@"""concat:");

            for (var i = 0; i < recordFiles.Length - 1; i++)
            {
                builder.Append(recordFiles[i]);
                builder.Append("|");

            }
            builder.Append(recordFiles[recordFiles.Length - 1]);
            builder.Append(@"""");
            return builder.ToString();
        }
        

        /// <summary>
        /// A non-zero pack-level Fps overrides everything. Otherwise only an Mjpg first record file
        /// with a non-zero Fps sets the rate. Example: pack Fps 0 and a first file in Mjpg at 12
        /// give "-r 12"; any other mode gives no -r.
        /// </summary>
        protected string GenerateFpsArguments(MarshalArchiveEvent archiveEvent, MarshalLocalPackInfo packInfo)
        {

            var fps = 0;
            if (packInfo.Fps != 0)
            {
                fps = packInfo.Fps;
            }
            else if (archiveEvent.RecordFiles.First().EncodeMode == MarshalEncodeModes.Mjpg && archiveEvent.RecordFiles.First().Fps != 0)
            {
                fps = archiveEvent.RecordFiles.First().Fps;
            }

            return fps == 0 ? string.Empty : string.Format("-r {0}", fps);
        }

        /// <summary>
        /// Serializes with DataContractSerializer for the object's runtime type and returns the XML
        /// bytes; null input returns null.
        /// </summary>
        private static byte[] ObjectToByteArray(Object obj)
        {
            if (obj == null)
                return null;

            var serializer = new DataContractSerializer(obj.GetType());
            var ms = new MemoryStream();

            serializer.WriteObject(ms, obj);
            return ms.ToArray();
        }

        /// <summary>
        /// Keeps non-null files larger than 204800 bytes (200 KiB) and materializes the result;
        /// FileInfo.Length throws for a file that does not exist.
        /// </summary>
        protected IEnumerable<FileInfo> RemoveEmptyAviFiles(IEnumerable<FileInfo> files)
        {
            return files.Where(aviFile => aviFile != null && aviFile.Length > 204800).ToList();
        }
    }
}
