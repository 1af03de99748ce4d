/*
 * Hands out WCF client contracts for the server facades, building a new one on each call and
 * binding it to either the caller's ServerMetadata or the main server. The main server is held
 * only as an id that is set once and cleared by ResetMainServer; GetServerMetadata turns it into
 * metadata through ServerHolder each time a facade is requested. Calls that omit ServerMetadata
 * therefore need MainServerId to be set first, or they throw BusinessLogicException before any
 * contract exists.
 */
using GARVOLIX.TaskServer.Interface.Interfaces;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.Task.Core.NodeBase.Base;
using GARVOLIX.Exceptions;


namespace GARVOLIX.Client.Wcf
{
    /// <summary>
    ///  Класс управления обращением к фасадам
    /// </summary>
    public static class ProcessManager
    {
        #region private fields

        /// <summary>
        /// Id of the server used when no ServerMetadata is given; null means none has been chosen
        /// yet.
        /// </summary>
        private static string _mainServerId = null;
        #endregion

        #region public properties
        /// <summary>
        /// Write-once: only the first non-null assignment after start or after ResetMainServer
        /// takes effect. Setting "A" and then "B" leaves "A"; assigning null leaves the field null,
        /// so a later value still sticks.
        /// </summary>
        public static string MainServerId { set { if (_mainServerId == null) _mainServerId = value; } }
        #endregion

        #region public methods
        #region facades

        /// <summary>
        /// Each factory here builds a new contract and caches nothing, so callers get a fresh
        /// client every time; sm, when given, overrides the main server for that one contract only.
        /// </summary>
        public static IDeviceFacade GetDeviceFacade(ServerMetadata sm = null)
        {
            // clPerimeter.Remove calls this without sm, so it relies on the main server being set.
            return new DeviceFacadeClientContract(GetServerMetadata(sm));
        }
        public static ISurvGridFacade GetSurvGridFacade(ServerMetadata sm = null)
        {
            return new SurvGridFacadeClientContract(GetServerMetadata(sm));
        }

        public static IAlarmRuleFacade GetAlarmRuleFacade(ServerMetadata sm = null)
        {
            return new AlarmRuleFacadeClientContract(GetServerMetadata(sm));
        }

        public static IAlarmTemplateFacade GetAlarmTemplateFacade(ServerMetadata sm = null)
        {
            return new AlarmTemplateFacadeClientContract(GetServerMetadata(sm));
        }

        public static IAlarmTemplateTriggerFacade GetAlarmTemplateTriggerFacade(ServerMetadata sm = null)
        {
            return new AlarmTemplateTriggerFacadeClientContract(GetServerMetadata(sm));
        }

        public static IScheduleFacade GetScheduleFacade(ServerMetadata sm = null)
        {
            return new ScheduleFacadeClientContract(GetServerMetadata(sm));
        }

        public static IUserFacade GetUserFacade(ServerMetadata sm = null)
        {
            return new UserFacadeClientContract(GetServerMetadata(sm));
        }

        public static IRoleFacade GetRoleFacade(ServerMetadata sm = null)
        {
            return new RoleFacadeClientContract(GetServerMetadata(sm));
        }

        public static IAuthorizationManagerFacade GetAuthorizationManagerFacade(ServerMetadata sm = null)
        {
            return new AuthorizationManagerFacadeClientContract(GetServerMetadata(sm));
        }

        public static IChannelFacade GetChannelFacade(ServerMetadata sm = null)
        {
            return new ChannelFacadeClientContract(GetServerMetadata(sm));
        }

        public static IArchiveEventFacade GetArchiveEventFacade(ServerMetadata sm = null)
        {
            return new ArchiveEventFacadeClientContract(GetServerMetadata(sm));
        }

        public static IRecordFilesFacade GetRecordFilesFacade(ServerMetadata sm = null)
        {
            return new RecordFilesFacadeClientContract(GetServerMetadata(sm));
        }

        public static IFolderBrowserFacade GetFolderBrowserFacade(ServerMetadata sm = null)
        {
            return new FolderBrowserFacadeClientContract(GetServerMetadata(sm));
        }

