/*
 * Trims an export file to its cut range when it is flagged for cutting, writing the result to a
 * temporary file through the provider's cutter; unflagged files pass through unchanged.
 * SpecificProcess records whether the input was passed through, and DeleteUselessInput reads that
 * flag, so it only means something after SpecificProcess has run.
 */
namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.Cutters
{
    using System.Threading;
    using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Info;
    using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces;
    using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Logger;
    using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.Base;
    using GARVOLIX.TaskServer.Core;

    internal class CutStep : CutStepBase
    {
        /// <summary>
        /// True only when the input file itself became this step's output.
        /// </summary>
        private bool _skipDelete;
        public CutStep(ICutterProvider cutterProvider, string destFileExt = ".mpeg")
            : base(cutterProvider, destFileExt)
        {
        }

        protected override ExportStepOutput SpecificProcess(ExportStepOutput currentOutput, CancellationToken token)
        {
            // Only the first input item is processed.
            var exportFile = CurrentInput[0] as ExportFile;
            // Reset on each run so a previous pass-through doesn't keep the next input from being
            // deleted.
            _skipDelete = false;
            
            if (exportFile.NeedCut)
            {
                ExportLogger.Debug(Resource.CutStep_TrimStep);
                string destFile = GetTempFileName();
                bool isCuttedSuccess = Cutter.Cut(exportFile.FileName, exportFile.CutFrom, exportFile.CutTo, destFile, token);
                if (isCuttedSuccess)
                {
                    currentOutput.OutputData.Add(new ExportFile(exportFile, destFile, false)); // here we only have strings, so deepCopy is unnecessarily
                    ExportLogger.Debug(Resource.CutStep_CroppingComplete);
                }
                else
                {
                    // On failure nothing is added to the output, and the input remains eligible
                    // for deletion.
                    ExportLogger.Error(Resource.CutStep_CroppingCompletedWithError);
                }
            }
            else
            {
                currentOutput.OutputData.Add(exportFile);
                // The forwarded input is now output, so cleanup must not remove it.
                _skipDelete = true;
            }

            return currentOutput;
        }

        protected override void DeleteUselessInput()
        {
            if (_skipDelete)
            {
                // dont delete verified original tmp file
            }
            else
            {
                base.DeleteUselessInput();
            }
        }
    }
}
