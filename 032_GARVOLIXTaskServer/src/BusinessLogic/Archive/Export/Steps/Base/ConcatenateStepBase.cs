/*
 * Base for steps that join media files two at a time, taking two inputs per run and passing
 * pipeline commands through. When a file is followed by a complete or yield command, both are
 * forwarded unchanged. The file is kept from deletion so it moves on to the next step.
 */
using System;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Processors;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Info;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.Base
{
    internal abstract class ConcatenateStepBase : ExportStepBase
    {
        protected IConcatenator Concatenator;
        /// <summary>
        /// Set when the first input is forwarded instead of joined; it tells DeleteUselessInput to
        /// keep that file.
        /// </summary>
        protected bool NeedReuseFirstInput = false;

        protected ConcatenateStepBase(IConcatenatorProvider concatenatorProvider, string destFormatExt = ".mpeg")
            : base(false, destFormatExt)
        {
            Concatenator = concatenatorProvider.CreateConcatenator();
        }

        public override int RequiredInputNumber
        {
            // Two inputs per run: the running result and the next piece, unless gathering stops
            // early on a command.
            get { return 2; }
        }

        public override bool IsReentrant { get { return true; } }

        protected override void DeleteUselessInput()
        {
            // Removing the forwarded file before the base call keeps it out of TempFiles, so
            // AfterStep does not delete a file the next step still needs.
            if (NeedReuseFirstInput)
            {
                CurrentInput.RemoveAt(0);
                NeedReuseFirstInput = false;
            }

            base.DeleteUselessInput();
        }

        protected override bool CheckCurrentInput(ExportStepOutput currentOutput)
        {
            // A single input means BeforeStep stopped on a command; a lone non-command input is
            // treated as an error.
            if (CurrentInput.Count == 1)
            {
                var command = CurrentInput[0] as IPipelineCommand;

                if (command != null)
                {
                    currentOutput.OutputData.Add(CurrentInput[0]);
                    return false;
                }

                throw new InvalidOperationException(Core.Resource.ConcatenateStepBase_TryingTakeStep);
            }

            // For example, with the inputs [file, complete], the file passes through unjoined
            // along with the command.
            if (CurrentInput[1] is ExportCompleteCommand || CurrentInput[1] is ExportYieldCommand)
            {
                if (CurrentInput[0] is ExportFile)
                {
                    currentOutput.OutputData.Add(CurrentInput[0]);
                    currentOutput.OutputData.Add(CurrentInput[1]);
                    NeedReuseFirstInput = true;
                    return false;
                }
                throw new InvalidOperationException(Core.Resource.ConcatenateStepBase_InvalidLogin);
            }
            // Two files go on to SpecificProcess to be joined.
            return true;
        }
    }
}
