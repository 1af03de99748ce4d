/*
 * Client side of the auto-login WCF facade: each method passes the same call to the server proxy
 * through wrapper.Execute and returns its result unchanged. The target server is fixed by the
 * constructor, and ProcessManager builds a new instance on each request, so one instance talks to
 * one server.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

using GARVOLIX.TaskClient.Core.Wcf;
using GARVOLIX.Task.Core.NodeBase.Base;
using GARVOLIX.MarshalObjects.Marshal.ConfigClient;
using GARVOLIX.TaskServer.Interface.Interfaces;
using GARVOLIX.Utils;


namespace GARVOLIX.Client.Wcf
{
    


    /// <summary>
    /// клиентский класс, через который происходит обращение на сервер к WCF
    /// </summary>
    public class AutoLoginClientFacadeClientContract : ClientContract<IAutoLoginClientFacade>, IAutoLoginClientFacade
    {
        #region constructor
        /// <summary>
        /// Passes the server node and buffered transfer mode to the base contract.
        /// </summary>
        public AutoLoginClientFacadeClientContract(NodeBaseMetadata server) : base(server, TransferMode.Buffered) { }
        #endregion


        /// <summary>
        /// Имя endpoint'а
        /// </summary>
        protected override string WcfEndpointName { get { return @"AutoLoginClientFacade"; } }




        public List<MarshalAutoLoginClient> GetAll()
        {
            return wrapper.Execute(proxy => proxy.GetAll());
        }
        public MarshalAutoLoginClient GetByGuid(Guid guid)
        {
            return wrapper.Execute(proxy => proxy.GetByGuid(guid));
        }
        public Guid Save(MarshalAutoLoginClient mEntity)
        {
            return wrapper.Execute(proxy => proxy.Save(mEntity));
        }
        public void Save(List<MarshalAutoLoginClient> list)
        {
            wrapper.Execute(proxy => proxy.Save(list));
        }
        /// <summary>
        /// The decision for this login, IP and workplace combination is made by the remote facade;
        /// nothing is checked locally.
        /// </summary>
        public bool IsCanAutoLogin(string login, string ip, string workplaceName)
        {
            return wrapper.Execute(proxy => proxy.IsCanAutoLogin(login, ip, workplaceName));
        }
        /// <summary>
        /// Overload keyed by plain values instead of a marshal object; the remote facade decides
        /// how they are stored.
        /// </summary>
        public void Save(string destServerId, string ip, string workplaceName, bool isAutoEnter, string login)
        {
            wrapper.Execute(proxy => proxy.Save(destServerId, ip, workplaceName, isAutoEnter, login));
        }
        public bool HasRegisteredAutoLogin(string destServerId, string ip, string workplaceName, string login)
        {
            return wrapper.Execute(proxy => proxy.HasRegisteredAutoLogin(destServerId, ip, workplaceName, login));
        }
    }
}
