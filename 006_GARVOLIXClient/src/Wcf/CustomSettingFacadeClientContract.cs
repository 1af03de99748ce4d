/*
 * Client-side implementation of the custom-settings service contract, bound to the server node
 * given at construction. Each method wraps the matching proxy call in a lambda and hands it to the
 * inherited wrapper's Execute, returning whatever that call returns. There is no local state
 * beyond the base class, so the methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.Task.Core.NodeBase.Base;
using GARVOLIX.TaskClient.Core.Wcf;
using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.Client.Wcf
{
    /// <summary>
    /// клиентский класс, через который происходит обращение на сервер к WCF
    /// </summary>
    public class CustomSettingFacadeClientContract : ClientContract<ICustomSettingFacade>, ICustomSettingFacade
    {
        /// <summary>
        /// Buffered transfer mode means WCF holds each whole message in memory instead of streaming
        /// it, so every list is sent and received in one piece.
        /// </summary>
        public CustomSettingFacadeClientContract(NodeBaseMetadata server) : base(server, TransferMode.Buffered) { }

        /// <summary>
        /// Имя endpoint'а
        /// </summary>
        protected override string WcfEndpointName { get { return @"CustomSettingsFacade"; } }

        public List<MarshalCustomSetting> GetAll()
        {
            return wrapper.Execute(proxy => proxy.GetAll());
        }

        public MarshalCustomSetting GetByGuid(Guid guid)
        {
            return wrapper.Execute(proxy => proxy.GetByGuid(guid));
        }

        public Guid Save(MarshalCustomSetting mEntity)
        {
            return wrapper.Execute(proxy => proxy.Save(mEntity));
        }

        /// <summary>
        /// This overload returns nothing, so it calls the server only for its effect; the
        /// single-entity Save above returns a Guid from the server instead.
        /// </summary>
        public void Save(List<MarshalCustomSetting> list)
        {
            wrapper.Execute(proxy => proxy.Save(list));
        }
    }
}
