/*
 * Reads the online parameters for the task's channel and stream type from RecordService and
 * returns them as the task's result.
 */
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Nodes.NodeTranslator;
using GARVOLIX.TaskServer.ArchiveService.Recording;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.Handlers.Nodes.Retranslator
{
    public class NodeServerOnlineParametersTaskServerHandler : ServerTaskHandlerBase<NodeServerOnlineParametersTask>
    {
        public override void Execute(NodeServerOnlineParametersTask task)
        {
            // The task's integer stream type is cast to the stream-type enum the service expects.
            var data = RecordService.GetParametersFromNode(task.mChannel, (MarshalObjects.Marshal.Device.MarshalStreamTypes)task.StreamType);
            task.Result = new BpResultData(data);
        }
    }
}
