/*
 * Exposes a single WCF operation that returns a CommonSystemParameters object to callers of the
 * service.
 */
namespace GARVOLIX.TaskServer.Interface.Interfaces
{
    using System.ServiceModel;
    using GARVOLIX.MarshalObjects.Marshal.SystemParameters;

    [ServiceContract]
    public interface IServerParamImp
    {
        [OperationContract]
        CommonSystemParameters GetParameters();
    }
}
