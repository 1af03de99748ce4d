/*
 * Runs one pipeline step through a fixed cycle: gather inputs, check them, process, then clean up.
 * Process calls BeforeStep, which takes elements from InputData until RequiredInputNumber is
 * reached or a command arrives. If the queue returns null, Process stops with an
 * insufficient-input result. Otherwise it reports progress 0, lets CheckCurrentInput forward
 * commands, runs SpecificProcess and calls AfterStep. AfterStep queues consumed file inputs for
 * deletion, deletes them with other temp files, and clears CurrentInput for the next run.
 */
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Events;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Helpers;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Info;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Logger;
using GARVOLIX.TaskServer.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

// ReSharper disable InconsistentNaming

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.Base
{
    internal abstract class ExportStepBase : IExportStep
    {
        #region fields

        private string _destFileExt;
        private IExportStepInput _inputData;
        private bool _readonlyInput;

        /// <summary>
        /// Elements gathered for the current run; it is not cleared after a short gather, so a
        /// later call continues filling it.
        /// </summary>
        protected List<IExportElement> CurrentInput;
        protected string TemporaryDir;
        /// <summary>
        /// Paths deleted in AfterStep; subclasses can add their own temporary files here.
        /// </summary>
        protected List<string> TempFiles;

        #endregion fields
        #region Properties

        protected string DestFileExt
        {
            get { return _destFileExt; }
            private set { _destFileExt = value; }
        }

        public virtual ExportStage StepDescription
        {
            get { return ExportStage.Processing; }
        }

        public virtual int RequiredInputNumber
        {
            get { return 1; }
        }

        public virtual bool IsReentrant { get { return false; } }

        #endregion Properties

        protected ExportStepBase(bool readonlyInput = false, string destFileExt = ".mpeg")
        {
            InputData = new ExportStepInput();
            CurrentInput = new List<IExportElement>();
            TemporaryDir = ServerNodeParameters.Instance.TempPackDirectory;
            TempFiles = new List<string>();
            DestFileExt = destFileExt;
            HasReadOnlyInput = readonlyInput;
        }

        public IExportStepInput InputData
        {
            get { return _inputData; }
            private set { _inputData = value; }
        }

        public IExportStepOutput Process(CancellationToken cancellationToken)
        {
            ExportLogger.Debug(Core.Resource.ExportStepBase_ExecutionStep, GetType().Name);
            var output = BeforeStep(cancellationToken);

            // Insufficient input skips AfterStep, so inputs already gathered stay for the next
            // call.
            if (!output.IsSuccess)
            {
                ExportLogger.Debug(Core.Resource.ExportStepBase_ExecutionStepInsufficientInputData, GetType().Name);
                return output;
            }

            RaiseProgress(0);
            // When CheckCurrentInput returns false, it has already forwarded what is needed and
            // SpecificProcess is skipped, but cleanup still runs.
            if (CheckCurrentInput(output))
            {
                output = SpecificProcess(output, cancellationToken);
            }
            AfterStep(cancellationToken);
            RaiseProgress(100);

            ExportLogger.Debug(Core.Resource.ExportStepBase_ExecutionStepCompleted, GetType().Name);

            return output;
        }

        protected void RaiseProgress(int progress)
        {
            if (Progress != null)
            {
                Progress(this, new ExportStepProgressEventArgs(StepDescription, progress));
            }
        }

        public event EventHandler<ExportStepProgressEventArgs> Progress;

        public virtual bool HasReadOnlyInput
        {
            get { return _readonlyInput; }
            private set { _readonlyInput = value; }
        }

        protected virtual bool CheckCurrentInput(ExportStepOutput currentOutput)
        {
            // A command at the front is forwarded as is, and nothing is processed.
            if (CurrentInput[0] is IPipelineCommand)
            {
                currentOutput.OutputData.Add(CurrentInput[0]);
                return false;
            }

            return true;
        }

        protected virtual ExportStepOutput BeforeStep(CancellationToken token)
        {
            // Starts at the current count, so inputs held from an earlier short run are not taken
            // again; with 2 required and 1 held, one more is taken.
            for (var i = CurrentInput.Count; i < RequiredInputNumber; i++)
            {
                var next = InputData.Take();

                // A null take means the queue has nothing yet; the result is a failure flagged
                // InsufficientInput.
                if (next == null) return new ExportStepOutput(false) { InsufficientInput = true };

                CurrentInput.Add(next);

                // A command ends gathering early, so no input is taken past it.
                if (next is IPipelineCommand) break;
            }

            // IsCompleted is true when any gathered element is a complete command.
            return new ExportStepOutput(true) { IsCompleted = CurrentInput.OfType<ExportCompleteCommand>().Any() };
        }

        protected virtual void AfterStep(CancellationToken token)
        {
            // The order matters: inputs are queued for deletion before the temp list is emptied,
            // and CurrentInput is cleared last so DeleteUselessInput still sees them.
            DeleteUselessInput();
            DeleteTempFiles();
            CurrentInput.Clear();
        }

        protected string GetTempFileName()
        {
            // The name uses the first 28 characters of a new GUID, joined to TemporaryDir with a
            // backslash and ending in DestFileExt.
            return string.Format("{0}\\{1}{2}", TemporaryDir, Guid.NewGuid().ToString().Substring(0, 28), DestFileExt);
        }

        protected virtual void DeleteUselessInput()
        {
            // Every file input counts as consumed; overrides must remove any input that has to
            // survive before calling this.
            TempFiles.AddRange(CurrentInput.OfType<ExportFile>().Select(x => x.FileName));
        }

        private void DeleteTempFiles()
        {
            foreach (var unneededFile in TempFiles)
            {
                DeleteFile(unneededFile);
            }

            TempFiles.Clear();
        }

        protected void DeleteFile(string path)
        {
            // The helper is given the path whether it names a file or a directory.
            ExportFileHelper.DeleteFileOrDirectory(path);
        }

        protected abstract ExportStepOutput SpecificProcess(ExportStepOutput currentOutput, CancellationToken token);
    }
}
