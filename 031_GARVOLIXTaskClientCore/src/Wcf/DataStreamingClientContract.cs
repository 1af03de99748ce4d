using System.ServiceModel;
using GARVOLIX.MarshalObjects.Wcf;
using GARVOLIX.Task.Core.NodeBase.Base;
using GARVOLIX.TaskServer.Interface;
using GARVOLIX.TaskServer.Interface.DataStreaming;

namespace GARVOLIX.TaskClient.Core.Wcf
{
    /// <summary>
    /// Client side of a server's "DataStreaming" service (streamed transfer). The reply's Data
    /// stream is read from the open channel, so the channel is not closed after the call: the
    /// caller disposes the result when it has read it.
    /// </summary>
    public class DataStreamingClientContract : ClientContract<IDataStreaming>, IDataStreaming
    {
        public DataStreamingClientContract(NodeBaseMetadata server)
            : base(server, TransferMode.Streamed)
        {
        }

        protected override string WcfEndpointName
        {
            get { return NetworkConstants.DataStreaming; }
        }

        public DataStreamResult Get(DataStreamParams input)
        {
            return wrapper.GetProxy().Get(input);
        }
    }
}
