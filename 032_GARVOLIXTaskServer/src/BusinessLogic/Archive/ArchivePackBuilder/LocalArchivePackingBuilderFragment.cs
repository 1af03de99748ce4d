/*
 * Builds FFmpeg argument chains that export locally stored archive recordings for a set of
 * channels and time fragments. GenerateArguments gathers the valid record files per channel and
 * the fragments that overlap them, then emits either one output per channel and fragment or one
 * output per channel. Each record is trimmed to the fragment window, and successive trimmed pieces
 * are joined pairwise into a growing temp file. RTSP-enabled channels are cut and joined at once
 * through RtspExport while the thread blocks on callback flags, and other vendors yield FFmpeg
 * argument strings, with Dahua and XM records first converted to AVI. Every intermediate path goes
 * into one temp-file list that GetTempFiles returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Export;
using GARVOLIX.PluginCore.Results.DeviceRecords;
using GARVOLIX.RtspExportWrap;
using GARVOLIX.TaskServer.BusinessLogic.Archive.ArchivePackBuilder.BuilderException;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.EntitySystemPerimeter;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.Utils;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.ArchivePackBuilder
{
    public class LocalArchivePackingBuilderFragment : ArchivePackBuilderBase
    {
        #region private fields

        /// <summary>
        /// Casts the base class's pack info to the fragment-specific type that this builder's
        /// constructor accepts.
        /// </summary>
        private MarshalLocalPackInfoFragments PackInfo
        {
            get { return (MarshalLocalPackInfoFragments)packInfo; }
        }

        /// <summary>
        /// Filled once by the constructor in the order of PackInfo.ChannelGuids; that order decides
        /// the order of the outputs.
        /// </summary>
        private readonly List<MarshalChannel> _channels = new List<MarshalChannel>();
        /// <summary>
        /// Collects every intermediate path created while arguments are built; the same path can be
        /// added more than once.
        /// </summary>
        private readonly List<string> _tempFiles = new List<string>();
        private readonly IArchiveController _controller;
        /// <summary>
        /// Wait flags for RtspExport: each is set false before an operation starts and set true by
        /// that operation's end-of-file or error callback.
        /// </summary>
        private bool _canCutContinue;
        private bool _canConcateContinue;
        #endregion

        #region constructor

        public LocalArchivePackingBuilderFragment(MarshalLocalPackInfoFragments packInfo)
            : base(packInfo)
        {
            // Channels are resolved once here, so later channel lookups by Guid search only this
            // list.
            var systemPerimeter = IoCServiceServer.Instance.Get<ISystemPerimeter>();
            _controller = IoCServiceServer.Instance.Get<IArchiveController>();

            foreach (Guid guid in packInfo.ChannelGuids)
            {
                _channels.Add(systemPerimeter.GetChannel(guid));
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// This builder checks no preconditions before packing starts.
        /// </summary>
        public override void CheckStart()
        {
        }

        /// <summary>
        /// Per-channel lookups are computed up front; the argument sequences themselves are
        /// produced lazily by iterator methods.
        /// </summary>
        public override IEnumerable<FFmpegArgument> GenerateArguments(CancellationTokenSource cancellationTokenSource)
        {
            var files = new Dictionary<Guid, List<MarshalRecordFile>>();
            var frags = new Dictionary<Guid, List<MarshalPackFragment>>();

            foreach (MarshalChannel channel in _channels)
            {

                var recordFiles = GetRecordFiles(channel.Guid, PackInfo.PackFragments);
                if (recordFiles.Count > 0)
                {
                    files.Add(channel.Guid, recordFiles);
                }
                // An empty record list yields an empty fragment list, so a channel without records
                // is left out of both dictionaries.
                var fragments = GetCountFragmentForRecords(recordFiles, PackInfo.PackFragments);
                if (fragments.Count > 0)
                {
                    frags.Add(channel.Guid, fragments);
                }
            }
            // Packing is refused when no channel has both a usable record and a fragment
            // overlapping it.
            if (files.Count == 0 || frags.Count == 0)
            {
                throw new PackingNotFoundException(null);
            }

            if (this.PackInfo.ExportArchiveMode == MarshalExportArchiveMode.OneFile)
            {
                return this.GenerateArgumentsInOneFile(cancellationTokenSource, files, frags);
            }
            else
            {
                return this.GenerateArgumentsInSeveralFile(cancellationTokenSource, files, frags);
            }


        }

        /// <summary>
        /// In one-file mode there is one output per channel; otherwise one per requested fragment
        /// per channel, counted before any overlap filtering.
        /// </summary>
        public override int GetCountFragments()
        {

            if (this.PackInfo.ExportArchiveMode == MarshalExportArchiveMode.OneFile)
            {
                return _channels.Count;
            }

            else
            {
                return this.PackInfo.PackFragments.Count * _channels.Count;
            }
        }

        public override List<MarshalPackFragment> GetFragments()
        {
            var files = new List<MarshalRecordFile>();
            // files is overwritten on each pass, so after the loop it holds the records of the
            // last channel in _channels only; with no channels the result is empty.
            foreach (MarshalChannel channel in _channels)
            {

                files = GetRecordFiles(channel.Guid, PackInfo.PackFragments);

            }
            return GetCountFragmentForRecords(files, PackInfo.PackFragments);
        }

        public override List<string> GetTempFiles()
        {
            // Returns the live list, so paths added during later enumeration also appear in it.
            return _tempFiles;
        }
        #endregion

        #region private methods

        /// <summary>
        /// Iterator: nothing runs until the caller enumerates, and each yielded item covers one
        /// channel and one fragment with its own child list.
        /// </summary>
        private IEnumerable<FFmpegArgument> GenerateArgumentsInSeveralFile(CancellationTokenSource cancellationTokenSource, Dictionary<Guid, List<MarshalRecordFile>> files, Dictionary<Guid, List<MarshalPackFragment>> frags)
        {
            foreach (MarshalChannel channel in _channels)
            {

                if (!files.ContainsKey(channel.Guid) || !frags.ContainsKey(channel.Guid))
                {
                    continue;
                }
                var recordFiles = files[channel.Guid];
                var fragments = frags[channel.Guid];
                foreach (var fragment in fragments)
                {
                    // Cancellation is checked once per fragment, before that fragment's blocking
                    // RTSP work or argument building.
                    cancellationTokenSource.Token.ThrowIfCancellationRequested();
                    // Each fragment here was kept because it overlaps at least one record of the
                    // channel, so this list is not empty and lastPackFile ends non-empty.
                    var recsInPeriod = recordFiles.Where(rec => !PeriodNotIncludeFile(rec, fragment)).ToList();
                    string lastPackFile = string.Empty;
                    var ffMpegArguments = new List<FFmpegArgument>();
                    foreach (var record in recsInPeriod)
                    {
                        lastPackFile = GenerateChildArguments(record, ffMpegArguments, fragment, lastPackFile);
                    }
                    yield return new FFmpegArgument("", lastPackFile, GetFileName(OutputDirectory, channel, fragment), ffMpegArguments);
                }
            }
        }

        /// <summary>
        /// Unlike the several-file mode, one child list and one running lastPackFile span all
        /// fragments of a channel, so every piece is chained into a single result.
        /// </summary>
        private IEnumerable<FFmpegArgument> GenerateArgumentsInOneFile(CancellationTokenSource cancellationTokenSource, Dictionary<Guid, List<MarshalRecordFile>> files, Dictionary<Guid, List<MarshalPackFragment>> frags)
        {
            foreach (MarshalChannel channel in _channels)
            {

                if (!files.ContainsKey(channel.Guid) || !frags.ContainsKey(channel.Guid))
                {
                    continue;
                }
                var recordFiles = files[channel.Guid];
                var fragments = frags[channel.Guid];
                string lastPackFile = string.Empty;
                var ffMpegArguments = new List<FFmpegArgument>();
                foreach (var fragment in fragments)
                {
                    cancellationTokenSource.Token.ThrowIfCancellationRequested();
                    var recsInPeriod = recordFiles.Where(rec => !PeriodNotIncludeFile(rec, fragment)).ToList();
                    foreach (var record in recsInPeriod)
                    {
                        lastPackFile = GenerateChildArguments(record, ffMpegArguments, fragment, lastPackFile);
                    }
                }
                // The output name covers the earliest fragment start to the latest fragment end;
                // for example, fragments 10:00–10:10 and 12:00–12:30 on one date give the interval
                // 10:00–12:30.
                DateTime start = fragments.Min(fr => fr.Date.Date.Add(fr.Start));
                DateTime end = fragments.Max(fr => fr.Date.Date.Add(fr.End));
                var encodeString = new DateTimeInterval(start, end).ToJsonString();
                yield return new FFmpegArgument("", lastPackFile, GetFileName(OutputDirectory, channel, new MarshalPackFragment(encodeString)), ffMpegArguments);
            }
        }

        /// <summary>
        /// Chains one record into the running result: records A, B, C give cutA, then concat(cutA,
        /// cutB) into T1, then concat(T1, cutC) into T2, and the newest path is returned.
        /// </summary>
        private string GenerateChildArguments(MarshalRecordFile record, List<FFmpegArgument> childs, MarshalPackFragment fragment, string lastPackFile)
        {
            var fileMpeg = GetTempFileName(".mpeg");
            _tempFiles.Add(fileMpeg);
            // An empty child list marks the first piece of a chain, which becomes the running
            // result directly without a join.
            if (childs.Count == 0)
            {
                var file = PackAndCutFragmentInFile(record, childs, fragment);
                lastPackFile = file;
            }
            else
            {
                var file = PackAndCutFragmentInFile(record, childs, fragment);
                var channel = _channels.FirstOrDefault(x => x.Guid == record.ChannelGuid);
                string tempPackFile;
                // The join target is MKV for RTSP channels, matching the MKV cut files, and MPEG
                // for the other paths.
                if (channel != null && channel.CoupledDevice.RtspEnabled)
                    tempPackFile = GetTempFileName(".mkv");
                else
                    tempPackFile = GetTempFileName(".mpeg");
                if (channel != null && channel.CoupledDevice.RtspEnabled)
                {
                    // The flag is reset before the call so that an earlier completion cannot
                    // release this wait.
                    _canConcateContinue = false;
                    RtspExport.Concatenate(lastPackFile, file, tempPackFile, FProgressCallback, FEofConcateCallback, FErrorConcateCallback);
                    // Blocks the enumerating thread, polling every 500 ms, until the end-of-file
                    // or error callback fires.
                    while (!_canConcateContinue)
                    {
                        Thread.Sleep(500);
                    }
                }
                else if (record.Vendor == MarshalVendor.Dahua)
                {
                    // The join argument is appended after the steps that produce file, so the
                    // children list stays in dependency order.
                    var arg = DahuaGenerateArgumentsConcateFragmentsInOneFile(new List<string> { lastPackFile, file }, tempPackFile);
                    childs.Add(arg);
                }
                else
                {
                    var arg = GenerateArgumentsConcateFragmentsInOneFile(lastPackFile, file, tempPackFile);
                    childs.Add(arg);
                }
                lastPackFile = tempPackFile;
            }
            // The running result is registered as temporary even when it is also the last piece of
            // the output.
            _tempFiles.Add(lastPackFile);
            return lastPackFile;
        }

        /// <summary>
        /// The error code is not examined; an error releases the cut wait just as end-of-file does.
        /// </summary>
        private void FErrorCallback(ErrorCode errorCode)
        {
            _canCutContinue = true;
        }


        private void FEofCallback()
        {
            _canCutContinue = true;
        }

        private void FProgressCallback(int currentFile, int filesCount)
        {

        }


        /// <summary>
        /// Same pattern as the cut callbacks: either outcome ends the concatenation wait.
        /// </summary>
        private void FErrorConcateCallback(ErrorCode errorCode)
        {
            _canConcateContinue = true;
        }


        private void FEofConcateCallback()
        {
            _canConcateContinue = true;
        }

        private string PackAndCutFragmentInFile(MarshalRecordFile record, List<FFmpegArgument> childs, MarshalPackFragment fragment)
        {
            var tempPackFile = GetTempFileName(".mpeg");
            _tempFiles.Add(tempPackFile);
            var channel = _channels.FirstOrDefault(x => x.Guid == record.ChannelGuid);
            // RTSP is used only when the record's channel is found and its device has RTSP
            // enabled; an unfound channel goes to the SDK path.
            if (channel != null && channel.CoupledDevice.RtspEnabled)
                return PackAndCutFragmentInFileRtsp(record, childs, fragment);
            else
                return PackAndCutFragmentInFileSdk(record, childs, fragment, tempPackFile);
        }

        private string PackAndCutFragmentInFileRtsp(MarshalRecordFile record, List<FFmpegArgument> childs, MarshalPackFragment fragment)
        {
            // Reset before Cut starts so that the wait below reflects only this operation.
            _canCutContinue = false;
            string pathFile = GetTempFileName(".mkv");
            _tempFiles.Add(pathFile);
           
            TimeSpan start;
            TimeSpan stop;
            GetPeriodForRecord(record, fragment, out start, out stop);
            // The stop argument is the length from GetPeriodForRecord, not an end position; a
            // 10-minute window is passed as 600000 ms.
            RtspExport.Cut(record.FilePath, pathFile, (int)start.TotalMilliseconds, (int)stop.TotalMilliseconds, FProgressCallback, FEofCallback, FErrorCallback);
            while (!_canCutContinue)
            {
                Thread.Sleep(500);
            }
            // Records the already cut file as a child with no FFmpeg command string.
            childs.Add(new FFmpegArgument("", pathFile));
            return pathFile;
        }

        private string PackAndCutFragmentInFileSdk(MarshalRecordFile record, List<FFmpegArgument> childs, MarshalPackFragment fragment, string tempPackFile)
        {
            // Dahua records are converted to AVI, repacked to MPEG and then trimmed, each step
            // added as a child in order.
            if (record.Vendor == MarshalVendor.Dahua)
            {
                var chs = DahuaGenerateArgumentsFragmentsFromFile(record, fragment, tempPackFile);
                childs.AddRange(chs);
                var tempCutFile = GetTempFileName(".mpeg");
                _tempFiles.Add(tempCutFile);
                var arg = DahuaGenerateArgumentsCutFragmentsFromFile(record, fragment, tempPackFile, tempCutFile);
                childs.Add(arg);
                return tempCutFile;
            }
            if (record.Vendor == MarshalVendor.Xm)
            {
                var exportHelper = new ExportHelper();
                // The export tool converts the XM file to AVI. The record's path points at the
                // converted file while the pack argument is built, then is set back to the XM file.
                var sourcePath = record.FilePath;
                var result = exportHelper.Export(record.ChannelGuid, record.FilePath, GetTempFileName(".avi"));
                // Only the first converted file is used.
                record.FilePath = result.Files.FirstOrDefault();
               
                // Retries every 500 ms while the export's temporary file is locked; an exception
                // other than IOException leaves the loop and propagates.
                while (true)
                {
                    try
                    {
                        Thread.Sleep(500);
                        File.Delete(result.TempFiles.FirstOrDefault());
                    }
                    catch (IOException)
                    {
                        continue;
                    }
                    break;
                }
                // Pack checks that the file exists while the argument is built, which is why the
                // path still points at the converted AVI here.
                var generateArguments = GenerateArgumentsFragmentsFromFile(record, fragment, tempPackFile);
                childs.Add(generateArguments);
                _tempFiles.Add(record.FilePath);
                // The record object is reused for later fragments, so its path is restored to the
                // XM source before the next export.
                record.FilePath = sourcePath;
                var tempCutFile = GetTempFileName(".mpeg");
                _tempFiles.Add(tempCutFile);
                // The cut reads the packed file, not the record path, so the restored path does
                // not affect it.
                var arg = GenerateArgumentsCutFragmentsFromFile(record, fragment, tempPackFile, tempCutFile);
                childs.Add(arg);
                return tempCutFile;
            }
            else
            {
                var generateArguments = GenerateArgumentsFragmentsFromFile(record, fragment, tempPackFile);
                childs.Add(generateArguments);

                var tempCutFile = GetTempFileName(".mpeg");
                _tempFiles.Add(tempCutFile);
                var arg = GenerateArgumentsCutFragmentsFromFile(record, fragment, tempPackFile, tempCutFile);
                childs.Add(arg);
                return tempCutFile;
            }
        }

        /// <summary>
        /// Every call shown passes no isSourceTemp, so the four-argument form is the one taken.
        /// </summary>
        private FFmpegArgument GenerateArgumentsCutFragmentsFromFile(MarshalRecordFile record, MarshalPackFragment fragment, string fileSource, string fileDestionation, bool isSourceTemp = true)
        {
            TimeSpan start;
            TimeSpan stop;
            GetPeriodForRecord(record, fragment, out start, out stop);
            // -ss takes the offset into the file and -t takes the duration of the period.
            string gen = string.Format("-i \"{0}\" -ss {1} -t {2} -codec copy \"{3}\"", fileSource, start, stop, fileDestionation);
            if (isSourceTemp)
                return new FFmpegArgument(gen, fileSource, fileDestionation, false);
            else
                return new FFmpegArgument(gen, fileDestionation);
        }

        private FFmpegArgument DahuaGenerateArgumentsCutFragmentsFromFile(MarshalRecordFile record, MarshalPackFragment fragment,
            string fileSource, string fileDestionation)
        {
            TimeSpan start;
            TimeSpan stop;
            GetPeriodForRecord(record, fragment, out start, out stop);
            // Same command as the generic cut, always in the four-argument form.
            string gen = string.Format("-i \"{0}\" -ss {1} -t {2} -codec copy \"{3}\"", fileSource, start, stop, fileDestionation);
            return new FFmpegArgument(gen, fileSource, fileDestionation, false);
        }

        private FFmpegArgument GenerateArgumentsFragmentsFromFile(MarshalRecordFile record, MarshalPackFragment fragment, string tempConcateFile)
        {
            // Copies the whole video stream of the record into tempConcateFile; trimming to the
            // fragment is left to the later cut step.
            var pack = Pack(record.FilePath, tempConcateFile, record.Vendor, fragment.Start, fragment.End);
            var destinationStr = GetTempFileName(".mpeg");
            return new FFmpegArgument(pack, "", destinationStr, false);
        }

        private IEnumerable<FFmpegArgument> DahuaGenerateArgumentsFragmentsFromFile(MarshalRecordFile record, MarshalPackFragment fragment, string tempConcateFile)
        {
            var args = new List<FFmpegArgument>();
            var destinationStr = GetTempDirectory();
            var exportHelper = new DahuaExportHelper();
            // The conversion can yield several AVI files for one record.
            var result = exportHelper.ConvertRecordFileToAviFiles(record.ChannelGuid,record.FilePath, destinationStr);
            var aviFiles = result.Files.ToList();
            args.AddRange(exportHelper.GeneratePackAviToMpegArgs(aviFiles));

            var file = string.Empty;
            // Several converted pieces are joined into one GUID-named MPEG in the temp directory;
            // a single piece is used as is.
            if (args.Count() > 1)
            {
                var inMpegFiles = args.Select(arg => arg.File).ToList();
                var tempMpegFile = string.Format("{0}\\{1}.mpeg", destinationStr, Guid.NewGuid());
                var arg = DahuaGenerateArgumentsConcateFragmentsInOneFile(inMpegFiles, tempMpegFile);
                args.Add(arg);
                file = tempMpegFile;
            }
            else
            {
                file = args.FirstOrDefault().File;
            }

            // Source AVI files are registered for cleanup along with the other temp files.
            foreach (var avi in aviFiles)
            {
                _tempFiles.Add(avi);
            }

            // The final step copies the joined or single MPEG into tempConcateFile, the input of
            // the cut step that follows.
            var argumenstString = string.Format("-i \"{0}\" -codec copy \"{1}\"", file, tempConcateFile);
            var destination = GetTempFileName(".mpeg");
            args.Add(new FFmpegArgument(argumenstString, file, destination, false));
            return args;
        }

        private FFmpegArgument GenerateArgumentsConcateFragmentsInOneFile(string pathFile1, string pathFile2, string pathResult)
        {
            return GenerateArgumentsConcateFragmentsInOneFile(new List<string> { pathFile1, pathFile2 }, pathResult);
        }

        /// <summary>
        /// Uses FFmpeg's concat protocol, which joins inputs at file level: ["a.mpeg", "b.mpeg"]
        /// gives -i "concat:a.mpeg|b.mpeg" -codec copy "out".
        /// </summary>
        protected override FFmpegArgument GenerateArgumentsConcateFragmentsInOneFile(List<string> paths, string pathResult)
        {
            var str = new StringBuilder();
            foreach (string path in paths)
            {
                str.AppendFormat("{0}|", path);
            }
            // Drops the trailing '|'; with an empty list the length is zero and Remove throws
            // ArgumentOutOfRangeException.
            str.Remove(str.Length - 1, 1);
            string arg = string.Format("-i \"concat:{0}\" -codec copy \"{1}\"", str, pathResult);
            return new FFmpegArgument(arg, pathResult);
        }

        protected FFmpegArgument DahuaGenerateArgumentsConcateFragmentsInOneFile(List<string> paths, string pathResult)
        {
            var str = new StringBuilder();
            foreach (string path in paths)
            {
                str.AppendFormat("{0}|", path);
            }
            str.Remove(str.Length - 1, 1);
            // -acodec mp2 overrides the copy for audio, so audio is re-encoded to MP2 while video
            // stays copied.
            string arg = string.Format("-i \"concat:{0}\" -codec copy -acodec mp2 \"{1}\"", str, pathResult);
            return new FFmpegArgument(arg, paths, pathResult, null);
        }

        private String Pack(string inputFilePath, string outputFilePath, MarshalVendor vendor, TimeSpan start, TimeSpan end)
        {
            // Validation happens while arguments are built, so a missing input fails generation
            // before any command runs.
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
        /// Keeps a record only if it has a stop time, has not been added already by Guid, exists on
        /// disk and is larger than the configured minimum size.
        /// </summary>
        private List<MarshalRecordFile> GetRecordFiles(Guid guidChannel, List<MarshalPackFragment> fragments)
        {
            var archiveEvents = _controller.GetArchiveEvents(guidChannel, fragments);
            var recordFiles = new List<MarshalRecordFile>();
            int limitSizeStorage = ServerNodeParameters.Instance.ServerParameters.MinimumValidRecordFileSize;
            foreach (var archiveEvent in archiveEvents)
            {
                foreach (var rec in archiveEvent.RecordFiles)
                {
                    var file = rec;
                    FileInfo fileInfo = new FileInfo(file.FilePath);
                    // With a minimum of 1024 a file of exactly 1024 bytes is rejected; the
                    // duplicate check scans the list for each record.
                    if (!file.StopRecord.HasValue || recordFiles.FirstOrDefault(f => f.Guid == file.Guid) != null || !fileInfo.Exists || fileInfo.Length <= limitSizeStorage)
                    {
                        //Illegal record file
                        continue;
                    }
                    recordFiles.Add(file);
                }
            }
            return recordFiles;
        }

        /// <summary>
        /// True when the record has no stop time or the fragment lies wholly before its start or
        /// wholly after its stop.
        /// </summary>
        private bool PeriodNotIncludeFile(MarshalRecordFile record, MarshalPackFragment fragment)
        {
            // Bounds are inclusive: for record 10:00–10:30, fragment 09:00–10:00 still counts as
            // overlapping because its end equals the record start.
            if (!record.StopRecord.HasValue || (fragment.DateStart < record.StartRecord && fragment.DateEnd < record.StartRecord) || (fragment.DateStart > record.StopRecord.Value && fragment.DateEnd > record.StopRecord.Value))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the union of fragments overlapping any record, de-duplicated by date, start and
        /// end, in first-seen order.
        /// </summary>
        private List<MarshalPackFragment> GetCountFragmentForRecords(IEnumerable<MarshalRecordFile> recordFiles, List<MarshalPackFragment> fragments)
        {
            var frags = new List<MarshalPackFragment>();
            foreach (var record in recordFiles)
            {


                foreach (var fragment in fragments)
                {
                    if (PeriodNotIncludeFile(record, fragment) || frags.FirstOrDefault(fr => fr.Date == fragment.Date && fr.Start == fragment.Start && fr.End == fragment.End) != null)
                    {
                        continue;
                    }
                    frags.Add(fragment);
                }
                
            }
            return frags;
        }

        /// <summary>
        /// Requires StopRecord to have a value, which GetRecordFiles guarantees; the out values are
        /// an offset and a length, not two positions.
        /// </summary>
        private void GetPeriodForRecord(MarshalRecordFile record, MarshalPackFragment fragment, out TimeSpan startPosition, out TimeSpan endPosition)
        {
            // The record length uses the full dates; offsets are computed from time of day.
            // Example: record 10:00–10:30 and fragment 10:10–10:20 give start
            // 00:10:00 and length 00:10:00.
            var timeRecordTotal = record.StopRecord.Value - record.StartRecord;
            startPosition = TimeSpan.Zero;
            endPosition = (timeRecordTotal);
            // A fragment starting before the record keeps the offset at zero.
            if (fragment.Start > record.StartRecord.TimeOfDay)
            {
                startPosition = fragment.Start - record.StartRecord.TimeOfDay;
            }
            // Fragment 09:50–10:15 on record 10:00–10:30 gives offset 0 and length 00:15:00.
            if (fragment.End < record.StopRecord.Value.TimeOfDay)
            {
                endPosition = fragment.End - record.StartRecord.TimeOfDay - startPosition;
            }
            else if (fragment.Start > record.StartRecord.TimeOfDay && fragment.Start < record.StopRecord.Value.TimeOfDay && fragment.End > record.StopRecord.Value.TimeOfDay)
            {
                // Fragment 10:20–11:00 on record 10:00–10:30 gives offset 00:20:00 and length
                // 00:10:00.
                endPosition = timeRecordTotal - startPosition;
            }
        }
        #endregion
    }
}
