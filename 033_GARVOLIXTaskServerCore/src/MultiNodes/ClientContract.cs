using System.ServiceModel;
using GARVOLIX.Task.Core.NodeBase.Base;
using GARVOLIX.Task.Core.Wcf;

namespace GARVOLIX.TaskServer.Core.MultiNodes
{
    /// <summary>
    /// Base of the client contracts through which a server calls the services of another node.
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
        protected ProxyWrapper<T> wrapper;

        protected ClientContract(NodeBaseMetadata server, TransferMode transferMode = TransferMode.Buffered)
        {
            wrapper = new ProxyWrapper<T>(server, WcfEndpointName, transferMode);
        }
    }
}
