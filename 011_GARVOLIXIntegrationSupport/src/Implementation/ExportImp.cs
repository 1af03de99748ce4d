/*
 * Exports one channel's recording for a time interval to an avi file. The file is returned either
 * in fixed-size segments or as an open read stream. Both paths resolve the channel, check the
 * session's access, fill a pack description in FillPackInfo and call Export. Export blocks until
 * the exporter finishes and returns the first output file. Exporter errors for missing or
 * unflushed records are logged and turned into the interface's archive exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using GARVOLIX.IntegrationInterface.Exceptions;
using GARVOLIX.IntegrationInterface.XmlSchemas;
using GARVOLIX.IntegrationSupport.Helpers;
using GARVOLIX.IntegrationSupport.Holders;
using GARVOLIX.MarshalObjects.Marshal.Export;
using GARVOLIX.TaskServer;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Exceptions;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.IntegrationSupport.Implementation
{
    /// <summary>
    /// Экспорт фрагмента записи канала за интервал времени из локального архива или из архива
    /// устройства. Буферный вариант отдаёт файл сегментами: первый запрос (без ExportedFile)
    /// выполняет экспорт, следующие читают тот же файл по ExportedFile; после последнего сегмента
    /// файл удаляется (иначе его удалит ExportedFileHolder через час).
    /// </summary>
    public class ExportImp : ImplementationBase
    {
        /// <summary>
        /// Segment size in bytes: segment n covers file offsets from n*bufferSize up to
        /// (n+1)*bufferSize.
        /// </summary>
        private const int bufferSize = 1024000;

        private static string ExportDirectory
        {
            // Built on every access from the executing assembly's location, so the export output
            // folder and the folder searched on later segment requests are always the same
            // directory.
            get { return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "ArchiveTemp"); }
        }

        public ChannelVideoFragmentFromLocalArchiveOut GetChannelVideoFragmentFromLocalArchive(ChannelVideoFragmentFromLocalArchiveIn documentIn, ChannelVideoFragmentFromLocalArchiveOut documentOut)
        {
            // The local and device variants differ only in the pack info type they pass on.
            return GetSegment(documentIn, documentOut, new MarshalLocalPackInfoFragments());
        }

        public ChannelVideoFragmentFromDeviceArchiveOut GetChannelVideoFragmentFromDeviceArchive(ChannelVideoFragmentFromDeviceArchiveIn documentIn, ChannelVideoFragmentFromDeviceArchiveOut documentOut)
        {
            return GetSegment(documentIn, documentOut, new MarshalDevicePackInfoFragments());
        }

        public ChannelVideoFragmentStreamingFromLocalArchiveOut GetChannelVideoFragmentStreamingFromLocalArchive(ChannelVideoFragmentStreamingFromLocalArchiveIn documentIn, ChannelVideoFragmentStreamingFromLocalArchiveOut documentOut)
        {
            documentOut.FileContent = GetStream(documentIn, new MarshalLocalPackInfoFragments());
            return documentOut;
        }

        public ChannelVideoFragmentStreamingFromDeviceArchiveOut GetChannelVideoFragmentStreamingFromDeviceArchive(ChannelVideoFragmentStreamingFromDeviceArchiveIn documentIn, ChannelVideoFragmentStreamingFromDeviceArchiveOut documentOut)
        {
            documentOut.FileContent = GetStream(documentIn, new MarshalDevicePackInfoFragments());
            return documentOut;
        }

        private T GetSegment<T>(ChannelVideoFragmentFromArchiveBaseIn documentIn, T documentOut, MarshalPackInfoFragments packInfo)
            where T : ChannelVideoFragmentFromArchiveBaseOut
        {
            string resultFile;

            // An empty or null ExportedFile marks the first request of a sequence. Only that
            // request checks channel access and runs an export.
            if (string.IsNullOrEmpty(documentIn.ExportedFile))
            {
                var channel = GetChannel(documentIn.DeviceGuid, documentIn.ChannelNumber);
                CheckAllowChannel(documentIn.Header.Session, channel.Guid);

                // The exporter writes into ExportDirectory under the request Guid as the file
                // name, as set in FillPackInfo.
                var exportedFile = Export(documentIn.Header.Session, FillPackInfo(packInfo, channel.Guid, documentIn.TimeStart, documentIn.TimeStop, documentIn.Header.Request));
                // Moved into the export folder, where the later segment requests build the path from the file name.
                Directory.CreateDirectory(ExportDirectory);
                resultFile = FileSystemHelper.CreateNewFileIfExist(Path.Combine(ExportDirectory, Path.GetFileName(exportedFile)));
                File.Move(exportedFile, resultFile);
                ExportedFileHolder.Instance.Register(resultFile);
            }
            else
            {
                // Only a file name is accepted back, and only inside the export folder.
                resultFile = Path.Combine(ExportDirectory, Path.GetFileName(documentIn.ExportedFile));
                if (!File.Exists(resultFile))
                {
                    throw new ArhiveNotFindFileException();
                }
            }

            bool hasNextSegment;
            using (var fStream = new FileStream(resultFile, FileMode.Open, FileAccess.Read))
            {
                // Worked example with a 2,500,000-byte file: segment 0 gives nextSize 2,500,000,
                // capped at 1,024,000, and has a next segment. Segment 2 gives 2,500,000 -
                // 2,048,000 = 452,000 bytes and no next segment.
                long nextSize = fStream.Length - (long)bufferSize * documentIn.SegmentNumber;
                long currentSize = nextSize > bufferSize ? bufferSize : nextSize;

                // A segment number past the end gives a negative nextSize, so the reply carries an
                // empty array and HasNextSegment false.
                documentOut.FileContent = new byte[currentSize > 0 ? currentSize : 0];
                if (currentSize > 0)
                {
                    // Casting to long before multiplying keeps the offset from overflowing int for
                    // large segment numbers.
                    fStream.Seek((long)bufferSize * documentIn.SegmentNumber, SeekOrigin.Begin);
                    fStream.Read(documentOut.FileContent, 0, (int)currentSize);
                }

                // A file whose length is an exact multiple ends cleanly: 2,048,000 bytes at
                // segment 1 gives 2,048,000 - 2,048,000 = 0, so HasNextSegment is false.
                hasNextSegment = fStream.Length - (long)bufferSize * (documentIn.SegmentNumber + 1) > 0;
            }

            // Only the bare file name is returned, which is the form the else branch above accepts
            // back.
            documentOut.ExportedFile = Path.GetFileName(resultFile);
            documentOut.HasNextSegment = hasNextSegment;
            // Always the requested number plus one, even when there is no next segment.
            documentOut.NextSegmentNumber = documentIn.SegmentNumber + 1;

            if (!hasNextSegment)
            {
                // This runs after the using block has closed the stream, so the file is no longer
                // held open here when it is released.
                ExportedFileHolder.Instance.Unregister(resultFile);
            }

            return documentOut;
        }

        /// <summary>
        /// Unlike GetSegment, the file is not moved or registered with ExportedFileHolder; the
        /// returned stream belongs to the caller.
        /// </summary>
        private FileStream GetStream(ChannelVideoFragmentStreamingFromArchiveBaseIn documentIn, MarshalPackInfoFragments packInfo)
        {
            var channel = GetChannel(documentIn.DeviceGuid, documentIn.ChannelNumber);
            CheckAllowChannel(documentIn.Session, channel.Guid);

            var resultFile = Export(documentIn.Session, FillPackInfo(packInfo, channel.Guid, documentIn.TimeStart, documentIn.TimeStop, documentIn.Request));

            // The streaming service closes the stream and deletes the file once it is sent.
            return new FileStream(resultFile, FileMode.Open, FileAccess.Read);
        }

        private static MarshalPackInfoFragments FillPackInfo(MarshalPackInfoFragments packInfo, Guid channelGuid, DateTime timeStart, DateTime timeStop, Guid request)
        {
            packInfo.ChannelGuids = new List<Guid> { channelGuid };
            packInfo.ExportArchiveMode = MarshalExportArchiveMode.OneFile;
            packInfo.PackFragments = new List<MarshalPackFragment>
            {
                new MarshalPackFragment(timeStart.Date, timeStart.TimeOfDay, timeStop - timeStart.Date)
            };
            packInfo.OutputDirectory = ExportDirectory;
            packInfo.OutputFormat = "avi";
            // Naming the file after the request Guid keeps exports for different requests apart in
            // the shared folder.
            packInfo.FileName = request.ToString();
            packInfo.CreateNewFileIfExist = true;

            return packInfo;
        }

        private string Export(Guid session, MarshalPackInfoBase packInfo)
        {
            try
            {
                // A new exporter is created per call from the factory for this pack info.
                IExporter exporter = IoCServiceServer.Instance.Get<IExporterFactory>().CreateExporter(packInfo);

                var export = exporter.Export(CancellationToken.None);
                // Blocks the calling thread until the export finishes; CancellationToken.None
                // means nothing here can cancel it.
                export.Wait();

                var resultFiles = export.Result.OutputFiles.ToList();
                if (resultFiles.Count == 0)
                {
                    // An export that produced no files is reported as a plain Exception carrying
                    // the resource message.
                    throw new Exception(Resource.NoExportedFiles);
                }

                // In OneFile mode only the first output path is used.
                return resultFiles[0];
            }
            catch (RecordFilesCollectionIsEmptyException ex)
            {
                // No recorded files for the interval is reported to the caller as a file that
                // cannot be found.
                _loggerHelper.WriteLog(session, ex.Message);
                throw new ArhiveNotFindFileException();
            }
            catch (NoFlushedRecordFilesException ex)
            {
                // Records that have not yet been flushed are reported as an archive packet that is
                // not ready.
                _loggerHelper.WriteLog(session, ex.Message);
                throw new ArchivePacketNotReadyException();
            }
        }
    }
}
