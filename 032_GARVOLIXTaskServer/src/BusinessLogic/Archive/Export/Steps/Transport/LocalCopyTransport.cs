/*
 * Copies the first input file to a temporary path and, when the source exists, adds an ExportFile
 * for the copy to the step output; a missing source adds nothing, and I/O failures are logged
 * instead of thrown, so currentOutput is returned unchanged in those cases.
 */
namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.Transport
{
    using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Info;
    using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces;
    using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Logger;
    using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.Base;
    using GARVOLIX.TaskServer.Core;
    using System.Threading;
    using System.IO;
    using GARVOLIX.Utils;

    /// <summary>
    /// Local copy transporting export step.
    /// </summary>
    internal class LocalCopyTransport : TransportStepBase
    {
        /// <summary>
        /// Defaults to read-only input and the ".raw" destination extension.
        /// </summary>
        public LocalCopyTransport()
            : this(true)
        {
        }

        public LocalCopyTransport(bool readOnlyInput, string destinationFileExtension = ".raw")
            : base(readOnlyInput, destinationFileExtension)
        {
        }

        protected override ExportStepOutput SpecificProcess(ExportStepOutput currentOutput, CancellationToken token)
        {
            try
            {
                // Only the first input item is read.
                var file = CurrentInput[0] as ExportFile;
                ExportLogger.Debug(Resource.LocalCopyTransport_CopyingFile);

                var fileName = GetTempFileName();

                if (File.Exists(file.FileName))
                {
                    // File.Copy without overwrite throws IOException if the destination already
                    // exists.
                    File.Copy(file.FileName, fileName);
                    ExportLogger.Debug(Resource.LocalCopyTransport_FileWasSuccessfullyCopied, file.FileName, fileName);

                    currentOutput.OutputData.Add(new ExportFile(file, fileName, true));
                }
            }
            catch (IOException e)
            {
                // Only IOException is caught here; any other exception propagates to the caller.
                ExportLogger.Error(Resource.LocalCopyTransport_FileCouldNotCopied, e.Message);
            }

            return currentOutput;
        }
    }
}
