/*
 * Flattens a directory result. When the first input path is a directory, each file in it is moved
 * to a fresh temporary name and becomes its own ExportFile in the output, and then the directory
 * is deleted. A plain file input is passed through unchanged, and input deletion by the base is
 * replaced with nothing.
 */
using System.IO;
using System.Linq;
using System.Threading;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Helpers;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Info;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Logger;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.Base;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.Transport
{
    internal class XmDownloadOutputParser : ExportStepBase
    {
        #region constructors
        public XmDownloadOutputParser()
            : base(false, ".h264")
        { }
        #endregion
        #region Protected Methods

        protected override ExportStepOutput SpecificProcess(ExportStepOutput currentOutput, CancellationToken token)
        {
            var input = CurrentInput[0] as ExportFile;

            if (Directory.Exists(input.FileName))
            {
                ExportLogger.Debug(Resource.XmDownloadOutputParser_MovingFiles);
                // Paths are sorted so outputs are added in name order, for example 001.h264 before
                // 002.h264.
                var filesEnumerable = from ordered in Directory.GetFiles(input.FileName)
                                      orderby ordered
                                      select ordered;

                foreach (var file in filesEnumerable)
                {
                    var tempFileName = GetTempFileName();

                    // The loop test post-decrements from 10, so a file gets up to 11 move attempts
                    // with a 500 ms pause after each failure, about 5.5 seconds at most.
                    int maxNbTry = 10;
                    bool moved = false;
                    do
                    {
                        try
                        {
                            File.Move(file, tempFileName);
                            moved = true;
                            break;
                        }
                        catch (IOException ex)
                        {
                            ExportLogger.Error(Resource.XmDownloadOutputParser_ERROR, ex.Message);
                            Thread.Sleep(500);
                        }
                    } while (maxNbTry-- > 0);
                    // A file still failing after the last attempt is left out of the output and
                    // remains inside the directory removed below.
                    if (moved)
                    {
                        currentOutput.OutputData.Add(new ExportFile(input, tempFileName, true));
                    }
                }
                ExportLogger.Debug(Resource.XmDownloadOutputParser_DeletingTemporaryDirectory);
                ExportFileHelper.DeleteFileOrDirectory(input.FileName);
            }
            else
            {
                currentOutput.OutputData.Add(input);
            }

            return currentOutput;
        }
        /// <summary>
        /// Left empty, so this step deletes no inputs here, and the temporary directory is removed
        /// explicitly in SpecificProcess.
        /// </summary>
        protected override void DeleteUselessInput()
        { }
        #endregion
    }
}
