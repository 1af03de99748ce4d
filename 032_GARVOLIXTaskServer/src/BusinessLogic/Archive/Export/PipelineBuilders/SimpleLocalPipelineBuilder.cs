/*
 * Builds export pipelines that start with a local copy transport step and, by passing true to the
 * base builder, include a cut step.
 */
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.Transport;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.PipelineBuilders
{
    internal class SimpleLocalPipelineBuilder : PipelineBuilder<LocalCopyTransport>
    {
        public SimpleLocalPipelineBuilder()
            : base(true)
        {
        }
    }
}
