/*
 * Bridges the untyped IStreamingHandler call to the typed ReturnStream by casting the id to TId;
 * an id of another DataStreamId subtype throws InvalidCastException.
 */
using GARVOLIX.MarshalObjects.Marshal.DataStream;
using GARVOLIX.TaskServer.Interface.DataStreaming;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.Core.DataStreaming.Handlers
{
    public partial class StreamingHandlerBase<TId> : IStreamingHandler where TId : DataStreamId
    {
        DataStreamResult IStreamingHandler.ReturnStream(DataStreamId id)
        {
            return ReturnStream((TId)id);
        }
    }
}