        public static IArchiveSettingsFacade GetArchiveSettingsFacade(ServerMetadata sm = null)
        {
            return new ArchiveSettingsFacadeClientContract(GetServerMetadata(sm));
        }

        public static IRecordFolderFacade GetRecordFolderFacade(ServerMetadata sm = null)
        {
            return new RecordFolderFacadeClientContract(GetServerMetadata(sm));
        }

        public static IStreamsSettingsFacade GetStreamsSettingsFacade(ServerMetadata sm = null)
        {
            return new StreamsSettingsFacadeClientContract(GetServerMetadata(sm));
        }

        public static ISystemLogFacade GetSystemLogsFacade(ServerMetadata sm = null)
        {
            return new SystemLogsFacadeClientContract(GetServerMetadata(sm));
        }

        public static IPtzFacade GetPtzFacade(ServerMetadata sm = null)
        {
            return new PtzFacadeClientContract(GetServerMetadata(sm));
        }

        public static ISettingsFacade GetSettingsFacade(ServerMetadata sm = null)
        {
            return new SettingsFacadeClientContract(GetServerMetadata(sm));
        }
        public static IWindowPropertiesFacade GetWindowProperties(ServerMetadata sm = null)
        {
            return new WindowPropertiesFacadeClientContract(GetServerMetadata(sm));
        }

        public static IConfigSystemFacade GetConfigSystemFacade(ServerMetadata sm = null)
        {
            return new ConfigSystemFacadeClientContract(GetServerMetadata(sm));
        }
        public static IConfigServerFacade GetConfigServerFacade(ServerMetadata sm = null)
        {
            return new ConfigServerFacadeClientContract(GetServerMetadata(sm));
        }

        public static IConfigWindowFacade GetConfigWindowFacade(ServerMetadata sm = null)
        {
            return new ConfigWindowFacadeClientContract(GetServerMetadata(sm));
        }

        public static IConfigUserWindowFacade GetConfigUserWindowFacade(ServerMetadata sm = null)
        {
            return new ConfigUserWindowFacadeClientContract(GetServerMetadata(sm));
        }

        public static IAutoLoginClientFacade GetAutoLoginClientFacade(ServerMetadata sm = null)
        {
            // The auto-login contract is created with buffered transfer mode.
            return new AutoLoginClientFacadeClientContract(GetServerMetadata(sm));
        }

        public static IRetranslatorFacade GetRetranslatorFacade(ServerMetadata sm = null)
        {
            return new RetranslatorFacadeClientContract(GetServerMetadata(sm));
        }

        public static ICustomSettingFacade GetCustomSettingFacade(ServerMetadata sm = null)
        {
            return new CustomSettingFacadeClientContract(GetServerMetadata(sm));
        }

        public static IGroupTemplatesFacade GetGroupTemplatesFacade(ServerMetadata sm = null)
        {
            return new GroupTemlpateFacadeClientContract(GetServerMetadata(sm));
        }

        public static ISyncCommandFacade GetSyncCommandFacade(ServerMetadata sm = null)
        {
            // Builds the sync command contract for the chosen server, which reads the last
            // successful command, server info and count.
            return new SyncCommandClientContract(GetServerMetadata(sm));
        }
        #endregion

       
        /// <summary>
        /// Clears the main server so the next MainServerId assignment is accepted; until then,
        /// factory calls without ServerMetadata throw.
        /// </summary>
        public static void ResetMainServer()
        {
            _mainServerId = null;
        }
        #endregion

        #region private methods
        /// <summary>
        /// Resolves the target server for a factory: an explicit sm takes precedence, otherwise the
        /// main server id is looked up in ServerHolder.
        /// </summary>
        private static ServerMetadata GetServerMetadata(ServerMetadata sm)
        {
            // Both missing means there is no server to address, so the request fails before any
            // contract is built.
            if (_mainServerId == null && sm == null)
            {
                throw new BusinessLogicException(Resource.ProcessManager_ServerNotExist);
            }
            if (sm == null)
            {
                // Looked up on each call, so whatever ServerHolder holds for this id at that
                // moment is used.
                return ServerHolder.Instance.Get(_mainServerId);
            }
            // sm is returned as given, even when a main server is also set.
            return sm;
        }
        #endregion

    }
}
