/*
 * WCF contract with one operation, ClearConfig, which takes no arguments and returns nothing.
 */
namespace GARVOLIX.TaskServer.Interface.Interfaces
{
    using System.ServiceModel;

    [ServiceContract]
    public interface IUnistallFromConfigFacade
    {
        [OperationContract]
        void ClearConfig();
    }
}
