namespace GARVOLIX.TaskServer {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class TaskServerResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal TaskServerResources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GARVOLIX.TaskServer.TaskServerResources", typeof(TaskServerResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   подстановок ресурса, использующих этот класс ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AccountNotExist {
            get {
                return ResourceManager.GetString("AccountNotExist", resourceCulture);
            }
        }
        
        internal static string AlarmRuleImp_ChannelExistSetSecurity {
            get {
                return ResourceManager.GetString("AlarmRuleImp_ChannelExistSetSecurity", resourceCulture);
            }
        }
        
        internal static string AlarmRuleImp_ChannelSecurityNotExist {
            get {
                return ResourceManager.GetString("AlarmRuleImp_ChannelSecurityNotExist", resourceCulture);
            }
        }
        
        internal static string AlarmService_SubscribeToDevice {
            get {
                return ResourceManager.GetString("AlarmService_SubscribeToDevice", resourceCulture);
            }
        }
        
        internal static string AlarmService_UnSubscribeToDevice {
            get {
                return ResourceManager.GetString("AlarmService_UnSubscribeToDevice", resourceCulture);
            }
        }
        
        internal static string AlarmTemplateImp_TemplateNotUniqueName {
            get {
                return ResourceManager.GetString("AlarmTemplateImp_TemplateNotUniqueName", resourceCulture);
            }
        }
        
        internal static string AllRecordFoldersNotAccessible {
            get {
                return ResourceManager.GetString("AllRecordFoldersNotAccessible", resourceCulture);
            }
        }
        
        internal static string AnonymousUserName {
            get {
                return ResourceManager.GetString("AnonymousUserName", resourceCulture);
            }
        }
        
        internal static string ArchiveManager_RestoreRecordFiles_CouldntRenameFileError {
            get {
                return ResourceManager.GetString("ArchiveManager_RestoreRecordFiles_CouldntRenameFileError", resourceCulture);
            }
        }
        
        internal static string ArchivePackDirector_IOException {
            get {
                return ResourceManager.GetString("ArchivePackDirector_IOException", resourceCulture);
            }
        }
        
        internal static string ArchivePackDirector_UnauthorizedAccessException {
            get {
                return ResourceManager.GetString("ArchivePackDirector_UnauthorizedAccessException", resourceCulture);
            }
        }
        
        internal static string AutoLoginClientImp_RegisteredClientConfigNotFound {
            get {
                return ResourceManager.GetString("AutoLoginClientImp_RegisteredClientConfigNotFound", resourceCulture);
            }
        }
        
        internal static string BuisnessLogicBaseImp_EntityIsNull {
            get {
                return ResourceManager.GetString("BuisnessLogicBaseImp_EntityIsNull", resourceCulture);
            }
        }
        
        internal static string BuisnessLogicBaseImp_RepositoryIsNull {
            get {
                return ResourceManager.GetString("BuisnessLogicBaseImp_RepositoryIsNull", resourceCulture);
            }
        }
        
        internal static string BuisnessLogicBaseImp_ValidatorIsNull {
            get {
                return ResourceManager.GetString("BuisnessLogicBaseImp_ValidatorIsNull", resourceCulture);
            }
        }
        
        internal static string ChannelNameFormat {
            get {
                return ResourceManager.GetString("ChannelNameFormat", resourceCulture);
            }
        }
        
        internal static string ChannelNotFound {
            get {
                return ResourceManager.GetString("ChannelNotFound", resourceCulture);
            }
        }
        
        internal static string CheckDbNeedsClearing {
            get {
                return ResourceManager.GetString("CheckDbNeedsClearing", resourceCulture);
            }
        }
        
        internal static string CheckPasswordFail {
            get {
                return ResourceManager.GetString("CheckPasswordFail", resourceCulture);
            }
        }
        
        internal static string CommonAlarmRuleImp__NotUniqueName {
            get {
                return ResourceManager.GetString("CommonAlarmRuleImp__NotUniqueName", resourceCulture);
            }
        }
        
        internal static string CommonAlarmRuleImp_AlarmNotFoundById {
            get {
                return ResourceManager.GetString("CommonAlarmRuleImp_AlarmNotFoundById", resourceCulture);
            }
        }
        
        internal static string CommonAlarmRuleImp_NotExistTypeRule {
            get {
                return ResourceManager.GetString("CommonAlarmRuleImp_NotExistTypeRule", resourceCulture);
            }
        }
        
        internal static string ConfigSystemImp_CheckManualAddServer_EndpointNotFoundError {
            get {
                return ResourceManager.GetString("ConfigSystemImp_CheckManualAddServer_EndpointNotFoundError", resourceCulture);
            }
        }
        
        internal static string ConfigSystemImp_CheckManualAddServer_Error {
            get {
                return ResourceManager.GetString("ConfigSystemImp_CheckManualAddServer_Error", resourceCulture);
            }
        }
        
        internal static string ConfigSystemImp_CheckManualAddServer_ExistInConfiguration {
            get {
                return ResourceManager.GetString("ConfigSystemImp_CheckManualAddServer_ExistInConfiguration", resourceCulture);
            }
        }
        
        internal static string ConfigSystemImp_CheckManualAddServer_InConfiguration {
            get {
                return ResourceManager.GetString("ConfigSystemImp_CheckManualAddServer_InConfiguration", resourceCulture);
            }
        }
        
        internal static string ConfigSystemImp_NotLoadedConfiguration {
            get {
                return ResourceManager.GetString("ConfigSystemImp_NotLoadedConfiguration", resourceCulture);
            }
        }
        
        internal static string ConfigWindowImp_DefaultSurvGrid {
            get {
                return ResourceManager.GetString("ConfigWindowImp_DefaultSurvGrid", resourceCulture);
            }
        }
        
        internal static string ContainerRegistered {
            get {
                return ResourceManager.GetString("ContainerRegistered", resourceCulture);
            }
        }
        
        internal static string DefaultFolderManager_ErrorCreateDirectory {
            get {
                return ResourceManager.GetString("DefaultFolderManager_ErrorCreateDirectory", resourceCulture);
            }
        }
        
        internal static string DefaultFolderManager_ErrorInsufficientlySpace {
            get {
                return ResourceManager.GetString("DefaultFolderManager_ErrorInsufficientlySpace", resourceCulture);
            }
        }
        
        internal static string Device_NotDeleteForeignKey {
            get {
                return ResourceManager.GetString("Device_NotDeleteForeignKey", resourceCulture);
            }
        }
        
        internal static string DeviceAddOneTaskServerHandler_ChangeRtspToSdkMessage {
            get {
                return ResourceManager.GetString("DeviceAddOneTaskServerHandler_ChangeRtspToSdkMessage", resourceCulture);
            }
        }
        
        internal static string DeviceAddOneTaskServerHandler_DomainNameCannotBeEmpty {
            get {
                return ResourceManager.GetString("DeviceAddOneTaskServerHandler_DomainNameCannotBeEmpty", resourceCulture);
            }
        }
        
        internal static string DeviceAddOneTaskServerHandler_NeedChangeRtspToSdkMessage {
            get {
                return ResourceManager.GetString("DeviceAddOneTaskServerHandler_NeedChangeRtspToSdkMessage", resourceCulture);
            }
        }
        
        internal static string DeviceSearch_DeviceNotFound {
            get {
                return ResourceManager.GetString("DeviceSearch_DeviceNotFound", resourceCulture);
            }
        }
        
        internal static string DirectoryNotFound {
            get {
                return ResourceManager.GetString("DirectoryNotFound", resourceCulture);
            }
        }
        
        internal static string DownloadedLostConnectionException_Message {
            get {
                return ResourceManager.GetString("DownloadedLostConnectionException_Message", resourceCulture);
            }
        }
        
        internal static string ErrorDeleteFile {
            get {
                return ResourceManager.GetString("ErrorDeleteFile", resourceCulture);
            }
        }
        
        internal static string ErrorFrameRecord {
            get {
                return ResourceManager.GetString("ErrorFrameRecord", resourceCulture);
            }
        }
        
        internal static string ErrorGettingStreamParameters {
            get {
                return ResourceManager.GetString("ErrorGettingStreamParameters", resourceCulture);
            }
        }
        
        internal static string ErrorPackageRecord {
            get {
                return ResourceManager.GetString("ErrorPackageRecord", resourceCulture);
            }
        }
        
        internal static string ErrorReserve {
            get {
                return ResourceManager.GetString("ErrorReserve", resourceCulture);
            }
        }
        
        internal static string ErrorStoppingPackageRecord {
            get {
                return ResourceManager.GetString("ErrorStoppingPackageRecord", resourceCulture);
            }
        }
        
        internal static string Export_NotFiles {
            get {
                return ResourceManager.GetString("Export_NotFiles", resourceCulture);
            }
        }
        
        internal static string FileSystemHelper_UnauthorizedAccessException {
            get {
                return ResourceManager.GetString("FileSystemHelper_UnauthorizedAccessException", resourceCulture);
            }
        }
        
        internal static string GridManager_DefaultSurvGridNotFound {
            get {
                return ResourceManager.GetString("GridManager_DefaultSurvGridNotFound", resourceCulture);
            }
        }
        
        internal static string GridManager_NewSurvName {
            get {
                return ResourceManager.GetString("GridManager_NewSurvName", resourceCulture);
            }
        }
        
        internal static string ImpossibleWriteDataToFile {
            get {
                return ResourceManager.GetString("ImpossibleWriteDataToFile", resourceCulture);
            }
        }
        
        internal static string ManualAdd_AlarmInputsNotMatch {
            get {
                return ResourceManager.GetString("ManualAdd_AlarmInputsNotMatch", resourceCulture);
            }
        }
        
        internal static string ManualAdd_AlarmOutputsNotMatch {
            get {
                return ResourceManager.GetString("ManualAdd_AlarmOutputsNotMatch", resourceCulture);
            }
        }
        
        internal static string ManualAdd_ChannelsNotMatch {
            get {
                return ResourceManager.GetString("ManualAdd_ChannelsNotMatch", resourceCulture);
            }
        }
        
        internal static string ManualAdd_DeviceNameRequired {
            get {
                return ResourceManager.GetString("ManualAdd_DeviceNameRequired", resourceCulture);
            }
        }
        
        internal static string ManualAdd_DomainNameIsWrong {
            get {
                return ResourceManager.GetString("ManualAdd_DomainNameIsWrong", resourceCulture);
            }
        }
        
        internal static string NotValidArgumentValue {
            get {
                return ResourceManager.GetString("NotValidArgumentValue", resourceCulture);
            }
        }
        
        internal static string OperationNotSupported {
            get {
                return ResourceManager.GetString("OperationNotSupported", resourceCulture);
            }
        }
        
        internal static string OperatorRoleName {
            get {
                return ResourceManager.GetString("OperatorRoleName", resourceCulture);
            }
        }
        
        internal static string PackingNotFoundException_Message {
            get {
                return ResourceManager.GetString("PackingNotFoundException_Message", resourceCulture);
            }
        }
        
        internal static string PerimeterImp_DeviceManager_DeviceNotFounded {
            get {
                return ResourceManager.GetString("PerimeterImp_DeviceManager_DeviceNotFounded", resourceCulture);
            }
        }
        
        internal static string PerimeterImp_DeviceNotFounded {
            get {
                return ResourceManager.GetString("PerimeterImp_DeviceNotFounded", resourceCulture);
            }
        }
        
        internal static string RecordFolderImp_ArchiveFolderSameAsSnapshotDirectory {
            get {
                return ResourceManager.GetString("RecordFolderImp_ArchiveFolderSameAsSnapshotDirectory", resourceCulture);
            }
        }
        
        internal static string RecordFolderImp_ArchiveMaxSizeOverflowAvalableSpace {
            get {
                return ResourceManager.GetString("RecordFolderImp_ArchiveMaxSizeOverflowAvalableSpace", resourceCulture);
            }
        }
        
        internal static string RecordFolderImp_CheckFolderIsSubFolder {
            get {
                return ResourceManager.GetString("RecordFolderImp_CheckFolderIsSubFolder", resourceCulture);
            }
        }
        
        internal static string RecordFolderImp_ExcessOfNameLength {
            get {
                return ResourceManager.GetString("RecordFolderImp_ExcessOfNameLength", resourceCulture);
            }
        }
        
        internal static string RecordFolderImp_FolderAlreadyAdded {
            get {
                return ResourceManager.GetString("RecordFolderImp_FolderAlreadyAdded", resourceCulture);
            }
        }
        
        internal static string RecordFolderImp_FolderIsSubFolder {
            get {
                return ResourceManager.GetString("RecordFolderImp_FolderIsSubFolder", resourceCulture);
            }
        }
        
        internal static string RecordFolderImp_NotEnoughPrivileges {
            get {
                return ResourceManager.GetString("RecordFolderImp_NotEnoughPrivileges", resourceCulture);
            }
        }
        
        internal static string RecordFolderImp_NotExistForDelete {
            get {
                return ResourceManager.GetString("RecordFolderImp_NotExistForDelete", resourceCulture);
            }
        }
        
        internal static string RecordFolderImp_RecordFolderNotEmpty {
            get {
                return ResourceManager.GetString("RecordFolderImp_RecordFolderNotEmpty", resourceCulture);
            }
        }
        
        internal static string RecordFolderImp_RecordFolderSizeLargerThanQuota {
            get {
                return ResourceManager.GetString("RecordFolderImp_RecordFolderSizeLargerThanQuota", resourceCulture);
            }
        }
        
        internal static string RecordFolderImp_ReserveArchiveSpaceIsRecording {
            get {
                return ResourceManager.GetString("RecordFolderImp_ReserveArchiveSpaceIsRecording", resourceCulture);
            }
        }
        
        internal static string RegisterSyncManager {
            get {
                return ResourceManager.GetString("RegisterSyncManager", resourceCulture);
            }
        }
        
        internal static string RemoteServer_SaveFindError {
            get {
                return ResourceManager.GetString("RemoteServer_SaveFindError", resourceCulture);
            }
        }
        
        internal static string Role_NotDeleteForeignKey {
            get {
                return ResourceManager.GetString("Role_NotDeleteForeignKey", resourceCulture);
            }
        }
        
        internal static string RoleImp_NotAccessDeleteAdminRole {
            get {
                return ResourceManager.GetString("RoleImp_NotAccessDeleteAdminRole", resourceCulture);
            }
        }
        
        internal static string RoleNotExist {
            get {
                return ResourceManager.GetString("RoleNotExist", resourceCulture);
            }
        }
        
        internal static string Schedule_NotDeleteForeignKey {
            get {
                return ResourceManager.GetString("Schedule_NotDeleteForeignKey", resourceCulture);
            }
        }
        
        internal static string ScheduleImp_DefaultScheduleName {
            get {
                return ResourceManager.GetString("ScheduleImp_DefaultScheduleName", resourceCulture);
            }
        }
        
        internal static string ScheduleImp_HasChannelsIdsForScheduleId {
            get {
                return ResourceManager.GetString("ScheduleImp_HasChannelsIdsForScheduleId", resourceCulture);
            }
        }
        
        internal static string ScheduleImp_IsScheduleUsedInRules {
            get {
                return ResourceManager.GetString("ScheduleImp_IsScheduleUsedInRules", resourceCulture);
            }
        }
        
        internal static string ScheduleImp_NotUniqueName {
            get {
                return ResourceManager.GetString("ScheduleImp_NotUniqueName", resourceCulture);
            }
        }
        
        internal static string ServerAddress {
            get {
                return ResourceManager.GetString("ServerAddress", resourceCulture);
            }
        }
        
        internal static string ServerAppStarter_SystemConfigNotExist {
            get {
                return ResourceManager.GetString("ServerAppStarter_SystemConfigNotExist", resourceCulture);
            }
        }
        
        internal static string ServerStarted {
            get {
                return ResourceManager.GetString("ServerStarted", resourceCulture);
            }
        }
        
        internal static string ServerStarting {
            get {
                return ResourceManager.GetString("ServerStarting", resourceCulture);
            }
        }
        
        internal static string ServerStopped {
            get {
                return ResourceManager.GetString("ServerStopped", resourceCulture);
            }
        }
        
        internal static string ServerStopping {
            get {
                return ResourceManager.GetString("ServerStopping", resourceCulture);
            }
        }
        
        internal static string ShortPassword {
            get {
                return ResourceManager.GetString("ShortPassword", resourceCulture);
            }
        }
        
        internal static string ShortUserName {
            get {
                return ResourceManager.GetString("ShortUserName", resourceCulture);
            }
        }
        
        internal static string SomeRecordFoldersNotAccessible {
            get {
                return ResourceManager.GetString("SomeRecordFoldersNotAccessible", resourceCulture);
            }
        }
        
        internal static string Surveillance_NotDeleteForeignKey {
            get {
                return ResourceManager.GetString("Surveillance_NotDeleteForeignKey", resourceCulture);
            }
        }
        
        internal static string SurveillanceGridRepository_Update_Раскладка_с_указанным_id_не_найдена {
            get {
                return ResourceManager.GetString("SurveillanceGridRepository_Update_Раскладка_с_указанным_id_не_найдена", resourceCulture);
            }
        }
        
        internal static string SyncManager_BeginSync {
            get {
                return ResourceManager.GetString("SyncManager_BeginSync", resourceCulture);
            }
        }
        
        internal static string SyncManager_EndSync {
            get {
                return ResourceManager.GetString("SyncManager_EndSync", resourceCulture);
            }
        }
        
        internal static string SyncManager_NotExistHandlerByType {
            get {
                return ResourceManager.GetString("SyncManager_NotExistHandlerByType", resourceCulture);
            }
        }
        
        internal static string SyncManager_NotServerEndSync {
            get {
                return ResourceManager.GetString("SyncManager_NotServerEndSync", resourceCulture);
            }
        }
        
        internal static string SyncManager_ServerSync {
            get {
                return ResourceManager.GetString("SyncManager_ServerSync", resourceCulture);
            }
        }
        
        internal static string SyncManager_ServerWithDefaultIP {
            get {
                return ResourceManager.GetString("SyncManager_ServerWithDefaultIP", resourceCulture);
            }
        }
        
        internal static string SyncManager_SyncObjectCount {
            get {
                return ResourceManager.GetString("SyncManager_SyncObjectCount", resourceCulture);
            }
        }
        
        internal static string SyncManager_SyncObjectNotHandler {
            get {
                return ResourceManager.GetString("SyncManager_SyncObjectNotHandler", resourceCulture);
            }
        }
        
        internal static string SyncManagerProccesing {
            get {
                return ResourceManager.GetString("SyncManagerProccesing", resourceCulture);
            }
        }
        
        internal static string SystemLogCleaner_Success {
            get {
                return ResourceManager.GetString("SystemLogCleaner_Success", resourceCulture);
            }
        }
        
        internal static string Template_NotDeleteForeignKey {
            get {
                return ResourceManager.GetString("Template_NotDeleteForeignKey", resourceCulture);
            }
        }
        
        internal static string TemplateImp_SaveTriggerTypeError {
            get {
                return ResourceManager.GetString("TemplateImp_SaveTriggerTypeError", resourceCulture);
            }
        }
        
        internal static string UpdateConfigureServersBegin {
            get {
                return ResourceManager.GetString("UpdateConfigureServersBegin", resourceCulture);
            }
        }
        
        internal static string UpdateConfigureServersEnd {
            get {
                return ResourceManager.GetString("UpdateConfigureServersEnd", resourceCulture);
            }
        }
        
        internal static string User_NotDeleteForeignKey {
            get {
                return ResourceManager.GetString("User_NotDeleteForeignKey", resourceCulture);
            }
        }
        
        internal static string UserImp_NameNotUnique {
            get {
                return ResourceManager.GetString("UserImp_NameNotUnique", resourceCulture);
            }
        }
        
        internal static string UserNameAlreadyExist {
            get {
                return ResourceManager.GetString("UserNameAlreadyExist", resourceCulture);
            }
        }
        
        internal static string UserNameContainsForbiddenSymbols {
            get {
                return ResourceManager.GetString("UserNameContainsForbiddenSymbols", resourceCulture);
            }
        }
        
        internal static string UserNotFound {
            get {
                return ResourceManager.GetString("UserNotFound", resourceCulture);
            }
        }
        
        internal static string VendorFactory_ConnectToDeviceAsync_IsError {
            get {
                return ResourceManager.GetString("VendorFactory_ConnectToDeviceAsync_IsError", resourceCulture);
            }
        }
        
        internal static string VendorFactory_NotFindFactory {
            get {
                return ResourceManager.GetString("VendorFactory_NotFindFactory", resourceCulture);
            }
        }
    }
}
