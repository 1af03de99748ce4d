namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.PipelineService
{
    using System.Threading;

    using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Info;
    using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces;
    using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.Base;
    using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.Cutters;
    using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.Transport;

    /// <summary>
    /// The no action step.
    /// </summary>
    internal class NoActionStep : ExportStepBase, ITransportStep, ICutStep
    {
        #region Methods

        /// <summary>
        /// Every input is accepted, commands included.
        /// </summary>
        protected override bool CheckCurrentInput(ExportStepOutput currentOutput)
        {
            return true;
        }

        /// <summary>
        /// The specific process.
        /// </summary>
        /// <param name="currentOutput">
        /// The current output.
        /// </param>
        /// <param name="token">
        /// The token.
        /// </param>
        /// <returns>
        /// The GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Info.ExportStepOutput.
        /// </returns>
        protected override ExportStepOutput SpecificProcess(
            ExportStepOutput currentOutput,
            CancellationToken token)
        {
            // Forwards all inputs in their original order, commands included.
            foreach (IExportElement element in this.CurrentInput)
            {
                currentOutput.OutputData.Add(element);
            }

            return currentOutput;
        }

        #endregion

        /// <summary>
        /// Left empty because the inputs are forwarded, so they must not be deleted.
        /// </summary>
        protected override void DeleteUselessInput()
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса 
        /// <see cref="T:System.Object"/>.
        /// </summary>
        public NoActionStep()
            : base(false, ".mpeg")
        {
        }





    }

}
