/*
 * Forwards the first input element unchanged, while reporting an ExportYieldCommand at the head of
 * the input as not acceptable.
 */
using System;
using System.Threading;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Info;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.Base;


namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.PipelineService
{
    class FilterYieldCommandStep : ExportStepBase
    {
        protected override bool CheckCurrentInput(ExportStepOutput currentOutput)
        {
            // Only the first element is examined; any element other than a yield command is
            // accepted.
            if (CurrentInput[0] is ExportYieldCommand)
            {
                //Очередь команд начнется заново.
                return false;
            }
            else
                return true;
        }

        protected override ExportStepOutput SpecificProcess(
            ExportStepOutput currentOutput,
            CancellationToken token)
        {
            //Штатно вернуть входные данные
            currentOutput.OutputData.Add(CurrentInput[0]);
            return currentOutput;
        }

        /// <summary>
        /// Left empty so the base cleanup of consumed input does not run for elements this step
        /// forwards unchanged.
        /// </summary>
        protected override void DeleteUselessInput()
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса 
        /// <see cref="T:System.Object"/>.
        /// </summary>
        public FilterYieldCommandStep()
            : base(false, ".mpeg")
        {
        }
    }
}
