/*
 * WCF contract with one operation that returns a server id string.
 */
namespace GARVOLIX.TaskServer.Interface.Interfaces.Network
{
    using System.ServiceModel;

    [ServiceContract]
    public interface IUdpServerNetwork
    {
        [OperationContract]
        string GetServerId();
    }
}
