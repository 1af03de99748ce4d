/*
 * This is the base builder for packing archive records fetched from devices. The constructor
 * resolves the requested records against the record lists the devices actually report and keeps
 * only the exact matches. GenerateArguments then lazily downloads each match into a temporary
 * .mpeg and yields one ffmpeg argument per download, written to a name built from the channel and
 * time span. Every temporary path is recorded in _tempFiles, which GetTempFiles exposes, and
 * download progress is relayed through OnDownloadedProgress. Subclasses reuse _records and
 * DownloadingFile.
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
using GARVOLIX.PluginCore.Info.DeviceRecords;
using GARVOLIX.PluginCore.Results.DeviceRecords;
using GARVOLIX.Repository;
using GARVOLIX.TaskServer.BusinessLogic.Archive.ArchivePackBuilder.BuilderException;
using GARVOLIX.TaskServer.BusinessLogic.Devices.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.EntitySystemPerimeter;
using GARVOLIX.TaskServer.BusinessLogic.Helpers;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Domains.Factory;
using GARVOLIX.Utils;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.ArchivePackBuilder
{
    public class DeviceArchivePackingBuilderSimple : ArchivePackBuilderBase
    {
        /// <summary>
        /// The base class keeps the info untyped. The cast holds because the constructor accepts
        /// only a MarshalDevicePackInfo.
        /// </summary>
        public MarshalDevicePackInfo PackInfo { get { return (MarshalDevicePackInfo)packInfo; } }

        private readonly IChannelImp _channelImp = IoCServiceServer.Instance.Get<IChannelImp>();
        private readonly ISystemPerimeter _systemPerimeter = IoCServiceServer.Instance.Get<ISystemPerimeter>();

        /// <summary>
        /// Filled once in the constructor, in the order of packInfo.Records, and holding only
        /// records the device reported.
        /// </summary>
        protected readonly List<MarshalDeviceRecord> _records;
        /// <summary>
        /// A path is added before its download starts, so the list includes files whose download
        /// failed or was cancelled.
        /// </summary>
        protected readonly List<string> _tempFiles = new List<string>();

        public DeviceArchivePackingBuilderSimple(MarshalDevicePackInfo packInfo)
            : base(packInfo)
        {
            // Queries the devices at construction time, so building this object already needs the
            // channels to be reachable.
            _records = GetExportRecord(packInfo);
        }

        public override void CheckStart()
        {
        }

        public override IEnumerable<FFmpegArgument> GenerateArguments(CancellationTokenSource cancellationTokenSource)
        {
            foreach (var fragmentRecord in _records)
            {
                string tempFileMpeg = null;

                if (DownloadingFile(cancellationTokenSource, fragmentRecord, out tempFileMpeg))
                {
                    string fileName = GenerateFileName(fragmentRecord);
                    // Separate output only overwrites; otherwise the downloaded files are given as
                    // the concat input after the output path.
                    var packAddition = ExportArchiveMode == MarshalExportArchiveMode.Separate
                                             ? " -y"
                                             : " -y -f concat -i " + string.Join("|", _tempFiles);

                    // In concat mode the list holds only the files downloaded so far, because the
                    // loop is lazy. On the third record it joins three paths with '|'.
                    string outputMpeg = fileName;
                    string packArgument = Pack(tempFileMpeg, outputMpeg, fragmentRecord.Channel.CoupledDevice.Vendor) + packAddition;
                    FFmpegArgument ffmpgArg = new FFmpegArgument(packArgument, outputMpeg, "", null);

                    yield return ffmpgArg;
                }
            }
        }

        /// <summary>
        /// This can be smaller than the number of requested records, because unmatched requests
        /// were dropped.
        /// </summary>
        public override int GetCountFragments() { return _records.Count; }

        public override List<MarshalPackFragment> GetFragments()
        {
            throw new NotSupportedException();
        }

        public override List<string> GetTempFiles()
        {
            return _tempFiles;
        }


        /// <summary>
        /// Re-raises the downloader's progress with this builder as the sender.
        /// </summary>
        private void downloading_OnDownloadProgress(object sender, ArhiveEventArgs.DownloadProgressUpdatedEventArgs e)
        {
            if (OnDownloadedProgress != null)
            {
                OnDownloadedProgress(this, e);
            }
        }

        protected bool DownloadingFile(CancellationTokenSource cancellationTokenSource,
                                     MarshalDeviceRecord fragmentRecord, out string tempDownlodedFile)
        {
            try
            {
                // Checked before a temporary path is allocated, so a cancelled run registers no
                // new file.
                if (cancellationTokenSource != null) cancellationTokenSource.Token.ThrowIfCancellationRequested();

                tempDownlodedFile = GetTempFileName(".mpeg");

                // Удалим потом
                _tempFiles.Add(tempDownlodedFile);

                // The first three characters are taken as the drive root. For example,
                // "C:\tmp\x.mpeg" gives "C:\", which is compared ordinally with DriveInfo.Name.
                string drivePath = tempDownlodedFile.Substring(0, 3);

                // Free space must exceed the record's Size plus 10,485,760. For example, a Size of
                // 1,000,000 needs more than 11,485,760 bytes free.
                if (DriveInfo.GetDrives().FirstOrDefault(x => String.Equals(x.Name, drivePath, StringComparison.Ordinal)).AvailableFreeSpace <=
                    fragmentRecord.Size + 10*1024*1024)
                {
                    // This is not caught below, so the caller sees a plain IOException.
                    throw new IOException();
                }

                // The downloader gets the same token source, so it can stop mid-transfer.
                DownloadingRecord downloader = new DownloadingRecord(fragmentRecord.ChannelGuid,
                                                                     fragmentRecord.StartTime,
                                                                     fragmentRecord.EndTime,
                                                                     tempDownlodedFile,
                                                                     cancellationTokenSource);

                downloader.OnDownloadProgress +=
                    new EventHandler<ArhiveEventArgs.DownloadProgressUpdatedEventArgs>(downloading_OnDownloadProgress);

                // A false result makes GenerateArguments skip this record.
                return downloader.Execute();
            }
            catch (OperationCanceledException exc)
            {
                // Cancellation is passed to the caller without being wrapped.
                throw exc;
            }
            catch (AggregateException exc)
            {
                // Wrapped errors are collapsed in order of priority: cancellation first, then lost
                // connection, and anything else becomes a plain Exception.
                if (exc.InnerExceptions.Any(innerExc => innerExc is TaskCanceledException || innerExc is OperationCanceledException))
                {
                    throw new OperationCanceledException();
                }
                if (exc.InnerExceptions.Any(innerExc => innerExc is TaskCanceledException || innerExc is DownloadedLostConnectionException))
                {
                    throw new DownloadedLostConnectionException();
                }
                throw new Exception();
            }
        }

        protected string GenerateFileName(MarshalDeviceRecord record)
        {
            return GetFileName(OutputDirectory, record.Channel, record.StartTime, record.EndTime);
        }

        private string Pack(string inputFilePath, string outputFilePath, MarshalVendor vendor)
        {
            // A missing input file is an error except for the vendor value checked here.
            if ((File.Exists(inputFilePath) == false) && (vendor != MarshalVendor.Dahua))
            {
                throw new FileNotFoundException(Resource.InputFileNotFound, "inputFilePath");
            }

            if (String.IsNullOrEmpty(outputFilePath))
            {
                throw new ArgumentNullException("outputFilePath");
            }

            if (vendor == null)
            {
                throw new ArgumentNullException("vendor");
            }

            // нам уже не важно откуда запись, мы её уже скачали в лоакальную папку, а ity это исходные avi файлы от dahua, возможно...
            return String.Format("-i \"{0}\" -vcodec copy -acodec mp2 \"{1}\"", inputFilePath, outputFilePath);
        }

        /// <summary>
        /// Each requested record is kept only when its channel reports a record with the same
        /// start, end and event type. Requests with no match are dropped, and duplicate requests
        /// give duplicate entries.
        /// </summary>
        private List<MarshalDeviceRecord> GetExportRecord(MarshalDevicePackInfo packInfo)
        {
            var recordsByChannelGuids = GetAllRecordFiles(packInfo);
            var resultRecords = new List<MarshalDeviceRecord>();

            foreach (var record in packInfo.Records)
            {
                // The dictionary indexer throws KeyNotFoundException when the record's channel was
                // not found among the perimeter's devices.
                var results = recordsByChannelGuids[record.ChannelGuid];
                var temp = results.FirstOrDefault(rf => (rf.StartTime == record.StartTime) &&
                                                        (rf.EndTime == record.EndTime) &&
                                                        (rf.RecordEventType == record.RecordEventType));
                if (temp != null)
                    resultRecords.Add(temp);
            }
            return resultRecords;
        }

        /// <summary>
        /// Each distinct channel is queried once over a single span, from the earliest start to the
        /// latest end among all requested records. For example, requests for 10:00–10:30 on A and
        /// 11:00–11:15 on B query both channels for 10:00–11:15.
        /// </summary>
        private Dictionary<Guid, List<MarshalDeviceRecord>> GetAllRecordFiles(MarshalDevicePackInfo packInfo)
        {
            var channels = new List<MarshalChannel>();
            channels.AddRange(_systemPerimeter.GetDevices().SelectMany(d => d.Channels).ToList());
            var tempStartTime = packInfo.Records.Select(x => x.StartTime).Min();
            var tempEndTime = packInfo.Records.Select(x => x.EndTime).Max();

            var recordsByChannelIds = new Dictionary<Guid, List<MarshalDeviceRecord>>();

            foreach (var record in packInfo.Records)
            {

                var ch = channels.FirstOrDefault(c => c.Guid == record.ChannelGuid);
                // Requests for channels that no device owns get no dictionary entry.
                if (ch != null)
                {
                    // This guard ensures that a channel appearing in several requests is queried
                    // only once.
                    if (!recordsByChannelIds.ContainsKey(ch.Guid))
                    {
                        recordsByChannelIds.Add(ch.Guid, new List<MarshalDeviceRecord>());
                        var records = _channelImp.QueryRecordFiles(ch.Guid, tempStartTime, tempEndTime);

                        foreach (var rec in records)
                        {
                            recordsByChannelIds[ch.Guid].Add(rec);
                        }
                    }
                }
            }
            return recordsByChannelIds;
        }
    }
}
