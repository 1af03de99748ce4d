/*
 * Concatenates a whole batch of exported files in one pass and writes the result straight to the
 * step output; the step reports itself as not reentrant. CheckCurrentInput only records whether
 * the batch ends with a pipeline command. SpecificProcess then concatenates when there are at
 * least two files and passes a lone file through. It appends the recorded command last, so the
 * command leaves in the same output as the data.
 */
using System;
using System.Linq;
using System.Threading;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Info;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Logger;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.Base;


namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.Concatenators
{
    /// <summary>
    /// One-shoot concatenator
    /// </summary>
    class NonReentrantConcatStep:ConcatenateStepBase
    {
        
        /// <summary>
        /// numToConcat becomes RequiredInputNumber; the destination extension is fixed at .mpeg.
        /// </summary>
        public NonReentrantConcatStep(IConcatenatorProvider concatProvider,int numToConcat):base(concatProvider, ".mpeg")
        {
            _reqInputNumber = numToConcat;
        }
        private readonly int _reqInputNumber;

       

        public override int RequiredInputNumber
        {
            get { return _reqInputNumber; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is reentrant.
        /// </summary>
        public override bool IsReentrant
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Skips the base check and always accepts the batch. Its only effect is refreshing
        /// _inputcmd, which becomes null when the last element is not a command.
        /// </summary>
        protected override bool CheckCurrentInput(ExportStepOutput currentOutput)
        {
           //Слишком грязный хак, но бОльцен - не править консейнер пайпа.
           _inputcmd =CurrentInput.Last() as IPipelineCommand ?? null;

            return true;
        }

        /// <summary>
        /// Set by each CheckCurrentInput and read by the following SpecificProcess, so the two
        /// calls must run in that order for the same batch.
        /// </summary>
        private IPipelineCommand _inputcmd = null;
        protected override ExportStepOutput SpecificProcess(
            ExportStepOutput currentOutput,
            CancellationToken token)
        {
            int totalCount = CurrentInput.OfType<ExportFile>().Count();

            if (totalCount > 0)
            {
                ExportLogger.Debug(Core.Resource.SplicingFiles, totalCount);

                var firstFile = CurrentInput[0] as ExportFile;
                // With two or more files, a failed Concat adds nothing to the output except the
                // command appended afterwards.
                if (totalCount > 1)
                {
                    string destFile = GetTempFileName();

                    bool result = Concatenator.Concat(
                        CurrentInput.OfType<ExportFile>().Select(x => x.FileName),
                        destFile,
                        token);

                    if (result)
                    {
                        var newFile = new ExportFile(firstFile, destFile, true);

                        currentOutput.OutputData.Add(newFile);
                    }
                }
                else if (totalCount == 1) // Если объединять не нужно
                {
                    ExportLogger.Debug(Core.Resource.NonReentrantConcatStep_YouDoNotNeedToGlueFileWithYourself);
                    NeedReuseFirstInput = true; //If we don't reuse First input, File will deleted as useless
                    currentOutput.OutputData.Add(firstFile);
                }
            }

            // Appending the command after the data keeps it behind the concatenated or forwarded
            // file in the output.
            if(_inputcmd!=null)
            { //Сплайсинг в одну команду, чтобы не забивать очередь
                currentOutput.OutputData.Add(_inputcmd);
            }
            return currentOutput;
        }
    }
}
