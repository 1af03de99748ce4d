/*
 * WCF contract reporting sync state: the last successful sync command, a count, and information
 * about the sync server.
 */
namespace GARVOLIX.TaskServer.Interface.Interfaces
{
    using System.ServiceModel;
    using GARVOLIX.MarshalObjects.Marshal.Sync;
    
    [ServiceContract]
    public interface ISyncCommandFacade
    {
        [OperationContract]
        MarshalSyncCommand GetLastSuccessCommand();

        [OperationContract]
        int GetCount();

        [OperationContract]
        MarshalSyncServer GetServerInfo();
    }
}
