/*
 * Abstract export step whose constructor always passes false and the subclass-supplied extension
 * to ExportStepBase.
 */
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.Base
{
  abstract class ConverterStepBase : ExportStepBase
  {
    protected ConverterStepBase(string destFileExt)
      : base(false, destFileExt)
    {
    }
  }
}
