/*
 * Client contract for the sync command facade: each method forwards the same call to the server
 * proxy through wrapper.Execute and returns the result as received.
 */
using System.ServiceModel;
using GARVOLIX.Task.Core.NodeBase.Base;
using GARVOLIX.TaskClient.Core.Wcf;
using GARVOLIX.TaskServer.Interface.Interfaces;
using GARVOLIX.MarshalObjects.Marshal.Sync;

namespace GARVOLIX.Client.Wcf
{
    public class SyncCommandClientContract : ClientContract<ISyncCommandFacade>, ISyncCommandFacade
    {
        /// <summary>
        /// Binds to the given server node with buffered transfer mode; ProcessManager creates one
        /// per request.
        /// </summary>
        public SyncCommandClientContract(NodeBaseMetadata server)
            : base(server, TransferMode.Buffered) { }

        /// <summary>
        /// Имя endpoint'а
        /// </summary>
        protected override string WcfEndpointName { get { return "SyncCommandFacade"; } }


        #region ISyncCommandFacade Members

        public MarshalObjects.Marshal.Sync.MarshalSyncCommand GetLastSuccessCommand()
        {
            return wrapper.Execute(proxy => proxy.GetLastSuccessCommand());
        }

        public MarshalObjects.Marshal.Sync.MarshalSyncServer GetServerInfo()
        {
            return wrapper.Execute(proxy => proxy.GetServerInfo());
        }

        /// <summary>
        /// The count is produced by the server; this side adds nothing to it.
        /// </summary>
        public int GetCount()
        {
            return wrapper.Execute(proxy => proxy.GetCount());
        }

        #endregion
    }
}
