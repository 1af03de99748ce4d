using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Net.Security;
using System.ServiceModel.Security;
using System.Runtime.Remoting.Contexts;
using System.ServiceModel.Dispatcher;
using System.Runtime.CompilerServices;
using GARVOLIX.Integration.Helpers;
using GARVOLIX.IntegrationInterface.XmlSchemas;
using GARVOLIX.IntegrationInterface.XmlSchemas.Common;
using GARVOLIX.Integration.WCF;
using GARVOLIX.Task.Core;
using GARVOLIX.Task.Core.Wcf;
using GARVOLIX.Task.ServerCore;
using GARVOLIX.TaskServer;
using GARVOLIX.TaskServer.Core.NodePerimeter;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.Integration
{
    /// <summary>
    /// One instance per client session with single-threaded access, so calls within a session never
    /// run concurrently.
    /// </summary>
    [CallContextMethod]
    [Service(InstanceContextMode = InstanceContextMode.PerSession, ConcurrencyMode = ConcurrencyMode.Single)]
    [ServiceBehavior(Name = NetworkConstants.Integration, InstanceContextMode = InstanceContextMode.PerSession, ConcurrencyMode = ConcurrencyMode.Single)]
    [NetTcpClientWindowsSecurityServiceBehavior]
    [HttpClientWindowsSecurityServiceBehavior]
    [GZipMessageEncoderBehavior]
    public class Integration : IntegrationBase, IIntegration
    {
        public SessionInitialiazationOut SessionInitialiazation(SessionInitialiazationIn document)
        {
            // Credentials are checked before any session is created; on failure, code 101 is
            // returned without calling ActionHelper.
            if (!IntegrationSupport.Helpers.AutorizationHelper.CheckUser(document.Login, document.Password))
            {
                SessionInitialiazationOut l_response = new SessionInitialiazationOut();
                l_response.Header = IntegrationHelper.CreateHeaderResponse(document.Header);
                l_response.Header.HeaderResponseMessage = new HeaderResponseMessage()
                {
                    Code = 101,
                    Information = MessageHolder.Instance.GetMessage(IntegrationInterface.XmlSchemas.MessageEnum.MessageError.MessageIncorectPassword)
                };
                _loggerHelper.WriteLog(l_response);
                return l_response;
            }

            var l_actionHelper = new ActionHelper<SessionInitialiazationIn, SessionInitialiazationOut>();
            // Context data is set from the login, because no session exists yet at this point.
            SetContextDataHelper.Set(document.Login);

            // The session is created under the id supplied by the client. The false argument,
            // unlike the true used in KeepAlive and Close, presumably skips the session check,
            // since the session does not exist yet.
            return l_actionHelper.Execute(document, (param) =>
            {
                _sessionClient.Create(document.Header.Session, document.Login);
            }, false);
        }

        public SessionKeepAliveOut SessionKeepAlive(SessionKeepAliveIn document)
        {
            var actionHelper = new ActionHelper<SessionKeepAliveIn, SessionKeepAliveOut>();
            return actionHelper.Execute(document, (param) =>
            {
                _sessionClient.KeepAlive(document.Header.Session);
            }, true);
        }

        public SessionCloseOut SessionClose(SessionCloseIn document)
        {
            var actionHelper = new ActionHelper<SessionCloseIn, SessionCloseOut>();
            return actionHelper.Execute(document, (param) =>
            {
                _sessionClient.Remove(document.Header.Session);
            }, true);
        }

        /// <summary>
        /// Подписка на изменение состояния перимерта
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        public SubscribePerimeterChangedOut SubscribePerimeterChanged(SubscribePerimeterChangedIn document)
        {
            var l_response = new SubscribePerimeterChangedOut();
            // Only the session is validated here; nothing is subscribed, and a valid session gets
            // an empty response.
            if (!IntegrationHelper.CheckSession(document.Header.Session, l_response))
            {
                return l_response;
            }

            return l_response;
        }

        /// <summary>
        /// Отписка от событий перимерта
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        public UnsubscribePerimeterChangedOut UnsubscribePerimeterChanged(UnsubscribePerimeterChangedIn document)
        {
            var l_response = new UnsubscribePerimeterChangedOut();
            // Only the session is validated here; no unsubscribe happens.
            if (!IntegrationHelper.CheckSession(document.Header.Session, l_response))
            {
                return l_response;
            }

            return l_response;
        }

        /// <summary>
        /// Сделать снимок
        /// </summary>                
        /// <returns></returns> 
        public SnapshotDoOut SnapshotDo(SnapshotDoIn document)
        {
            var l_response = new SnapshotDoOut();
            if (!IntegrationHelper.CheckSession(document.Header.Session, l_response))
            {
                return l_response;
            }

            // A new empty response is returned on success, rather than l_response.
            return new SnapshotDoOut();
        }

        /// <summary>
        /// Получить последний снимок
        /// </summary>                
        /// <returns></returns> 
        public SnapshotImageOut GetSnapshotImage(SnapshotImageIn document)
        {
            var l_response = new SnapshotImageOut();
            if (!IntegrationHelper.CheckSession(document.Header.Session, l_response))
            {
                return l_response;
            }

            // A new empty response is returned on success; no image is filled in.
            return new SnapshotImageOut();
        }
    }
}
