/*
 * Moves the first input export file to the destination path given to the constructor. On success,
 * it adds an ExportFile for the new location to the step output. A missing source file or an
 * IOException leaves the output without that file.
 */
using System.IO;
using System.Threading;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Info;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Logger;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.Base;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.Transport
{
    /// <summary>
    /// Class allowing moving ExportFiles
    /// </summary>
    internal class MoveStep : TransportStepBase
    {
        #region Fields
        private string _newFileName;
        #endregion

        #region constructors
        public MoveStep(string newFileName)
            : base(false, string.Empty)
        {
            _newFileName = newFileName;
        }
        #endregion
        #region Public Methods
        protected override ExportStepOutput SpecificProcess(ExportStepOutput currentOutput, CancellationToken token)
        {
            try
            {
                var input = CurrentInput[0] as ExportFile;

                ExportLogger.Debug(Resource.MoveStep_MovingFile);

                if (File.Exists(input.FileName))
                {
                    // The destination first passes through FileSystemHelper.CreateNewFileIfExist,
                    // and the path it returns is used both for the move and for the output entry.
                    var newFileName = FileSystemHelper.CreateNewFileIfExist(_newFileName);

                    File.Move(input.FileName, newFileName);

                    ExportLogger.Debug(Resource.MoveStep_FileMovedSuccessfully, input.FileName, newFileName);

                    // The new ExportFile is built from the input, the new path and true, and is
                    // only added after File.Move has succeeded.
                    currentOutput.OutputData.Add(new ExportFile(input, newFileName, true));
                }
            }
            catch (IOException ex)
            {
                // A failed move is only logged, and the step still returns currentOutput, so later
                // steps get no entry for this file.
                ExportLogger.Error(Resource.MoveStep_MoveFileFailed, ex.Message);
            }

            return currentOutput;
        }
        #endregion
    }
}
