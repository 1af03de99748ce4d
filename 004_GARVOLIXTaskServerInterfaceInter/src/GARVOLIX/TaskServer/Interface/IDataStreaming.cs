/*
 * WCF contract that returns a described data stream for a requested stream id.
 */
using System.ServiceModel;
using GARVOLIX.TaskServer.Interface.DataStreaming;

namespace GARVOLIX.TaskServer.Interface
{
    [ServiceContract]
    public interface IDataStreaming
    {
        [OperationContract]
        DataStreamResult Get(DataStreamParams input);
    }
}
