/*
 * Client-side forwarder for IConfigWindowFacade. Each method passes the inherited wrapper a lambda
 * that calls one operation on the proxy and returns its result unchanged. The inherited generic
 * members go through IFacadeBase<MarshalConfigWindow>, and the constructor fixes buffered
 * transfer.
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

    public class ConfigWindowFacadeClientContract : ClientContract<IConfigWindowFacade>, IConfigWindowFacade
    {
        public ConfigWindowFacadeClientContract(NodeBaseMetadata server) : base(server, TransferMode.Buffered)
        {
        }

        protected override string WcfEndpointName
        {
            get { return "ConfigWindowFacade"; }
        }

        #region IConfigWindowFacade Members

        public List<MarshalConfigWindow> GetAll()
        {
            // The cast binds the call to the IFacadeBase<MarshalConfigWindow> member, as it also
            // does for GetByGuid and both Save overloads.
            return wrapper.Execute(proxy => ((IFacadeBase<MarshalConfigWindow>)proxy).GetAll());
        }

        public MarshalConfigWindow GetByGuid(Guid guid)
        {
            return wrapper.Execute(proxy => ((IFacadeBase<MarshalConfigWindow>)proxy).GetByGuid(guid));
        }

        public Guid Save(MarshalConfigWindow mConfigServer)
        {
            return wrapper.Execute(proxy => ((IFacadeBase<MarshalConfigWindow>)proxy).Save(mConfigServer));
        }

        /// <summary>
        /// Batch overload: sends the list in one call and returns nothing.
        /// </summary>
        public void Save(List<MarshalConfigWindow> list)
        {
            wrapper.Execute(proxy => ((IFacadeBase<MarshalConfigWindow>)proxy).Save(list));
        }

        /// <summary>
        /// GetByName calls the facade interface itself, without the cast the generic members use.
        /// </summary>
        public MarshalConfigWindow GetByName(string name)
        {
            return wrapper.Execute(proxy => proxy.GetByName(name));
        }

        #endregion
    }
}
