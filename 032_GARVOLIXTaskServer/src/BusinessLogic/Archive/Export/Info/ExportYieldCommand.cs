/*
 * A data-free pipeline command element, identified solely by its Yield element type.
 */
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Info
{
    public class ExportYieldCommand : IPipelineCommand
    {
        #region Implementation of IExportElement

        public ExportElementType ElementType
        {
            get { return ExportElementType.Yield; }
        }

        #endregion
    }
}
