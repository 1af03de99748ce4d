using GARVOLIX.MarshalObjects.Marshal.DataStream;
using GARVOLIX.TaskServer.Interface.DataStreaming;

namespace GARVOLIX.TaskServer.Core.DataStreaming.Handlers
{
    /// <summary>
    /// Gives the stream for one kind of data stream id; StreamingHandlerHolder keeps one handler
    /// type per DataStreamType.
    /// </summary>
    public interface IStreamingHandler
    {
        DataStreamResult ReturnStream(DataStreamId id);
    }
}
