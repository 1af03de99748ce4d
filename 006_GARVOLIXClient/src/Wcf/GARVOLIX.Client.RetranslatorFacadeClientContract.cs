/*
 * Client-side forwarder for IRetranslatorFacade with two void operations. Each passes the client
 * address and thread Guid unchanged to the remote proxy through the inherited wrapper, and the
 * constructor uses buffered transfer.
 */
namespace GARVOLIX.Client.Wcf
{
    #region using

    using System;
    using System.ServiceModel;
    using GARVOLIX.Task.Core.NodeBase.Base;
    using GARVOLIX.TaskClient.Core.Wcf;
    using GARVOLIX.TaskServer.Interface.Interfaces;

    #endregion

    public class RetranslatorFacadeClientContract : ClientContract<IRetranslatorFacade>, IRetranslatorFacade
    {
        public RetranslatorFacadeClientContract(NodeBaseMetadata server) : base(server, TransferMode.Buffered)
        {
        }

        protected override string WcfEndpointName
        {
            get { return "RetranslatorFacade"; }
        }

        #region IRetranslatorFacade Members


        /// <summary>
        /// Nothing is returned; the call runs only for its remote effect.
        /// </summary>
        public void IncreaseSpeed(string clientIp, Guid threadId)
        {
            wrapper.Execute(proxy => proxy.IncreaseSpeed(clientIp, threadId));
        }

        /// <summary>
        /// Mirrors IncreaseSpeed with the same two arguments, but calls the remote decrease
        /// operation.
        /// </summary>
        public void DecreaseSpeed(string clientIp, Guid threadId)
        {
            wrapper.Execute(proxy => proxy.DecreaseSpeed(clientIp, threadId));
        }

        #endregion
    }
}
