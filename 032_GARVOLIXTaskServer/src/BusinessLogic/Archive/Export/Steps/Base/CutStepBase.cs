/*
 * Base for cut steps: each instance creates its own cutter from the provider at construction, and
 * its outputs carry the given extension.
 */
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Processors;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.Cutters;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.Base
{
    internal abstract class CutStepBase : ExportStepBase, ICutStep
    {
        protected ICutter Cutter;

        protected CutStepBase(ICutterProvider cutterProvider, string destFileExt)
            : base(false, destFileExt)
        {
            Cutter = cutterProvider.CreateCutter();
        }
    }
}
