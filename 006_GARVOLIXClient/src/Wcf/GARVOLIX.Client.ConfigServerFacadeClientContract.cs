/*
 * Forwards each config-server operation of IConfigServerFacade to a remote service. Every public
 * method hands the inherited wrapper a lambda; the lambda receives the proxy and calls the
 * same-named operation with the caller's arguments. The constructor binds the contract to the
 * given server node with buffered transfer, and WcfEndpointName supplies a fixed endpoint name
 * through the base-class override. Results pass back unchanged, and this class keeps no state of
 * its own.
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

    public class ConfigServerFacadeClientContract : ClientContract<IConfigServerFacade>, IConfigServerFacade
    {
        /// <summary>
        /// Buffered mode makes WCF hold each message whole in memory before handing it on, instead
        /// of streaming it.
        /// </summary>
        public ConfigServerFacadeClientContract(NodeBaseMetadata server) : base(server, TransferMode.Buffered)
        { }

        protected override string WcfEndpointName
        {
            get { return "ConfigServerFacade"; }
        }

        #region IConfigServerFacade Members

        public List<MarshalConfigServer> GetAll()
        {
            // The proxy's list is returned as is; this class does no filtering or copying.
            return wrapper.Execute(proxy => proxy.GetAll());
        }

        public MarshalConfigServer GetByGuid(Guid guid)
        {
            return wrapper.Execute(proxy => proxy.GetByGuid(guid));
        }

        public MarshalConfigServer Fill()
        {
            return wrapper.Execute(proxy => proxy.Fill());
        }

        public Guid Save(MarshalConfigServer mConfigServer)
        {
            return wrapper.Execute(proxy => proxy.Save(mConfigServer));
        }

        public List<MarshalConfigServer> GetWithoutConfigSystem()
        {
            return wrapper.Execute(proxy => proxy.GetWithoutConfigSystem());
        }

        public void Restart()
        {
            // Void operation: the lambda yields no value, so nothing is passed back to the caller.
            wrapper.Execute(proxy => proxy.Restart());
        }

        /// <summary>
        /// Both arguments are captured by the lambda and sent as given, and the boolean answer
        /// comes back unchanged.
        /// </summary>
        public bool HasAnyChannels(MarshalConfigServer server, List<Guid> list)
        {
            return wrapper.Execute(proxy => proxy.HasAnyChannels(server, list));
        }

        public List<MarshalConfigServer> GetAllWithDevice()
        {
            return wrapper.Execute(proxy => proxy.GetAllWithDevice());
        }
        public MarshalConfigServer GetByServerId(string serverId)
        {
            return wrapper.Execute(proxy => proxy.GetByServerId(serverId));
        } 
        #endregion
    }
}
