/*
 * Builds export pipelines that start with a download transport step and, by passing false to the
 * base builder, add no cut step.
 */
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.Transport;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.PipelineBuilders
{
    internal class FragmentDevicePipelineBuilder : PipelineBuilder<DownloadTransportStep>
    {
        public FragmentDevicePipelineBuilder()
            : base(false)
        {
        }
    }
}
