using System.ServiceModel;
using GARVOLIX.Task.Core.Wcf;
using GARVOLIX.TaskClient.WcfPlayer;

namespace GARVOLIX.TaskClient.WcfOperator
{
    /// <summary>
    /// Contract client to connect to Operator WCF Server
    /// </summary>
    public abstract class OperatorClientContract<T> where T : class
    {
        /// <summary>
        /// Read in the base constructor, before the derived constructor body runs, so it must not
        /// depend on derived fields.
        /// </summary>
        protected abstract string WcfEndpointName { get; }

         /// <summary>
         /// WCF Client Wrapper.
         /// </summary>
        protected ProxyWrapper<T> wrapper;

        /// <summary>
        /// Constructor method
        /// </summary>
        /// <param name="transferMode"></param>
        protected OperatorClientContract(TransferMode transferMode = TransferMode.Buffered)
        {
            // Uses PlayerEndpoint.EndPoint, the same address as PlayerClientContract; only the
            // endpoint name differs.
            wrapper = new ProxyWrapper<T>(PlayerEndpoint.EndPoint, WcfEndpointName, transferMode);
        }
    }
}
