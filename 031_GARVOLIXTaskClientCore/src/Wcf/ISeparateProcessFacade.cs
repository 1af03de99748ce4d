/*
 * WCF contract for pinging a separate process and activating its window, optionally at a tab
 * index.
 */
namespace GARVOLIX.TaskClient.Core.Wcf
{
    using System.ServiceModel;

    [ServiceContract]
    public interface ISeparateProcessFacade
    {
        [OperationContract]
        bool Ping();

        [OperationContract]
        bool ActivateWindow(int childIndexTab = 0);

    }
}
