/*
 * For each matched record, the download goes to a temporary file, and the helper repacks it into a
 * new GUID-named .avi in OutputDirectory. The helper then supplies ffmpeg arguments that turn that
 * .avi into an .mpeg, and each one gets a fresh FileId. The iterator is lazy, so downloading and
 * conversion for a record happen only when the caller asks for the next argument. A record whose
 * download returns false yields nothing.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using GARVOLIX.MarshalObjects.Marshal.Export;
using GARVOLIX.Repository;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.ArchivePackBuilder
{
    public class DahuaDeviceArchivePackingBuilderSimple : DeviceArchivePackingBuilderSimple
    {
        public DahuaDeviceArchivePackingBuilderSimple(MarshalDevicePackInfo packInfo)
            : base(packInfo)
        {
        }

        public override IEnumerable<FFmpegArgument> GenerateArguments(CancellationTokenSource cancellationTokenSource)
        {
            foreach (var fragmentRecord in _records)
            {
                // Checked once per record, so a cancel stops the sequence before the next download
                // starts.
                if (cancellationTokenSource != null) cancellationTokenSource.Token.ThrowIfCancellationRequested();

                List<string> listLaunchFiles;
                string tempDownlodedFile;

                if (DownloadingFile(cancellationTokenSource, fragmentRecord, out tempDownlodedFile))
                {
                    List<FFmpegArgument> ffmpgArgs;

                    DahuaExportHelper helper = new DahuaExportHelper();

                    string aviFile = String.Format("{0}\\{1}.avi", OutputDirectory, Guid.NewGuid());
                    // This blocks until the device vendor's repack finishes and throws if it
                    // reports failure, so no argument is yielded for a failed conversion.
                    helper.ConvertRecordFileToAviFiles(fragmentRecord.ChannelGuid, tempDownlodedFile, aviFile);
                    listLaunchFiles = new List<string> { aviFile };
                    ffmpgArgs = helper.GeneratePackAviToMpegArgs(listLaunchFiles);
                    foreach (var ffmpgArg in ffmpgArgs)
                    {
                        // The helper leaves FileId unset, so each yielded argument is tagged with
                        // its own new identifier here.
                        ffmpgArg.FileId = Guid.NewGuid();
                        yield return ffmpgArg;
                    }
                }
            }
        }

        private string Pack(string inputFilePath, string outputFilePath)
        {
            if (String.IsNullOrEmpty(outputFilePath))
            {
                throw new ArgumentNullException("outputFilePath");
            }
            // мы уже сделали mpeg, осталось только индексы поменять, так шо...
            return String.Format("-i \"{0}\" -codec copy \"{1}\"", inputFilePath, outputFilePath);
        }
    }
}
