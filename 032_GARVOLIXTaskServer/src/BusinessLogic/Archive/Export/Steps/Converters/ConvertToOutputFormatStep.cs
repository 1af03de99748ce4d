/*
 * Produces the final export file by remuxing the single input through FFmpeg into a named file in
 * the temporary directory. The target path is fixed at construction. Each run passes that path
 * through FileSystemHelper.CreateNewFileIfExist and runs FFmpeg. A new ExportFile is emitted only
 * when FFmpeg reports success and the file exists.
 */
using System.IO;
using System.Resources;
using System.Threading;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.FFmpeg;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Info;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Logger;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.Base;


namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.Converters
{
    /// <summary>
    /// This step offer to file select profile of architecture output
    /// </summary>
    class ConvertToOutputFormatStep : ConverterStepBase
    {
        /// <summary>
        /// Built once as TemporaryDir plus name plus extension; for example, name "export" with
        /// ".mp4" gives TemporaryDir\export.mp4.
        /// </summary>
        private readonly string _outputFilename;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConvertToOutputFormatStep"/> class. 
        /// </summary>
        public ConvertToOutputFormatStep(string outputFilename, string destFileExt)
            : base(destFileExt)
        {
            _outputFilename = Path.Combine(this.TemporaryDir, outputFilename + destFileExt);
        }

        protected override ExportStepOutput SpecificProcess(
            ExportStepOutput currentOutput,
            CancellationToken token)
        {
            var fileIn = CurrentInput[0] as ExportFile;

            ExportLogger.Info(Core.Resource.ConvertToOutputFormatStep_ConvertOutputFormat);

            string destFile = FileSystemHelper.CreateNewFileIfExist(_outputFilename);

            // http://www.mplayerhq.hu/DOCS/HTML/ru/menc-feat-selecting-codec.html
            string arguments = string.Format("-i \"{0}\" -codec copy  \"{1}\"", fileIn.FileName, destFile);

            // With -codec copy, FFmpeg copies every stream without re-encoding, so only the
            // container changes.
            bool result = FFmpegProcess.RunSync(arguments, token);

            if (result)
            {
                // A reported success without an output file is logged as an error and adds no
                // output element.
                if (!File.Exists(destFile))
                {
                    ExportLogger.Error(Core.Resource.ConvertToOutputFormatStep_NoOutputFile);
                }
                else
                {
                    currentOutput.OutputData.Add(new ExportFile(fileIn, destFile, true));
                }
            }
            else
            {
                // On failure the destination is deleted so no partial file stays in the temporary
                // directory.
                ExportLogger.Error(Core.Resource.ConvertToOutputFormatStep_ConversionOutputFormatFailed);

                // Удаляем выходной файл, если он существует
                DeleteFile(destFile);
            }

            return currentOutput;
        }
    }
}
