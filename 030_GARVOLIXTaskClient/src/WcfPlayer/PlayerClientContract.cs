using System.ServiceModel;
using GARVOLIX.Task.Core.Wcf;

namespace GARVOLIX.TaskClient.WcfPlayer
{
    /// <summary>
    /// Contract client to connect to Player WCF Server.
    /// </summary>
    public abstract class PlayerClientContract<T> where T : class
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

        /// <summary>
        /// Constructor method
        /// </summary>
        /// <param name="transferMode"></param>
        protected PlayerClientContract(TransferMode transferMode = TransferMode.Buffered)
        {
            // The wrapper is built once per instance with the chosen transfer mode, Buffered
            // unless given.
            wrapper = new ProxyWrapper<T>(PlayerEndpoint.EndPoint, WcfEndpointName, transferMode);
        }
    }
}
