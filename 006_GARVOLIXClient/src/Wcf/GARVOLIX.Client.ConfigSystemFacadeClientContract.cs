/*
 * Client-side forwarder for IConfigSystemFacade. Each method passes the inherited wrapper a lambda
 * that calls the matching operation on the proxy, capturing the caller's arguments and returning
 * the result unchanged. The constructor binds the contract to one server node with buffered
 * transfer, and WcfEndpointName names the endpoint.
 */
namespace GARVOLIX.Client.Wcf
{
    #region using

    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using GARVOLIX.MarshalObjects.Marshal.Configs;
    using GARVOLIX.Task.Core.NodeBase.Base;
    using GARVOLIX.TaskClient.Core.Wcf;
    using GARVOLIX.TaskServer.Interface.Interfaces;

    #endregion

    public class ConfigSystemFacadeClientContract : ClientContract<IConfigSystemFacade>, IConfigSystemFacade
    {
        /// <summary>
        /// Buffered transfer holds whole messages in memory rather than streaming them.
        /// </summary>
        public ConfigSystemFacadeClientContract(NodeBaseMetadata server) : base(server, TransferMode.Buffered)
        {
        }

        protected override string WcfEndpointName
        {
            get { return "ConfigSystemFacade"; }
        }

        #region IConfigSystemFacade Members

        public List<MarshalConfigSystem> GetAll()
        {
            return wrapper.Execute(proxy => proxy.GetAll());
        }

        public Guid Save(MarshalConfigSystem configSystem)
        {
            return wrapper.Execute(proxy => proxy.Save(configSystem));
        }

        /// <summary>
        /// SaveClient returns nothing, so the lambda runs only for its effect on the remote side.
        /// </summary>
        public void SaveClient(Guid configSystemGuid, string clientIp)
        {
            wrapper.Execute(proxy => proxy.SaveClient(configSystemGuid, clientIp));
        }

        public MarshalConfigSystem GetByGuid(Guid guid)
        {
            return wrapper.Execute(proxy => proxy.GetByGuid(guid));
        }

        public bool IsCheckClient(string ip)
        {
            return wrapper.Execute(proxy => proxy.IsCheckClient(ip));
        }

        /// <summary>
        /// The port is a ushort, so callers can pass only values from 0 to 65535. The three
        /// arguments go across unchanged, and the outcome comes back as a
        /// MarshalCheckManualAddServerResult.
        /// </summary>
        public MarshalCheckManualAddServerResult CheckManualAddServer(string protocol, string ip, ushort port)
        {
            return wrapper.Execute(proxy => proxy.CheckManualAddServer(protocol, ip, port));
        }

        /// <summary>
        /// The remote side's boolean is returned as is; this method adds no check of the two names.
        /// </summary>
        public bool TryRenameClient(string currentWorkplaceName, string newWorkplaceName)
        {
            return wrapper.Execute(proxy => proxy.TryRenameClient(currentWorkplaceName, newWorkplaceName));
        }
        #endregion
    }
}
