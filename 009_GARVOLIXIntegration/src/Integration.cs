/*
 * Implements the IIntegration WCF contract, where each public operation takes a request document
 * and returns the matching response document. SessionInitialiazation checks the login and password
 * itself and then registers the session id from the request header with _sessionClient.
 * SessionKeepAlive and SessionClose refresh and remove that same id. Most other operations pass
 * the document to ActionHelper.Execute together with the same-named method of _serviceIntegration,
 * so their shared handling sits in one place. The perimeter-subscription and snapshot operations
 * instead build their responses directly and call only IntegrationHelper.CheckSession.
 */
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
using GARVOLIX.IntegrationInterface.XmlSchemas.Alarm;
using GARVOLIX.IntegrationInterface.XmlSchemas.Common;
using GARVOLIX.IntegrationInterface.XmlSchemas.Operator;
using GARVOLIX.IntegrationInterface.XmlSchemas.Perimeter;
using GARVOLIX.IntegrationInterface.XmlSchemas.RecordFile;
using GARVOLIX.IntegrationInterface.XmlSchemas.Video;
using GARVOLIX.Integration.WCF;
using GARVOLIX.Task.Core;
using GARVOLIX.Task.Core.Wcf;
using GARVOLIX.TaskServer;
using GARVOLIX.TaskServer.Core.NodePerimeter;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.Integration
{
    /// <summary>
    /// WCF creates one Integration instance per client session and, with ConcurrencyMode.Single,
    /// runs that instance's calls one at a time, so per-instance state is never touched by two
    /// calls of the same session at once. Service and ServiceBehavior both carry these instance and
    /// concurrency settings, so change them together. ServiceBehavior's Name comes from
    /// NetworkConstants.Integration.
    /// </summary>
    [CallContextMethod]
    [Service(InstanceContextMode = InstanceContextMode.PerSession, ConcurrencyMode = ConcurrencyMode.Single)]
    [ServiceBehavior(Name = NetworkConstants.Integration, InstanceContextMode = InstanceContextMode.PerSession, ConcurrencyMode = ConcurrencyMode.Single)]
    [NetTcpClientWindowsSecurityServiceBehavior]
    [HttpClientWindowsSecurityServiceBehavior]
    [GZipMessageEncoderBehavior]
    public class Integration : IntegrationBase, IIntegration
    {
        /// <summary>
        /// Opens a session for the login in the request. Credentials are checked directly, before
        /// ActionHelper is involved, so a wrong login or password never reaches _sessionClient.
        /// </summary>
        public SessionInitialiazationOut SessionInitialiazation(SessionInitialiazationIn document)
        {
            // CheckUser gets the login and password exactly as sent in the request. A false result
            // leads to the same code 101 response whichever of the two fields is wrong.
            if (!IntegrationSupport.Helpers.AutorizationHelper.CheckUser(document.Login, document.Password))
            {
                // The failure response is built by hand: its header is derived from the request
                // header, and code 101 is attached with the incorrect-password text from
                // MessageHolder.
                SessionInitialiazationOut l_response = new SessionInitialiazationOut();
                l_response.Header = IntegrationHelper.CreateHeaderResponse(document.Header);
                l_response.Header.HeaderResponseMessage = new HeaderResponseMessage()
                {
                    Code = 101,
                    Information = MessageHolder.Instance.GetMessage(IntegrationInterface.XmlSchemas.MessageEnum.MessageError.MessageIncorectPassword)
                };
                // This path logs the response itself because it returns without going through
                // ActionHelper.
                _loggerHelper.WriteLog(l_response);
                return l_response;
            }

            var l_actionHelper = new ActionHelper<SessionInitialiazationIn, SessionInitialiazationOut>();
            // The call context is set from the login, not from a session id as in the streaming
            // service, and it is set before Execute runs, so it is already in place while
            // _sessionClient.Create executes.
            SetContextDataHelper.Set(document.Login);

            // The last argument is false here. SessionKeepAlive and SessionClose, the two calls
            // that act on a session that already exists, pass true.
            return l_actionHelper.Execute(document, (param) =>
            {
                // Registers the session id taken from the request header under the login.
                // SessionKeepAlive, SessionClose and the other operations refer to the session by
                // that id.
                _sessionClient.Create(document.Header.Session, document.Login);
            }, false);
        }

        /// <summary>
        /// Refreshes an existing session. Only the session id in the header is sent, with no
        /// credentials.
        /// </summary>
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
                // Drops the session id in the header from _sessionClient.
                _sessionClient.Remove(document.Header.Session);
            }, true);
        }


        #region Операции через ServiceIntegration

        // Each operation checks the session, sets the call context and takes its response from
        // the matching ServiceIntegration method, with codes and texts set by ActionHelper.
        public ServerListOut GetServerList(ServerListIn document)
        {
            var actionHelper = new ActionHelper<ServerListIn, ServerListOut>();
            // The method group is passed as the action, so the request document goes to
            // _serviceIntegration.GetServerList through ActionHelper instead of being called here
            // directly.
            return actionHelper.Execute(document, _serviceIntegration.GetServerList);
        }

        public ServerPollOut ServerPoll(ServerPollIn document)
        {
            var actionHelper = new ActionHelper<ServerPollIn, ServerPollOut>();
            return actionHelper.Execute(document, _serviceIntegration.ServerPoll);
        }

        public PerimeterOut GetPerimeter(PerimeterIn document)
        {
            var actionHelper = new ActionHelper<PerimeterIn, PerimeterOut>();
            return actionHelper.Execute(document, _serviceIntegration.GetPerimeter);
        }

        public VideoRecordStartOut VideoRecordStart(VideoRecordStartIn document)
        {
            var actionHelper = new ActionHelper<VideoRecordStartIn, VideoRecordStartOut>();
            return actionHelper.Execute(document, _serviceIntegration.VideoRecordStart);
        }

        public VideoRecordStopOut VideoRecordStop(VideoRecordStopIn document)
        {
            var actionHelper = new ActionHelper<VideoRecordStopIn, VideoRecordStopOut>();
            return actionHelper.Execute(document, _serviceIntegration.VideoRecordStop);
        }

        /// <summary>
        /// Returns the file inside a response document. IntegrationVideoStreaming.GetVideoFile
        /// serves the streamed form of the same request.
        /// </summary>
        public VideoFileOut GetVideoFile(VideoFileIn document)
        {
            var actionHelper = new ActionHelper<VideoFileIn, VideoFileOut>();
            return actionHelper.Execute(document, _serviceIntegration.GetVideoFile);
        }

        public PtzPresetOut SetPtzPreset(PtzPresetIn document)
        {
            var actionHelper = new ActionHelper<PtzPresetIn, PtzPresetOut>();
            return actionHelper.Execute(document, _serviceIntegration.SetPtzPreset);
        }

        public PtzTemplateBypassStartOut PtzTemplateBypassStart(PtzTemplateBypassStartIn document)
        {
            var actionHelper = new ActionHelper<PtzTemplateBypassStartIn, PtzTemplateBypassStartOut>();
            return actionHelper.Execute(document, _serviceIntegration.PtzTemplateBypassStart);
        }

        public PtzTemplateBypassStopOut PtzTemplateBypassStop(PtzTemplateBypassStopIn document)
        {
            var actionHelper = new ActionHelper<PtzTemplateBypassStopIn, PtzTemplateBypassStopOut>();
            return actionHelper.Execute(document, _serviceIntegration.PtzTemplateBypassStop);
        }

        public AlarmRulesOut GetAlarmRules(AlarmRulesIn document)
        {
            var actionHelper = new ActionHelper<AlarmRulesIn, AlarmRulesOut>();
            return actionHelper.Execute(document, _serviceIntegration.GetAlarmRules);
        }

        public AlarmRuleExecuteOut AlarmRuleExecute(AlarmRuleExecuteIn document)
        {
            var actionHelper = new ActionHelper<AlarmRuleExecuteIn, AlarmRuleExecuteOut>();
            return actionHelper.Execute(document, _serviceIntegration.AlarmRuleExecute);
        }

        public AlarmRuleExecuteWithTimeoutOut AlarmRuleExecuteWithTimeout(AlarmRuleExecuteWithTimeoutIn document)
        {
            var actionHelper = new ActionHelper<AlarmRuleExecuteWithTimeoutIn, AlarmRuleExecuteWithTimeoutOut>();
            return actionHelper.Execute(document, _serviceIntegration.AlarmRuleExecuteWithTimeout);
        }

        public AlarmRuleStopExecutionOut AlarmRuleStopExecution(AlarmRuleStopExecutionIn document)
        {
            var actionHelper = new ActionHelper<AlarmRuleStopExecutionIn, AlarmRuleStopExecutionOut>();
            return actionHelper.Execute(document, _serviceIntegration.AlarmRuleStopExecution);
        }

        public AlarmRuleCheckExistOut AlarmRuleCheckExist(AlarmRuleCheckExistIn document)
        {
            var actionHelper = new ActionHelper<AlarmRuleCheckExistIn, AlarmRuleCheckExistOut>();
            return actionHelper.Execute(document, _serviceIntegration.AlarmRuleCheckExist);
        }

        /// <summary>
        /// The contract name VideoStreamingStart maps to StartStreaming on _serviceIntegration, and
        /// VideoRtspStreamingStart below maps to RtspStartStreaming. Every other operation in this
        /// region calls the method with its own name.
        /// </summary>
        public ChannelStreamingStartOut VideoStreamingStart(ChannelStreamingStartIn document)
        {
            var actionHelper = new ActionHelper<ChannelStreamingStartIn, ChannelStreamingStartOut>();
            return actionHelper.Execute(document, _serviceIntegration.StartStreaming);
        }

        public ChannelRtspStreamingStartOut VideoRtspStreamingStart(ChannelRtspStreamingStartIn document)
        {
            var actionHelper = new ActionHelper<ChannelRtspStreamingStartIn, ChannelRtspStreamingStartOut>();
            return actionHelper.Execute(document, _serviceIntegration.RtspStartStreaming);
        }

        public AlarmSetChannelOut AlarmSetChannel(AlarmSetChannelIn document)
        {
            var actionHelper = new ActionHelper<AlarmSetChannelIn, AlarmSetChannelOut>();
            return actionHelper.Execute(document, _serviceIntegration.AlarmSetChannel);
        }

        public AlarmDisableChannelOut AlarmDisableChannel(AlarmDisableChannelIn document)
        {
            var actionHelper = new ActionHelper<AlarmDisableChannelIn, AlarmDisableChannelOut>();
            return actionHelper.Execute(document, _serviceIntegration.AlarmDisableChannel);
        }

        public ClientListOut GetClientList(ClientListIn document)
        {
            var actionHelper = new ActionHelper<ClientListIn, ClientListOut>();
            return actionHelper.Execute(document, _serviceIntegration.GetClientList);
        }

        public LoginListOut GetLoginList(LoginListIn document)
        {
            var actionHelper = new ActionHelper<LoginListIn, LoginListOut>();
            return actionHelper.Execute(document, _serviceIntegration.GetLoginList);
        }

        public WindowListOut GetWindowList(WindowListIn document)
        {
            var actionHelper = new ActionHelper<WindowListIn, WindowListOut>();
            return actionHelper.Execute(document, _serviceIntegration.GetWindowList);
        }

        public OpenWindowOut OpenWindow(OpenWindowIn document)
        {
            var actionHelper = new ActionHelper<OpenWindowIn, OpenWindowOut>();
            return actionHelper.Execute(document, _serviceIntegration.OpenWindow);
        }

        /// <summary>
        /// These are the document-based archive fragment operations. Their streamed counterparts
        /// are in IntegrationVideoStreaming and call the ...Streaming... methods of
        /// _serviceIntegration.
        /// </summary>
        public ChannelVideoFragmentFromLocalArchiveOut GetChannelVideoFragmentFromLocalArchive(ChannelVideoFragmentFromLocalArchiveIn document)
        {
            var actionHelper = new ActionHelper<ChannelVideoFragmentFromLocalArchiveIn, ChannelVideoFragmentFromLocalArchiveOut>();
            return actionHelper.Execute(document, _serviceIntegration.GetChannelVideoFragmentFromLocalArchive);
        }

        public ChannelVideoFragmentFromDeviceArchiveOut GetChannelVideoFragmentFromDeviceArchive(ChannelVideoFragmentFromDeviceArchiveIn document)
        {
            var actionHelper = new ActionHelper<ChannelVideoFragmentFromDeviceArchiveIn, ChannelVideoFragmentFromDeviceArchiveOut>();
            return actionHelper.Execute(document, _serviceIntegration.GetChannelVideoFragmentFromDeviceArchive);
        }

        public AlarmRuleSetActiveOut AlarmRuleSetActive(AlarmRuleSetActiveIn document)
        {
            var actionHelper = new ActionHelper<AlarmRuleSetActiveIn, AlarmRuleSetActiveOut>();
            return actionHelper.Execute(document, _serviceIntegration.AlarmRuleSetActive);
        }

        public RecordFilesFromLocalArchiveOut GetRecordFilesFromLocalArchive(RecordFilesFromLocalArchiveIn document)
        {
            var actionHelper = new ActionHelper<RecordFilesFromLocalArchiveIn, RecordFilesFromLocalArchiveOut>();
            return actionHelper.Execute(document, _serviceIntegration.GetRecordFilesFromLocalArchive);
        }

        public RecordFilesFromDeviceArchiveOut GetRecordFilesFromDeviceArchive(RecordFilesFromDeviceArchiveIn document)
        {
            var actionHelper = new ActionHelper<RecordFilesFromDeviceArchiveIn, RecordFilesFromDeviceArchiveOut>();
            return actionHelper.Execute(document, _serviceIntegration.GetRecordFilesFromDeviceArchive);
        }

        #endregion

        /// <summary>
        /// Подписка на изменение состояния перимерта
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        public SubscribePerimeterChangedOut SubscribePerimeterChanged(SubscribePerimeterChangedIn document)
        {
            // Only the session check runs here. On a valid session the response is returned as
            // CheckSession left it, and this method records no subscription itself.
            var l_response = new SubscribePerimeterChangedOut();
            // l_response is handed to CheckSession and returned on both branches, so whatever
            // CheckSession sets on it reaches the caller.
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
            // Same shape as SubscribePerimeterChanged: a session check and the same response
            // object returned on both branches.
            var l_response = new UnsubscribePerimeterChangedOut();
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

            // On a valid session a new SnapshotDoOut is returned rather than l_response, so the
            // caller gets an object untouched by CheckSession.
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

            // As in SnapshotDo, success returns a new object instead of the one passed to
            // CheckSession.
            return new SnapshotImageOut();
        }
    }
}
