using System.ServiceModel;
using GARVOLIX.Task.Core.NodeBase.Base;

namespace GARVOLIX.TaskClient.Core.Wcf
{
    /// <summary>
    /// Base of the client contracts to a server node: one WCF proxy wrapper per instance, built
    /// for the node's address and the endpoint name the derived contract gives.
    /// </summary>
    public abstract class ClientContract<T> where T : class
    {
        /// <summary>
        /// Read in the base constructor, before the derived constructor body runs, so it must not
        /// depend on derived fields.
        /// </summary>
        protected abstract string WcfEndpointName { get; }

        /// <summary>
        /// Wcf Client Wrapper.
        /// </summary>
        protected GARVOLIX.Task.Core.Wcf.ProxyWrapper<T> wrapper;

        protected ClientContract(NodeBaseMetadata server, TransferMode transferMode = TransferMode.Buffered)
        {
            wrapper = new GARVOLIX.Task.Core.Wcf.ProxyWrapper<T>(server, WcfEndpointName, transferMode);
        }
    }
}
