/*
 * Client-side forwarder for IConfigUserWindowFacade. Each method passes the inherited wrapper a
 * lambda that runs one operation on the proxy and returns its result unchanged. GetAll, GetByGuid
 * and both Save overloads call through IFacadeBase<MarshalConfigUserWindow>, while the two user
 * lookups call the facade interface directly. The constructor fixes buffered transfer for the
 * given server node.
 */
namespace GARVOLIX.Client.Wcf
{
    #region using

    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using GARVOLIX.MarshalObjects.Marshal.ConfigWindows;
    using GARVOLIX.Task.Core.NodeBase.Base;
    using GARVOLIX.TaskClient.Core.Wcf;
    using GARVOLIX.TaskServer.Interface.Interfaces;

    #endregion

    public class ConfigUserWindowFacadeClientContract : ClientContract<IConfigUserWindowFacade>, IConfigUserWindowFacade
    {
        public ConfigUserWindowFacadeClientContract(NodeBaseMetadata server) : base(server, TransferMode.Buffered)
        {
        }

        protected override string WcfEndpointName
        {
            get { return "ConfigUserWindowFacade"; }
        }

        #region IConfigUserWindowFacade Members

        public List<MarshalConfigUserWindow> GetAll()
        {
            // The cast makes the call bind to the IFacadeBase<MarshalConfigUserWindow> member, as
            // it also does for GetByGuid and both Save overloads below.
            return wrapper.Execute(proxy => ((IFacadeBase<MarshalConfigUserWindow>)proxy).GetAll());
        }

        public MarshalConfigUserWindow GetByGuid(Guid guid)
        {
            return wrapper.Execute(proxy => ((IFacadeBase<MarshalConfigUserWindow>)proxy).GetByGuid(guid));
        }

        public Guid Save(MarshalConfigUserWindow mConfigServer)
        {
            return wrapper.Execute(proxy => ((IFacadeBase<MarshalConfigUserWindow>)proxy).Save(mConfigServer));
        }

        /// <summary>
        /// Batch overload: sends the whole list in one call and returns nothing, unlike the
        /// single-item Save, which returns a Guid.
        /// </summary>
        public void Save(List<MarshalConfigUserWindow> list)
        {
            wrapper.Execute(proxy => ((IFacadeBase<MarshalConfigUserWindow>)proxy).Save(list));
        }

        public MarshalConfigUserWindow GetByUserGuid(Guid userGuid, string clientIp, string workplaceName)
        {
            return wrapper.Execute(proxy => proxy.GetByUserGuid(userGuid, clientIp, workplaceName));
        }

        /// <summary>
        /// Takes the same three arguments as GetByUserGuid but calls a separate remote operation.
        /// </summary>
        public MarshalConfigUserWindow GetByUserGuidLight(Guid userGuid, string clientIp, string workplaceName)
        {
            return wrapper.Execute(proxy => proxy.GetByUserGuidLight(userGuid, clientIp, workplaceName));
        }

        #endregion
    }
}
