/*
 * Joins a batch of exported media files into one temporary file through the injected concatenator,
 * and feeds the result back into the step's own input queue instead of emitting it.
 * CheckCurrentInput runs before SpecificProcess and can return a trailing pipeline command to the
 * front of the input, marking the output incomplete. SpecificProcess then concatenates every
 * ExportFile in the current batch. It pushes either the joined file or, on failure, the first file
 * back to the head of InputData. GenerateInputFileArguments builds a concat: argument string from
 * a list of files.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Info;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Logger;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.Base;


namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.Concatenators
{
    /// <summary>
    /// Concatenate step in a single execution.
    /// </summary>
    class ConcatenateNStep : ConcatenateStepBase
    {
        /// <summary>
        /// Batch size reported as RequiredInputNumber; ConcatenateStep fixes it at 2.
        /// </summary>
        private readonly int _numberToConcat;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConcatenateNStep"/> class.
        /// </summary>
        /// <param name="concatProvider">
        ///     The concat Provider.
        /// </param>
        /// <param name="numberToConcat">
        ///     The number of elements to concat.
        /// </param>
        /// <param name="destFileExt">
        ///     The dest File Ext.
        /// </param>
        public ConcatenateNStep(IConcatenatorProvider concatProvider, int numberToConcat, string destFileExt = ".mpeg")
            : base(concatProvider, destFileExt)
        { _numberToConcat = numberToConcat; }

        /// <summary>
        /// Gets the required input number.
        /// </summary>
        public override int RequiredInputNumber
        {
            get { return _numberToConcat; }
        }

        /// <summary>
        /// Runs the base check first and stops if it fails. When the batch holds more than two
        /// elements and ends with a pipeline command, the command goes back to the head of
        /// InputData and the output is flagged incomplete, so the command is seen again rather than
        /// consumed with this batch. With exactly two elements this branch never runs.
        /// </summary>
        protected override bool CheckCurrentInput(ExportStepOutput currentOutput)
        {
            var result = base.CheckCurrentInput(currentOutput);
            if (!result)
                return false;
            if (CurrentInput.Count > 2)
            {
                var lastInput = CurrentInput.Last();
                if (lastInput is IPipelineCommand)
                {
                    InputData.PushFirst(lastInput);
                    currentOutput.IsCompleted = false;
                }
            }
            return true;
        }

        protected override ExportStepOutput SpecificProcess(
            ExportStepOutput currentOutput,
            CancellationToken token)
        {
            ExportLogger.Debug(Core.Resource.SplicingFiles, CurrentInput.OfType<ExportFile>().Count());

            var firstFile = CurrentInput[0] as ExportFile;

            string destFile = GetTempFileName();

            // Every ExportFile in the batch is joined in batch order; OfType skips any other
            // element kind.
            bool result = Concatenator.Concat(
                CurrentInput.OfType<ExportFile>().Select(x => x.FileName),
                destFile,
                token);

            if (result)
            {
                // The joined file is built from the first file and the temp path, then pushed to
                // the front of InputData so a later batch starts with it. For example, inputs A,
                // B, C with N = 3 become one temp file that heads the queue.
                var newFile = new ExportFile(firstFile, destFile, true);
                InputData.PushFirst(newFile);
                ExportLogger.Debug(Core.Resource.ConcatenateNStep_SplicingFilesSuccessfullyCompleted);
            }
            else
            {
                // On failure the first file goes back to the head of the queue and
                // NeedReuseFirstInput is set so it is kept. Neither branch adds anything to
                // currentOutput.
                InputData.PushFirst(firstFile);
                NeedReuseFirstInput = true;
                ExportLogger.Error(Core.Resource.ConcatenateNStep_FilingFilesFailed);
            }

            return currentOutput;
        }

        /// <summary>
        /// Generates the input file arguments for concatenation.
        /// </summary>
        /// <param name="recordFiles">
        /// The record files.
        /// </param>
        protected string GenerateInputFileArguments(IEnumerable<ExportFile> recordFiles)
        {
            // Если входной файл один, то возвращаем его путь
            if (recordFiles.Count() == 1)
                return string.Format("\"{0}\"", recordFiles.First());


            // For files a.ts and b.ts this builds concat:"a.ts|b.ts": each name is followed by a
            // pipe, and the pipe after the last name is stripped below.
            var sb = new StringBuilder("concat:\"");

            foreach (ExportFile file in recordFiles)
            {
                sb.Append(file.FileName);
                sb.Append("|");
            }

            sb.Remove(sb.Length - 1, 1);
            sb.Append("\"");

            return sb.ToString();
        }
    }
}
