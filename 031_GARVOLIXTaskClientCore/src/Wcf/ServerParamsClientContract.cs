/*
 * Client proxy for a server's parameter service. It connects through the ClientContract base with
 * buffered transfer to the endpoint named by NetworkConstants.ServerParam, and it runs
 * GetParameters through the base wrapper's Execute.
 */
using System.ServiceModel;
using GARVOLIX.MarshalObjects.Marshal.SystemParameters;
using GARVOLIX.MarshalObjects.Wcf;
using GARVOLIX.Task.Core.NodeBase.Base;
using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.TaskClient.Core.Wcf
{
    /// <summary>
    /// Client side of a server's "ServerParam" service. Calls are forwarded one to one.
    /// </summary>
    public class ServerParamsClientContract : ClientContract<IServerParamImp>, IServerParamImp
    {
        public ServerParamsClientContract(NodeBaseMetadata server)
            : base(server, TransferMode.Buffered)
        {
        }

        protected override string WcfEndpointName
        {
            get { return NetworkConstants.ServerParam; }
        }

        public CommonSystemParameters GetParameters()
        {
            return wrapper.Execute(proxy => proxy.GetParameters());
        }
    }
}
