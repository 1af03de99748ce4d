using GARVOLIX.MarshalObjects.Marshal.DataStream;
using GARVOLIX.TaskServer.Interface.DataStreaming;

namespace GARVOLIX.TaskServer.Core.DataStreaming.Handlers
{
    /// <summary>
    /// Each handler gives the stream for its own id type.
    /// </summary>
    public abstract partial class StreamingHandlerBase<TId>
    {
        public abstract DataStreamResult ReturnStream(TId id);
    }
}
