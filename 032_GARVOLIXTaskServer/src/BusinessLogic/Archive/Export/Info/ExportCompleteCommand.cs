/*
 * A data-free pipeline command element, identified solely by its CompleteCommand element type.
 */
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Info
{
    class ExportCompleteCommand : IPipelineCommand
    {
        #region Implementation of IExportElement

        public ExportElementType ElementType
        {
            get { return ExportElementType.CompleteCommand; }
        }

        #endregion
    }
}
