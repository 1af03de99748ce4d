namespace GARVOLIX.MarshalObjects.Wcf
{
    /// <summary>
    /// Константы с именам сервисов, которые необходимы для использования регистрации в Wcf. 
    /// Данные константы необходимы, чтобы иметь единую префиксацию при вызове сервисов в wcf
    /// </summary>
    public class NetworkConstants
    {
        /// <summary>
        /// Each value is the field name written out again as a literal, so renaming a field with a
        /// refactoring tool leaves the string unchanged, along with any address built from it.
        /// </summary>
        public const string ProcessDispatcher = "ProcessDispatcher";
        public const string UdpServerNetwork = "UdpServerNetwork";
        public const string ServerNetwork = "ServerNetwork";
        public const string DeviceFacade = "DeviceFacade";
        public const string SurvGridFacade = "SurvGridFacade";
        public const string DataStreaming = "DataStreaming";
        public const string UserFacade = "UserFacade";
        public const string RoleFacade = "RoleFacade";
        public const string AuthorizationManagerFacade = "AuthorizationManagerFacade";
        public const string ScheduleFacade = "ScheduleFacade";
        public const string ChannelFacade = "ChannelFacade";
        public const string ArchiveEventFacade = "ArchiveEventFacade";
        public const string RecordFilesFacade = "RecordFilesFacade";
        public const string ServerParam = "ServerParam";
        public const string FolderBrowserFacade = "FolderBrowserFacade";
        public const string ArchiveSettingsFacade = "ArchiveSettingsFacade";
        public const string RecordFolderFacade = "RecordFolderFacade";
        public const string SnapshotSettingsFacade = "SnapshotSettingsFacade";
        public const string StreamsSettingsFacade = "StreamsSettingsFacade";
        public const string AlarmRuleFacade = "AlarmRuleFacade";
        public const string AlarmTemplateFacade = "AlarmTemplateFacade";
        public const string AlarmTemplateTriggerFacade = "AlarmTemplateTriggerFacade";
        public const string SystemLogsFacade = "SystemLogsFacade";
        public const string ApplicationSettingsFacade = "ApplicationSettingsFacade";
        /// <summary>
        /// The value matches the field name letter for letter, so lookups must use this exact
        /// spelling as it stands.
        /// </summary>
        public const string TranslatorArchiveSevice = "TranslatorArchiveSevice";
        public const string PtzFacade = "PtzFacade";
        public const string DeviceSettingsFacade = "DeviceSettingsFacade";
        public const string WindowPropertiesFacade = "WindowPropertiesFacade";
        public const string ConfigSystemFacade = "ConfigSystemFacade";
        public const string ConfigServerFacade = "ConfigServerFacade";
        public const string ConfigWindowFacade = "ConfigWindowFacade";
        public const string ConfigUserWindowFacade = "ConfigUserWindowFacade";
        public const string AutoLoginClientFacade = "AutoLoginClientFacade";
        public const string RetranslatorFacade = "RetranslatorFacade";
        public const string CustomSettingsFacade = "CustomSettingsFacade";
        public const string GroupTemplatesFacade = "GroupTemplatesFacade";
        public const string SyncCommandFacade = "SyncCommandFacade";
    }
}
