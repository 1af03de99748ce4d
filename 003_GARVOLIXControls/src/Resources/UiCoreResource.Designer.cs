namespace GARVOLIX.Controls.Resources {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс был автоматически создан генератором классов StronglyTypedResourceBuilder,
    // используя такой инструментарий, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen,
    // передав параметр /str, или заново постройте свой VS-проект.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class UiCoreResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal UiCoreResource() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GARVOLIX.Controls.Resources.UiCoreResource", typeof(UiCoreResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string Account_NotSupported {
            get {
                return ResourceManager.GetString("Account_NotSupported", resourceCulture);
            }
        }

        
        public static string AccuracyUpTo1Hour {
            get {
                return ResourceManager.GetString("AccuracyUpTo1Hour", resourceCulture);
            }
        }
        
        public static string AddButtonText {
            get {
                return ResourceManager.GetString("AddButtonText", resourceCulture);
            }
        }
        
        public static string AddChannelLayout {
            get {
                return ResourceManager.GetString("AddChannelLayout", resourceCulture);
            }
        }
        
        public static string AddDeviceControl_AddDevice {
            get {
                return ResourceManager.GetString("AddDeviceControl_AddDevice", resourceCulture);
            }
        }
        
        public static string AddDeviceControl_AddToServerButtonText {
            get {
                return ResourceManager.GetString("AddDeviceControl_AddToServerButtonText", resourceCulture);
            }
        }
        
        public static string AddDeviceControl_CameraCountText {
            get {
                return ResourceManager.GetString("AddDeviceControl_CameraCountText", resourceCulture);
            }
        }
        
        public static string AddDeviceControl_Interrupt {
            get {
                return ResourceManager.GetString("AddDeviceControl_Interrupt", resourceCulture);
            }
        }
        
        public static string AddDeviceControl_VrCountText {
            get {
                return ResourceManager.GetString("AddDeviceControl_VrCountText", resourceCulture);
            }
        }
        
        public static string AddFolderDialogControl_AllocateForArchive {
            get {
                return ResourceManager.GetString("AddFolderDialogControl_AllocateForArchive", resourceCulture);
            }
        }
        
        public static string AddFolderDialogControl_DiskSpaceOnSelectedDrive {
            get {
                return ResourceManager.GetString("AddFolderDialogControl_DiskSpaceOnSelectedDrive", resourceCulture);
            }
        }
        
        public static string AddFolderDialogControl_DiskSpaceTotal {
            get {
                return ResourceManager.GetString("AddFolderDialogControl_DiskSpaceTotal", resourceCulture);
            }
        }
        
        public static string AddFolderDialogControl_ServerIsNotActive {
            get {
                return ResourceManager.GetString("AddFolderDialogControl_ServerIsNotActive", resourceCulture);
            }
        }
        
        public static string AddingDevicesDialog_Comment {
            get {
                return ResourceManager.GetString("AddingDevicesDialog_Comment", resourceCulture);
            }
        }
        
        public static string AddingDevicesDialog_Result {
            get {
                return ResourceManager.GetString("AddingDevicesDialog_Result", resourceCulture);
            }
        }
        
        public static string AddingDevicesDialog_Title {
            get {
                return ResourceManager.GetString("AddingDevicesDialog_Title", resourceCulture);
            }
        }
        
        public static string AddingRemoteDevices {
            get {
                return ResourceManager.GetString("AddingRemoteDevices", resourceCulture);
            }
        }
        
        public static string AdditionAndDeletionTitle {
            get {
                return ResourceManager.GetString("AdditionAndDeletionTitle", resourceCulture);
            }
        }
        
        public static string AddPassword {
            get {
                return ResourceManager.GetString("AddPassword", resourceCulture);
            }
        }
        
        public static string AddRecordFolderTitle {
            get {
                return ResourceManager.GetString("AddRecordFolderTitle", resourceCulture);
            }
        }
        
        public static string AddText {
            get {
                return ResourceManager.GetString("AddText", resourceCulture);
            }
        }
        
        public static string AlarmRuleActiveText {
            get {
                return ResourceManager.GetString("AlarmRuleActiveText", resourceCulture);
            }
        }
        
        public static string AlarmRuleEditView_ExistChannelForRule {
            get {
                return ResourceManager.GetString("AlarmRuleEditView_ExistChannelForRule", resourceCulture);
            }
        }
        
        public static string AlarmRuleEditView_ExistTypeForRule {
            get {
                return ResourceManager.GetString("AlarmRuleEditView_ExistTypeForRule", resourceCulture);
            }
        }
        
        public static string AlarmRulePassiveText {
            get {
                return ResourceManager.GetString("AlarmRulePassiveText", resourceCulture);
            }
        }
        
        public static string AlarmRulesCopyView_CancelCommand {
            get {
                return ResourceManager.GetString("AlarmRulesCopyView_CancelCommand", resourceCulture);
            }
        }
        
        public static string AlarmRulesCopyView_IsSelectedAll {
            get {
                return ResourceManager.GetString("AlarmRulesCopyView_IsSelectedAll", resourceCulture);
            }
        }
        
        public static string AlarmRulesView_AddNewAlarmRule {
            get {
                return ResourceManager.GetString("AlarmRulesView_AddNewAlarmRule", resourceCulture);
            }
        }
        
        public static string AlarmRulesView_AlwaysActive {
            get {
                return ResourceManager.GetString("AlarmRulesView_AlwaysActive", resourceCulture);
            }
        }
        
        public static string AlarmRulesView_AlwaysOn {
            get {
                return ResourceManager.GetString("AlarmRulesView_AlwaysOn", resourceCulture);
            }
        }
        
        public static string AlarmRulesView_EditAlarmRule3 {
            get {
                return ResourceManager.GetString("AlarmRulesView_EditAlarmRule3", resourceCulture);
            }
        }
        
        public static string AlarmRulesView_InAccordanceWithSchedule {
            get {
                return ResourceManager.GetString("AlarmRulesView_InAccordanceWithSchedule", resourceCulture);
            }
        }
        
        public static string AlarmRulesView_Off {
            get {
                return ResourceManager.GetString("AlarmRulesView_Off", resourceCulture);
            }
        }
        
        public static string AlarmRulesView_OnSchedule {
            get {
                return ResourceManager.GetString("AlarmRulesView_OnSchedule", resourceCulture);
            }
        }
        
        public static string AlarmRulesView_RemoveAlarmRule {
            get {
                return ResourceManager.GetString("AlarmRulesView_RemoveAlarmRule", resourceCulture);
            }
        }
        
        public static string AlarmRulesView_TableName {
            get {
                return ResourceManager.GetString("AlarmRulesView_TableName", resourceCulture);
            }
        }
        
        public static string AlarmRulesVm_EventDescription {
            get {
                return ResourceManager.GetString("AlarmRulesVm_EventDescription", resourceCulture);
            }
        }
        
        public static string AlarmRulesVm_If {
            get {
                return ResourceManager.GetString("AlarmRulesVm_If", resourceCulture);
            }
        }
        
        public static string AlarmRulesVm_Mode {
            get {
                return ResourceManager.GetString("AlarmRulesVm_Mode", resourceCulture);
            }
        }
        
        public static string AlarmRulesVm_Name {
            get {
                return ResourceManager.GetString("AlarmRulesVm_Name", resourceCulture);
            }
        }
        
        public static string AlarmRulesVm_SourceDescription {
            get {
                return ResourceManager.GetString("AlarmRulesVm_SourceDescription", resourceCulture);
            }
        }
        
        public static string AlarmRulesVm_Then {
            get {
                return ResourceManager.GetString("AlarmRulesVm_Then", resourceCulture);
            }
        }
        
        public static string AlarmRulesVm_TriggerDescription {
            get {
                return ResourceManager.GetString("AlarmRulesVm_TriggerDescription", resourceCulture);
            }
        }
        
        public static string AlarmRulesVm_When {
            get {
                return ResourceManager.GetString("AlarmRulesVm_When", resourceCulture);
            }
        }
        
        public static string AlarmRuleWizardView_AlarmRuleName {
            get {
                return ResourceManager.GetString("AlarmRuleWizardView_AlarmRuleName", resourceCulture);
            }
        }
        
        public static string AlarmSettingsWindow_CellsCount {
            get {
                return ResourceManager.GetString("AlarmSettingsWindow_CellsCount", resourceCulture);
            }
        }
        
        public static string AlarmSettingsWindow_SecondVideoCloseOnFinish {
            get {
                return ResourceManager.GetString("AlarmSettingsWindow_SecondVideoCloseOnFinish", resourceCulture);
            }
        }
        
        public static string AlarmSettingsWindow_SecondVideoCloseOnFinish_Close {
            get {
                return ResourceManager.GetString("AlarmSettingsWindow_SecondVideoCloseOnFinish_Close", resourceCulture);
            }
        }
        
        public static string AlarmSettingsWindow_StatusFinishEvents {
            get {
                return ResourceManager.GetString("AlarmSettingsWindow_StatusFinishEvents", resourceCulture);
            }
        }
        
        public static string AlarmSettingsWindow_StatusFinishEvents_Closed {
            get {
                return ResourceManager.GetString("AlarmSettingsWindow_StatusFinishEvents_Closed", resourceCulture);
            }
        }
        
        public static string AlarmSettingsWindow_StatusFinishEvents_Minimized {
            get {
                return ResourceManager.GetString("AlarmSettingsWindow_StatusFinishEvents_Minimized", resourceCulture);
            }
        }
        
        public static string AlarmSettingsWindow_StatusFinishEvents_ShowAlways {
            get {
                return ResourceManager.GetString("AlarmSettingsWindow_StatusFinishEvents_ShowAlways", resourceCulture);
            }
        }
        
        public static string AlarmSettingsWindow_StatusOnNewEvents {
            get {
                return ResourceManager.GetString("AlarmSettingsWindow_StatusOnNewEvents", resourceCulture);
            }
        }
        
        public static string AlarmSettingsWindow_StatusOnNewEvents_NotShow {
            get {
                return ResourceManager.GetString("AlarmSettingsWindow_StatusOnNewEvents_NotShow", resourceCulture);
            }
        }
        
        public static string AlarmSettingsWindow_StatusOnNewEvents_NotShowByTime {
            get {
                return ResourceManager.GetString("AlarmSettingsWindow_StatusOnNewEvents_NotShowByTime", resourceCulture);
            }
        }
        
        public static string AlarmSettingsWindow_StatusOnNewEvents_Show {
            get {
                return ResourceManager.GetString("AlarmSettingsWindow_StatusOnNewEvents_Show", resourceCulture);
            }
        }
        
        public static string AlarmSettingsWindow_StatusOnNewEvents_TimeMessage {
            get {
                return ResourceManager.GetString("AlarmSettingsWindow_StatusOnNewEvents_TimeMessage", resourceCulture);
            }
        }
        
        public static string AlarmSettingsWindow_Title {
            get {
                return ResourceManager.GetString("AlarmSettingsWindow_Title", resourceCulture);
            }
        }
        
        public static string AlarmTemplatesView_AddTemplateToolTip {
            get {
                return ResourceManager.GetString("AlarmTemplatesView_AddTemplateToolTip", resourceCulture);
            }
        }
        
        public static string AlarmTemplatesView_DeleteTemplateToolTip {
            get {
                return ResourceManager.GetString("AlarmTemplatesView_DeleteTemplateToolTip", resourceCulture);
            }
        }
        
        public static string AlarmTemplatesView_EditTemplateToolTip {
            get {
                return ResourceManager.GetString("AlarmTemplatesView_EditTemplateToolTip", resourceCulture);
            }
        }
        
        public static string AlarmTemplateView_AddCommandToolTip {
            get {
                return ResourceManager.GetString("AlarmTemplateView_AddCommandToolTip", resourceCulture);
            }
        }
        
        public static string AlarmTemplateView_DeleteCommandToolTip {
            get {
                return ResourceManager.GetString("AlarmTemplateView_DeleteCommandToolTip", resourceCulture);
            }
        }
        
        public static string AlarmTemplateView_DownCommandToolTip {
            get {
                return ResourceManager.GetString("AlarmTemplateView_DownCommandToolTip", resourceCulture);
            }
        }
        
        public static string AlarmTemplateView_EditCommandToolTip {
            get {
                return ResourceManager.GetString("AlarmTemplateView_EditCommandToolTip", resourceCulture);
            }
        }
        
        public static string AlarmTemplateView_GridCaption {
            get {
                return ResourceManager.GetString("AlarmTemplateView_GridCaption", resourceCulture);
            }
        }
        
        public static string AlarmTemplateView_Name {
            get {
                return ResourceManager.GetString("AlarmTemplateView_Name", resourceCulture);
            }
        }
        
        public static string AlarmTemplateView_PreviousCommand {
            get {
                return ResourceManager.GetString("AlarmTemplateView_PreviousCommand", resourceCulture);
            }
        }
        
        public static string AlarmTemplateView_UpCommandToolTip {
            get {
                return ResourceManager.GetString("AlarmTemplateView_UpCommandToolTip", resourceCulture);
            }
        }
        
        public static string AlarmWindow {
            get {
                return ResourceManager.GetString("AlarmWindow", resourceCulture);
            }
        }
        
        public static string AlarmWindowPtzTitle {
            get {
                return ResourceManager.GetString("AlarmWindowPtzTitle", resourceCulture);
            }
        }
        
        public static string AlarmWindowTitle {
            get {
                return ResourceManager.GetString("AlarmWindowTitle", resourceCulture);
            }
        }
        
        public static string AlarmWindowWindow_CellNo {
            get {
                return ResourceManager.GetString("AlarmWindowWindow_CellNo", resourceCulture);
            }
        }
        
        public static string AlarmWindowWindow_EventActive {
            get {
                return ResourceManager.GetString("AlarmWindowWindow_EventActive", resourceCulture);
            }
        }
        
        public static string AlarmWindowWindow_EventStopped {
            get {
                return ResourceManager.GetString("AlarmWindowWindow_EventStopped", resourceCulture);
            }
        }
        
        public static string AlarmWindowWindow_Rule {
            get {
                return ResourceManager.GetString("AlarmWindowWindow_Rule", resourceCulture);
            }
        }
        
        public static string AlarmWindowWindow_RuleName {
            get {
                return ResourceManager.GetString("AlarmWindowWindow_RuleName", resourceCulture);
            }
        }
        
        public static string AlarmWindowWindow_SettingsButtonText {
            get {
                return ResourceManager.GetString("AlarmWindowWindow_SettingsButtonText", resourceCulture);
            }
        }
        
        public static string AlarmWindowWindow_StartDate {
            get {
                return ResourceManager.GetString("AlarmWindowWindow_StartDate", resourceCulture);
            }
        }
        
        public static string AlarmWindowWindow_StartTime {
            get {
                return ResourceManager.GetString("AlarmWindowWindow_StartTime", resourceCulture);
            }
        }
        
        public static string AlwaysChooseAdditionalStream {
            get {
                return ResourceManager.GetString("AlwaysChooseAdditionalStream", resourceCulture);
            }
        }
        
        public static string AlwaysChooseMainStream {
            get {
                return ResourceManager.GetString("AlwaysChooseMainStream", resourceCulture);
            }
        }
        
        public static string App_AnErrorOccurredWhileStartingApplication {
            get {
                return ResourceManager.GetString("App_AnErrorOccurredWhileStartingApplication", resourceCulture);
            }
        }
        
        public static string App_Attention {
            get {
                return ResourceManager.GetString("App_Attention", resourceCulture);
            }
        }
        
        public static string App_AttentionOperatingSystemInternetExplorerInstalled {
            get {
                return ResourceManager.GetString("App_AttentionOperatingSystemInternetExplorerInstalled", resourceCulture);
            }
        }
        
        public static string App_InvalidPrimaryApplicationID {
            get {
                return ResourceManager.GetString("App_InvalidPrimaryApplicationID", resourceCulture);
            }
        }
        
        public static string Apply {
            get {
                return ResourceManager.GetString("Apply", resourceCulture);
            }
        }
        
        public static string ApplyButtonText {
            get {
                return ResourceManager.GetString("ApplyButtonText", resourceCulture);
            }
        }
        
        public static string AppSettingsView_Add {
            get {
                return ResourceManager.GetString("AppSettingsView_Add", resourceCulture);
            }
        }
        
        public static string AppSettingsView_RefreshToolTip {
            get {
                return ResourceManager.GetString("AppSettingsView_RefreshToolTip", resourceCulture);
            }
        }
        
        public static string AppSettingsView_Remove {
            get {
                return ResourceManager.GetString("AppSettingsView_Remove", resourceCulture);
            }
        }
        
        public static string AppSettingsView_RemoveToolTip {
            get {
                return ResourceManager.GetString("AppSettingsView_RemoveToolTip", resourceCulture);
            }
        }
        
        public static string AppSettingsView_Settings_AddRemoveDevices {
            get {
                return ResourceManager.GetString("AppSettingsView_Settings_AddRemoveDevices", resourceCulture);
            }
        }
        
        public static string AppSettingsView_Settings_ConfigCellVideo {
            get {
                return ResourceManager.GetString("AppSettingsView_Settings_ConfigCellVideo", resourceCulture);
            }
        }
        
        public static string AppSettingsView_Settings_ConfigDevices {
            get {
                return ResourceManager.GetString("AppSettingsView_Settings_ConfigDevices", resourceCulture);
            }
        }
        
        public static string AppSettingsView_Settings_ConfigSync {
            get {
                return ResourceManager.GetString("AppSettingsView_Settings_ConfigSync", resourceCulture);
            }
        }
        
        public static string AppSettingsView_Settings_ConfigSystem {
            get {
                return ResourceManager.GetString("AppSettingsView_Settings_ConfigSystem", resourceCulture);
            }
        }
        
        public static string AppSettingsView_Settings_ConfigVideoCellHeader {
            get {
                return ResourceManager.GetString("AppSettingsView_Settings_ConfigVideoCellHeader", resourceCulture);
            }
        }
        
        public static string AppSettingsView_Settings_ConfigWindows {
            get {
                return ResourceManager.GetString("AppSettingsView_Settings_ConfigWindows", resourceCulture);
            }
        }
        
        public static string AppSettingsView_Settings_Schedules {
            get {
                return ResourceManager.GetString("AppSettingsView_Settings_Schedules", resourceCulture);
            }
        }
        
        public static string AppSettingsView_Settings_SystemArchive {
            get {
                return ResourceManager.GetString("AppSettingsView_Settings_SystemArchive", resourceCulture);
            }
        }
        
        public static string AppSettingsView_Settings_SystemEvents {
            get {
                return ResourceManager.GetString("AppSettingsView_Settings_SystemEvents", resourceCulture);
            }
        }
        
        public static string AppSettingsView_Settings_UserAccounts {
            get {
                return ResourceManager.GetString("AppSettingsView_Settings_UserAccounts", resourceCulture);
            }
        }
        
        public static string ArchiveControl_ExportData {
            get {
                return ResourceManager.GetString("ArchiveControl_ExportData", resourceCulture);
            }
        }
        
        public static string ArchiveControl_Filter {
            get {
                return ResourceManager.GetString("ArchiveControl_Filter", resourceCulture);
            }
        }
        
        public static string ArchiveFolderSameAsApplicationDirectory {
            get {
                return ResourceManager.GetString("ArchiveFolderSameAsApplicationDirectory", resourceCulture);
            }
        }
        
        public static string ArchiveFolderSameAsSnapshotDirectory {
            get {
                return ResourceManager.GetString("ArchiveFolderSameAsSnapshotDirectory", resourceCulture);
            }
        }
        
        public static string ArchiveSystem {
            get {
                return ResourceManager.GetString("ArchiveSystem", resourceCulture);
            }
        }
        
        public static string ArchiveSystemControl_ContinuousRecordModeHeader {
            get {
                return ResourceManager.GetString("ArchiveSystemControl_ContinuousRecordModeHeader", resourceCulture);
            }
        }
        
        public static string ArchiveSystemControl_SnapshotArchiveHeader {
            get {
                return ResourceManager.GetString("ArchiveSystemControl_SnapshotArchiveHeader", resourceCulture);
            }
        }
        
        public static string ArchiveSystemHeader {
            get {
                return ResourceManager.GetString("ArchiveSystemHeader", resourceCulture);
            }
        }
        
        public static string AutoFindDevicesControl_AddedDevicesCountText {
            get {
                return ResourceManager.GetString("AutoFindDevicesControl_AddedDevicesCountText", resourceCulture);
            }
        }
        
        public static string AutoFindDevicesControl_Columns_DeviceName {
            get {
                return ResourceManager.GetString("AutoFindDevicesControl_Columns_DeviceName", resourceCulture);
            }
        }
        
        public static string AutoFindDevicesControl_Columns_DeviceType {
            get {
                return ResourceManager.GetString("AutoFindDevicesControl_Columns_DeviceType", resourceCulture);
            }
        }
        
        public static string AutoFindDevicesControl_Columns_IP {
            get {
                return ResourceManager.GetString("AutoFindDevicesControl_Columns_IP", resourceCulture);
            }
        }
        
        public static string AutoFindDevicesControl_Columns_IsAdded {
            get {
                return ResourceManager.GetString("AutoFindDevicesControl_Columns_IsAdded", resourceCulture);
            }
        }
        
        public static string AutoFindDevicesControl_Columns_Port {
            get {
                return ResourceManager.GetString("AutoFindDevicesControl_Columns_Port", resourceCulture);
            }
        }
        
        public static string AutoFindDevicesControl_Columns_ProtocolControl {
            get {
                return ResourceManager.GetString("AutoFindDevicesControl_Columns_ProtocolControl", resourceCulture);
            }
        }
        
        public static string AutoFindDevicesControl_Columns_RecieveVideodataMethod {
            get {
                return ResourceManager.GetString("AutoFindDevicesControl_Columns_RecieveVideodataMethod", resourceCulture);
            }
        }
        
        public static string AutoFindDevicesControl_Columns_RecieveVideoMethod {
            get {
                return ResourceManager.GetString("AutoFindDevicesControl_Columns_RecieveVideoMethod", resourceCulture);
            }
        }
        
        public static string AutoFindDevicesControl_Columns_SerialNo {
            get {
                return ResourceManager.GetString("AutoFindDevicesControl_Columns_SerialNo", resourceCulture);
            }
        }
        
        public static string AutoFindDevicesControl_Columns_ServerList {
            get {
                return ResourceManager.GetString("AutoFindDevicesControl_Columns_ServerList", resourceCulture);
            }
        }
        
        public static string AutoFindDevicesControl_Filter_IsAdded {
            get {
                return ResourceManager.GetString("AutoFindDevicesControl_Filter_IsAdded", resourceCulture);
            }
        }
        
        public static string AutoFindDevicesControl_Filter_IsNotAdded {
            get {
                return ResourceManager.GetString("AutoFindDevicesControl_Filter_IsNotAdded", resourceCulture);
            }
        }
        
        public static string AutoFindDevicesControl_FoundDevicesCountText {
            get {
                return ResourceManager.GetString("AutoFindDevicesControl_FoundDevicesCountText", resourceCulture);
            }
        }
        
        public static string AutoFindDevicesControl_SelectedDevicesCountText {
            get {
                return ResourceManager.GetString("AutoFindDevicesControl_SelectedDevicesCountText", resourceCulture);
            }
        }
        
        public static string AutoFindDevicesControl_Stop {
            get {
                return ResourceManager.GetString("AutoFindDevicesControl_Stop", resourceCulture);
            }
        }
        
        public static string AutoFindDevicesControlVm_RadioButton_RTSPReciveVideoMethod {
            get {
                return ResourceManager.GetString("AutoFindDevicesControlVm_RadioButton_RTSPReciveVideoMethod", resourceCulture);
            }
        }
        
        public static string AutoFindDevicesControlVm_RadioButton_SDKReciveVideoMethod {
            get {
                return ResourceManager.GetString("AutoFindDevicesControlVm_RadioButton_SDKReciveVideoMethod", resourceCulture);
            }
        }
        
        public static string AutoFindDevicesControlVm_RadioButton_UseOnvifVendor {
            get {
                return ResourceManager.GetString("AutoFindDevicesControlVm_RadioButton_UseOnvifVendor", resourceCulture);
            }
        }
        
        public static string AutoFindDevicesControlVm_RadioButton_UseSdkVendor {
            get {
                return ResourceManager.GetString("AutoFindDevicesControlVm_RadioButton_UseSdkVendor", resourceCulture);
            }
        }
        
        public static string AutoLoginControl_UserChoiseWatermark {
            get {
                return ResourceManager.GetString("AutoLoginControl_UserChoiseWatermark", resourceCulture);
            }
        }
        
        public static string AutomaticallyReplaceAdditionalMainStream {
            get {
                return ResourceManager.GetString("AutomaticallyReplaceAdditionalMainStream", resourceCulture);
            }
        }

        public static string AutorizationControl_AutoFindCommand {
            get {
                return ResourceManager.GetString("AutorizationControl_AutoFindCommand", resourceCulture);
            }
        }

        public static string AutorizationControl_Header {
            get {
                return ResourceManager.GetString("AutorizationControl_Header", resourceCulture);
            }
        }

        public static string AutorizationControl_Login {
            get {
                return ResourceManager.GetString("AutorizationControl_Login", resourceCulture);
            }
        }

        public static string AutorizationControl_LoginCommand {
            get {
                return ResourceManager.GetString("AutorizationControl_LoginCommand", resourceCulture);
            }
        }
        
        public static string AutorizationControl_Logining {
            get {
                return ResourceManager.GetString("AutorizationControl_Logining", resourceCulture);
            }
        }
        
        public static string AutorizationControl_ManualCommand {
            get {
                return ResourceManager.GetString("AutorizationControl_ManualCommand", resourceCulture);
            }
        }
        
        public static string AutorizationControl_Password {
            get {
                return ResourceManager.GetString("AutorizationControl_Password", resourceCulture);
            }
        }
        
        public static string AvailableGridsBtnTooltipText {
            get {
                return ResourceManager.GetString("AvailableGridsBtnTooltipText", resourceCulture);
            }
        }
        
        public static string AvailableRangeValues {
            get {
                return ResourceManager.GetString("AvailableRangeValues", resourceCulture);
            }
        }
        
        public static string BaseLayoutController_ClearCellForAdd {
            get {
                return ResourceManager.GetString("BaseLayoutController_ClearCellForAdd", resourceCulture);
            }
        }
        
        public static string Begin {
            get {
                return ResourceManager.GetString("Begin", resourceCulture);
            }
        }

        public static string Browsing {
            get {
                return ResourceManager.GetString("Browsing", resourceCulture);
            }
        }
        
        public static string CancelButtonText {
            get {
                return ResourceManager.GetString("CancelButtonText", resourceCulture);
            }
        }
        
        public static string CancelText {
            get {
                return ResourceManager.GetString("CancelText", resourceCulture);
            }
        }
        
        public static string ChangeUserButtonTooltipText {
            get {
                return ResourceManager.GetString("ChangeUserButtonTooltipText", resourceCulture);
            }
        }
        
        public static string ChannelDialogButtonControl_ResultAll {
            get {
                return ResourceManager.GetString("ChannelDialogButtonControl_ResultAll", resourceCulture);
            }
        }
        
        public static string ChannelsDialogControl_Apply {
            get {
                return ResourceManager.GetString("ChannelsDialogControl_Apply", resourceCulture);
            }
        }
        
        public static string ChoiceSelect {
            get {
                return ResourceManager.GetString("ChoiceSelect", resourceCulture);
            }
        }
        
        public static string CloseBtnTooltipText {
            get {
                return ResourceManager.GetString("CloseBtnTooltipText", resourceCulture);
            }
        }
        
        public static string CloseWindow_Cancel {
            get {
                return ResourceManager.GetString("CloseWindow_Cancel", resourceCulture);
            }
        }
        
        public static string CloseWindow_Close {
            get {
                return ResourceManager.GetString("CloseWindow_Close", resourceCulture);
            }
        }
        
        public static string CloseWindow_ConfirmApplicationClose {
            get {
                return ResourceManager.GetString("CloseWindow_ConfirmApplicationClose", resourceCulture);
            }
        }
        
        public static string CloseWindow_OnClientWillTerminated {
            get {
                return ResourceManager.GetString("CloseWindow_OnClientWillTerminated", resourceCulture);
            }
        }
        
        public static string CommandAdd {
            get {
                return ResourceManager.GetString("CommandAdd", resourceCulture);
            }
        }
        
        public static string CommandAdd1 {
            get {
                return ResourceManager.GetString("CommandAdd1", resourceCulture);
            }
        }
        
        public static string CommandAdd2 {
            get {
                return ResourceManager.GetString("CommandAdd2", resourceCulture);
            }
        }
        
        public static string CommandAdd3 {
            get {
                return ResourceManager.GetString("CommandAdd3", resourceCulture);
            }
        }
        
        public static string CommandAdd4 {
            get {
                return ResourceManager.GetString("CommandAdd4", resourceCulture);
            }
        }
        
        public static string CommandWatch {
            get {
                return ResourceManager.GetString("CommandWatch", resourceCulture);
            }
        }
        
        public static string ConfigAlarmSounds_Header {
            get {
                return ResourceManager.GetString("ConfigAlarmSounds_Header", resourceCulture);
            }
        }
        
        public static string ConfigAlarmSounds_Sound {
            get {
                return ResourceManager.GetString("ConfigAlarmSounds_Sound", resourceCulture);
            }
        }
        
        public static string ConfigAlarmSoundsControl_SelectFile {
            get {
                return ResourceManager.GetString("ConfigAlarmSoundsControl_SelectFile", resourceCulture);
            }
        }
        
        public static string ConfigAlarmSoundsControl_SelectingThreadsOnLayout {
            get {
                return ResourceManager.GetString("ConfigAlarmSoundsControl_SelectingThreadsOnLayout", resourceCulture);
            }
        }
        
        public static string ConfigAutoLoginSettingsControl_AutoEnterInSystem {
            get {
                return ResourceManager.GetString("ConfigAutoLoginSettingsControl_AutoEnterInSystem", resourceCulture);
            }
        }
        
        public static string ConfigAutoLoginSettingsControl_AutoLoginControlHeader {
            get {
                return ResourceManager.GetString("ConfigAutoLoginSettingsControl_AutoLoginControlHeader", resourceCulture);
            }
        }
        
        public static string ConfigAutoLoginSettingsControl_AutoRun {
            get {
                return ResourceManager.GetString("ConfigAutoLoginSettingsControl_AutoRun", resourceCulture);
            }
        }
        
        public static string ConfigAutoLoginSettingsControl_AutoRunToolTip {
            get {
                return ResourceManager.GetString("ConfigAutoLoginSettingsControl_AutoRunToolTip", resourceCulture);
            }
        }
        
        public static string ConfigAutoLoginSettingsControl_ConnectToServers {
            get {
                return ResourceManager.GetString("ConfigAutoLoginSettingsControl_ConnectToServers", resourceCulture);
            }
        }
        
        public static string ConfigAutoLoginSettingsControl_SelectUser {
            get {
                return ResourceManager.GetString("ConfigAutoLoginSettingsControl_SelectUser", resourceCulture);
            }
        }
        
        public static string ConfigCellVideoControl_IsAllwaysTopPanel {
            get {
                return ResourceManager.GetString("ConfigCellVideoControl_IsAllwaysTopPanel", resourceCulture);
            }
        }
        
        public static string ConfigCellVideoControl_IsBitrateShow {
            get {
                return ResourceManager.GetString("ConfigCellVideoControl_IsBitrateShow", resourceCulture);
            }
        }
        
        public static string ConfigCellVideoControl_IsChannelNameShow {
            get {
                return ResourceManager.GetString("ConfigCellVideoControl_IsChannelNameShow", resourceCulture);
            }
        }
        
        public static string ConfigCellVideoControl_IsCodecShow {
            get {
                return ResourceManager.GetString("ConfigCellVideoControl_IsCodecShow", resourceCulture);
            }
        }
        
        public static string ConfigCellVideoControl_IsDeviceNameShow {
            get {
                return ResourceManager.GetString("ConfigCellVideoControl_IsDeviceNameShow", resourceCulture);
            }
        }
        
        public static string ConfigCellVideoControl_IsFrameFpsShow {
            get {
                return ResourceManager.GetString("ConfigCellVideoControl_IsFrameFpsShow", resourceCulture);
            }
        }
        
        public static string ConfigCellVideoControl_IsFrameSizeShow {
            get {
                return ResourceManager.GetString("ConfigCellVideoControl_IsFrameSizeShow", resourceCulture);
            }
        }
        
        public static string ConfigCellVideoControl_IsServerTimeShow {
            get {
                return ResourceManager.GetString("ConfigCellVideoControl_IsServerTimeShow", resourceCulture);
            }
        }
        
        public static string ConfigCellVideoControl_VideoControlParametersHeader {
            get {
                return ResourceManager.GetString("ConfigCellVideoControl_VideoControlParametersHeader", resourceCulture);
            }
        }
        
        public static string ConfigChannelControl_CanMotionDetect {
            get {
                return ResourceManager.GetString("ConfigChannelControl_CanMotionDetect", resourceCulture);
            }
        }
        
        public static string ConfigChannelControl_RtspLink {
            get {
                return ResourceManager.GetString("ConfigChannelControl_RtspLink", resourceCulture);
            }
        }
        
        public static string ConfigChannelControl_Streams {
            get {
                return ResourceManager.GetString("ConfigChannelControl_Streams", resourceCulture);
            }
        }
        
        public static string ConfigChannelControl_VendorRtsp {
            get {
                return ResourceManager.GetString("ConfigChannelControl_VendorRtsp", resourceCulture);
            }
        }
        
        public static string ConfigCurrentWorkplaceControl_WorkplaceName {
            get {
                return ResourceManager.GetString("ConfigCurrentWorkplaceControl_WorkplaceName", resourceCulture);
            }
        }
        
        public static string ConfigDeviceControl_4 {
            get {
                return ResourceManager.GetString("ConfigDeviceControl_4", resourceCulture);
            }
        }
        
        public static string ConfigDeviceControl_ChannelHeaderName {
            get {
                return ResourceManager.GetString("ConfigDeviceControl_ChannelHeaderName", resourceCulture);
            }
        }
        
        public static string ConfigDeviceControl_ChannelIsEnableAudio {
            get {
                return ResourceManager.GetString("ConfigDeviceControl_ChannelIsEnableAudio", resourceCulture);
            }
        }
        
        public static string ConfigDeviceControl_Channels {
            get {
                return ResourceManager.GetString("ConfigDeviceControl_Channels", resourceCulture);
            }
        }
        
        public static string ConfigDeviceControl_ConnectionToDevice {
            get {
                return ResourceManager.GetString("ConfigDeviceControl_ConnectionToDevice", resourceCulture);
            }
        }
        
        public static string ConfigDeviceControl_DeviceAlarmInPortNum {
            get {
                return ResourceManager.GetString("ConfigDeviceControl_DeviceAlarmInPortNum", resourceCulture);
            }
        }
        
        public static string ConfigDeviceControl_DeviceAlarmOutPortNum {
            get {
                return ResourceManager.GetString("ConfigDeviceControl_DeviceAlarmOutPortNum", resourceCulture);
            }
        }
        
        public static string ConfigDeviceControl_DeviceForceInit {
            get {
                return ResourceManager.GetString("ConfigDeviceControl_DeviceForceInit", resourceCulture);
            }
        }
        
        public static string ConfigDeviceControl_DeviceHeaderName {
            get {
                return ResourceManager.GetString("ConfigDeviceControl_DeviceHeaderName", resourceCulture);
            }
        }
        
        public static string ConfigDeviceControl_DeviceHeaderNameAsIp {
            get {
                return ResourceManager.GetString("ConfigDeviceControl_DeviceHeaderNameAsIp", resourceCulture);
            }
        }
        
        public static string ConfigDeviceControl_DeviceInformation {
            get {
                return ResourceManager.GetString("ConfigDeviceControl_DeviceInformation", resourceCulture);
            }
        }
        
        public static string ConfigDeviceControl_DeviceModel {
            get {
                return ResourceManager.GetString("ConfigDeviceControl_DeviceModel", resourceCulture);
            }
        }
        
        public static string ConfigDeviceControl_DeviceNeedInit {
            get {
                return ResourceManager.GetString("ConfigDeviceControl_DeviceNeedInit", resourceCulture);
            }
        }
        
        public static string ConfigDeviceControl_DeviceSerial {
            get {
                return ResourceManager.GetString("ConfigDeviceControl_DeviceSerial", resourceCulture);
            }
        }
        
        public static string ConfigDeviceControl_DeviceShortWebUrl {
            get {
                return ResourceManager.GetString("ConfigDeviceControl_DeviceShortWebUrl", resourceCulture);
            }
        }
        
        public static string ConfigDeviceControl_DeviceType {
            get {
                return ResourceManager.GetString("ConfigDeviceControl_DeviceType", resourceCulture);
            }
        }
        
        public static string ConfigDeviceControl_DeviceWebUrl {
            get {
                return ResourceManager.GetString("ConfigDeviceControl_DeviceWebUrl", resourceCulture);
            }
        }
        
        public static string ConfigDeviceControl_DomainName {
            get {
                return ResourceManager.GetString("ConfigDeviceControl_DomainName", resourceCulture);
            }
        }
        
        public static string ConfigDeviceControl_ExtraStreamRtspLink {
            get {
                return ResourceManager.GetString("ConfigDeviceControl_ExtraStreamRtspLink", resourceCulture);
            }
        }
        
        public static string ConfigDeviceControl_HTTPPort {
            get {
                return ResourceManager.GetString("ConfigDeviceControl_HTTPPort", resourceCulture);
            }
        }
        
        public static string ConfigDeviceControl_IP {
            get {
                return ResourceManager.GetString("ConfigDeviceControl_IP", resourceCulture);
            }
        }
        
        public static string ConfigDeviceControl_Login {
            get {
                return ResourceManager.GetString("ConfigDeviceControl_Login", resourceCulture);
            }
        }
        
        public static string ConfigDeviceControl_MainStreamRtspLink {
            get {
                return ResourceManager.GetString("ConfigDeviceControl_MainStreamRtspLink", resourceCulture);
            }
        }
        
        public static string ConfigDeviceControl_OnvifPort {
            get {
                return ResourceManager.GetString("ConfigDeviceControl_OnvifPort", resourceCulture);
            }
        }
        
        public static string ConfigDeviceControl_Password {
            get {
                return ResourceManager.GetString("ConfigDeviceControl_Password", resourceCulture);
            }
        }
        
        public static string ConfigDeviceControl_Port {
            get {
                return ResourceManager.GetString("ConfigDeviceControl_Port", resourceCulture);
            }
        }
        
        public static string ConfigDeviceControl_RTSPPort {
            get {
                return ResourceManager.GetString("ConfigDeviceControl_RTSPPort", resourceCulture);
            }
        }
        
        public static string ConfigDeviceControl_StreamsCount {
            get {
                return ResourceManager.GetString("ConfigDeviceControl_StreamsCount", resourceCulture);
            }
        }
        
        public static string ConfigDisplayedTheme_Header {
            get {
                return ResourceManager.GetString("ConfigDisplayedTheme_Header", resourceCulture);
            }
        }
        
        public static string ConfigFullscreen_Enable {
            get {
                return ResourceManager.GetString("ConfigFullscreen_Enable", resourceCulture);
            }
        }
        
        public static string ConfigFullscreen_Header {
            get {
                return ResourceManager.GetString("ConfigFullscreen_Header", resourceCulture);
            }
        }
        
        public static string ConfigFullscreen_Sec {
            get {
                return ResourceManager.GetString("ConfigFullscreen_Sec", resourceCulture);
            }
        }
        
        public static string ConfigHotkeysCellVideo_Header {
            get {
                return ResourceManager.GetString("ConfigHotkeysCellVideo_Header", resourceCulture);
            }
        }
        
        public static string ConfigHotkeysCellVideoControl_ManualRecording {
            get {
                return ResourceManager.GetString("ConfigHotkeysCellVideoControl_ManualRecording", resourceCulture);
            }
        }
        
        public static string ConfigHotkeysCellVideoControl_SeriesImages {
            get {
                return ResourceManager.GetString("ConfigHotkeysCellVideoControl_SeriesImages", resourceCulture);
            }
        }
        
        public static string ConfigPerimeters_Login {
            get {
                return ResourceManager.GetString("ConfigPerimeters_Login", resourceCulture);
            }
        }
        
        public static string ConfigPerimeters_LoginPasswordExist {
            get {
                return ResourceManager.GetString("ConfigPerimeters_LoginPasswordExist", resourceCulture);
            }
        }
        
        public static string ConfigPerimeters_Password {
            get {
                return ResourceManager.GetString("ConfigPerimeters_Password", resourceCulture);
            }
        }
        
        public static string ConfigServerControl_SettingsIntegration {
            get {
                return ResourceManager.GetString("ConfigServerControl_SettingsIntegration", resourceCulture);
            }
        }
        
        public static string ConfigServerControl_SettingsRetranslator {
            get {
                return ResourceManager.GetString("ConfigServerControl_SettingsRetranslator", resourceCulture);
            }
        }
        
        public static string ConfigServerControl_SettingsServer {
            get {
                return ResourceManager.GetString("ConfigServerControl_SettingsServer", resourceCulture);
            }
        }
        
        public static string ConfigSoundSettingsControl_Header {
            get {
                return ResourceManager.GetString("ConfigSoundSettingsControl_Header", resourceCulture);
            }
        }
        
        public static string ConfigSoundSettingsControl_IsSoundFromAllCells_Caption {
            get {
                return ResourceManager.GetString("ConfigSoundSettingsControl_IsSoundFromAllCells_Caption", resourceCulture);
            }
        }
        
        public static string ConfigSyncView_SyncCommand {
            get {
                return ResourceManager.GetString("ConfigSyncView_SyncCommand", resourceCulture);
            }
        }
        
        public static string ConfigSyncView_SyncDestionationHeader {
            get {
                return ResourceManager.GetString("ConfigSyncView_SyncDestionationHeader", resourceCulture);
            }
        }
        
        public static string ConfigSyncView_SyncHeader {
            get {
                return ResourceManager.GetString("ConfigSyncView_SyncHeader", resourceCulture);
            }
        }
        
        public static string ConfigSyncView_SyncSourceHeader {
            get {
                return ResourceManager.GetString("ConfigSyncView_SyncSourceHeader", resourceCulture);
            }
        }
        
        public static string ConfigSystemControl_ConfigCurrentWorkplace {
            get {
                return ResourceManager.GetString("ConfigSystemControl_ConfigCurrentWorkplace", resourceCulture);
            }
        }
        
        public static string ConfigSystemControl_Configurations {
            get {
                return ResourceManager.GetString("ConfigSystemControl_Configurations", resourceCulture);
            }
        }
        
        public static string ConfigSystemControl_ConfigWorkplaces {
            get {
                return ResourceManager.GetString("ConfigSystemControl_ConfigWorkplaces", resourceCulture);
            }
        }
        
        public static string ConfigurationListControl_Header {
            get {
                return ResourceManager.GetString("ConfigurationListControl_Header", resourceCulture);
            }
        }
        
        public static string ConfigUserWindowListControl_CopyAll {
            get {
                return ResourceManager.GetString("ConfigUserWindowListControl_CopyAll", resourceCulture);
            }
        }
        
        public static string ConfigUserWindowListControl_CopySome {
            get {
                return ResourceManager.GetString("ConfigUserWindowListControl_CopySome", resourceCulture);
            }
        }
        
        public static string ConfigWindowEditControl_AddConfigWindowMonitorToolTip {
            get {
                return ResourceManager.GetString("ConfigWindowEditControl_AddConfigWindowMonitorToolTip", resourceCulture);
            }
        }
        
        public static string ConfigWindowEditControl_DeleteConfigWindowMonitorToolTip {
            get {
                return ResourceManager.GetString("ConfigWindowEditControl_DeleteConfigWindowMonitorToolTip", resourceCulture);
            }
        }
        
        public static string ConfigWindowEditControl_MonitorLabel {
            get {
                return ResourceManager.GetString("ConfigWindowEditControl_MonitorLabel", resourceCulture);
            }
        }
        
        public static string ConfigWindowEditControl_Name {
            get {
                return ResourceManager.GetString("ConfigWindowEditControl_Name", resourceCulture);
            }
        }
        
        public static string ConfigWindowEditControl_SurvGridLabel {
            get {
                return ResourceManager.GetString("ConfigWindowEditControl_SurvGridLabel", resourceCulture);
            }
        }
        
        public static string ConfigWindowListControl_AddConfigWindowToolTip {
            get {
                return ResourceManager.GetString("ConfigWindowListControl_AddConfigWindowToolTip", resourceCulture);
            }
        }
        
        public static string ConfigWindowListControl_DeleteConfigWindowToolTip {
            get {
                return ResourceManager.GetString("ConfigWindowListControl_DeleteConfigWindowToolTip", resourceCulture);
            }
        }
        
        public static string ConfigWindowListControl_EditConfigWindowToolTip {
            get {
                return ResourceManager.GetString("ConfigWindowListControl_EditConfigWindowToolTip", resourceCulture);
            }
        }
        
        public static string ConfigWindowsControl_WindowList {
            get {
                return ResourceManager.GetString("ConfigWindowsControl_WindowList", resourceCulture);
            }
        }
        
        public static string ConfigWindowsControl_WindowLogin {
            get {
                return ResourceManager.GetString("ConfigWindowsControl_WindowLogin", resourceCulture);
            }
        }
        
        public static string ConfigWorkplaceControl_AddWorkplaceCommandToolTip {
            get {
                return ResourceManager.GetString("ConfigWorkplaceControl_AddWorkplaceCommandToolTip", resourceCulture);
            }
        }
        
        public static string ConfigWorkplaceControl_RemoveWorkplaceCommandToolTip {
            get {
                return ResourceManager.GetString("ConfigWorkplaceControl_RemoveWorkplaceCommandToolTip", resourceCulture);
            }
        }
        
        public static string ConfigWorkplaceControl_WorkplaceList {
            get {
                return ResourceManager.GetString("ConfigWorkplaceControl_WorkplaceList", resourceCulture);
            }
        }
        
        public static string ConfigWorkplaceControl_WorkplaceListAbout {
            get {
                return ResourceManager.GetString("ConfigWorkplaceControl_WorkplaceListAbout", resourceCulture);
            }
        }
        
        public static string ConfigWorkplaceControl_WorkplaceListAboutText {
            get {
                return ResourceManager.GetString("ConfigWorkplaceControl_WorkplaceListAboutText", resourceCulture);
            }
        }
        
        public static string ConfigWorkplaceControl_WorkplaceListUsingInfo {
            get {
                return ResourceManager.GetString("ConfigWorkplaceControl_WorkplaceListUsingInfo", resourceCulture);
            }
        }
        
        public static string ConfigWorkplaceControl_WorkplaceWithTheSameNameExists {
            get {
                return ResourceManager.GetString("ConfigWorkplaceControl_WorkplaceWithTheSameNameExists", resourceCulture);
            }
        }
        
        public static string ContinueButtonText {
            get {
                return ResourceManager.GetString("ContinueButtonText", resourceCulture);
            }
        }
        
        public static string CreateNewLayout {
            get {
                return ResourceManager.GetString("CreateNewLayout", resourceCulture);
            }
        }
        
        public static string CreateSnapshotDirectoryErrorMessage {
            get {
                return ResourceManager.GetString("CreateSnapshotDirectoryErrorMessage", resourceCulture);
            }
        }
        
        public static string CurrentConfigSystemControl_ActualServerStatusInfo {
            get {
                return ResourceManager.GetString("CurrentConfigSystemControl_ActualServerStatusInfo", resourceCulture);
            }
        }
        
        public static string CurrentConfigSystemControl_Name {
            get {
                return ResourceManager.GetString("CurrentConfigSystemControl_Name", resourceCulture);
            }
        }
        
        public static string CurrentSessionMessages {
            get {
                return ResourceManager.GetString("CurrentSessionMessages", resourceCulture);
            }
        }
        
        public static string DatabaseVersionsAreDifferentText {
            get {
                return ResourceManager.GetString("DatabaseVersionsAreDifferentText", resourceCulture);
            }
        }
        
        public static string DeleteButtonText {
            get {
                return ResourceManager.GetString("DeleteButtonText", resourceCulture);
            }
        }
        
        public static string DeleteDeviceVisible {
            get {
                return ResourceManager.GetString("DeleteDeviceVisible", resourceCulture);
            }
        }
        
        public static string DeleteFolderDialogControl_DeleteAllRadioButtonText {
            get {
                return ResourceManager.GetString("DeleteFolderDialogControl_DeleteAllRadioButtonText", resourceCulture);
            }
        }
        
        public static string DeleteFolderDialogControl_DeleteOnlyMetaDataRadioButtonText {
            get {
                return ResourceManager.GetString("DeleteFolderDialogControl_DeleteOnlyMetaDataRadioButtonText", resourceCulture);
            }
        }
        
        public static string DeviceArchiveButtonTooltipText {
            get {
                return ResourceManager.GetString("DeviceArchiveButtonTooltipText", resourceCulture);
            }
        }
        
        public static string DeviceArchiveVideoControl_Close {
            get {
                return ResourceManager.GetString("DeviceArchiveVideoControl_Close", resourceCulture);
            }
        }
        
        public static string DeviceArchiveWindowTitle {
            get {
                return ResourceManager.GetString("DeviceArchiveWindowTitle", resourceCulture);
            }
        }
        
        public static string DeviceExportTitle {
            get {
                return ResourceManager.GetString("DeviceExportTitle", resourceCulture);
            }
        }
        
        public static string DeviceNameAndChannel {
            get {
                return ResourceManager.GetString("DeviceNameAndChannel", resourceCulture);
            }
        }
        
        public static string Devices {
            get {
                return ResourceManager.GetString("Devices", resourceCulture);
            }
        }
        
        public static string DeviceSettings {
            get {
                return ResourceManager.GetString("DeviceSettings", resourceCulture);
            }
        }
        
        public static string DevicesOnServer {
            get {
                return ResourceManager.GetString("DevicesOnServer", resourceCulture);
            }
        }
        
        public static string DevicesOnServers {
            get {
                return ResourceManager.GetString("DevicesOnServers", resourceCulture);
            }
        }
        
        public static string DeviceTreeButtonIsCheckedTooltipText {
            get {
                return ResourceManager.GetString("DeviceTreeButtonIsCheckedTooltipText", resourceCulture);
            }
        }
        
        public static string DeviceTreeButtonTooltipText {
            get {
                return ResourceManager.GetString("DeviceTreeButtonTooltipText", resourceCulture);
            }
        }
        
        public static string DHCPIP {
            get {
                return ResourceManager.GetString("DHCPIP", resourceCulture);
            }
        }
        
        public static string DisabledActionText {
            get {
                return ResourceManager.GetString("DisabledActionText", resourceCulture);
            }
        }
        
        public static string DisablePTZControlMode {
            get {
                return ResourceManager.GetString("DisablePTZControlMode", resourceCulture);
            }
        }
        
        public static string DisplayPanelPTZ {
            get {
                return ResourceManager.GetString("DisplayPanelPTZ", resourceCulture);
            }
        }
        
        public static string DownloadArchiveControl_ArchiveDevice {
            get {
                return ResourceManager.GetString("DownloadArchiveControl_ArchiveDevice", resourceCulture);
            }
        }
        
        public static string DownloadArchiveControl_DeviceArchive {
            get {
                return ResourceManager.GetString("DownloadArchiveControl_DeviceArchive", resourceCulture);
            }
        }
        
        public static string DownloadArchiveControl_LocalArchive {
            get {
                return ResourceManager.GetString("DownloadArchiveControl_LocalArchive", resourceCulture);
            }
        }

        public static string DownloadArchiveControl_LocalArhive {
            get {
                return ResourceManager.GetString("DownloadArchiveControl_LocalArhive", resourceCulture);
            }
        }

        public static string DownloadArchiveFragmentsControl_AddCommand {
            get {
                return ResourceManager.GetString("DownloadArchiveFragmentsControl_AddCommand", resourceCulture);
            }
        }
        
        public static string DownloadArchiveFragmentsControl_DeleteCommand {
            get {
                return ResourceManager.GetString("DownloadArchiveFragmentsControl_DeleteCommand", resourceCulture);
            }
        }
        
        public static string DownloadArchivePageControl_ArchiveFragments {
            get {
                return ResourceManager.GetString("DownloadArchivePageControl_ArchiveFragments", resourceCulture);
            }
        }
        
        public static string DownloadArchivePageControl_ExportArchiveMode_OneFile {
            get {
                return ResourceManager.GetString("DownloadArchivePageControl_ExportArchiveMode_OneFile", resourceCulture);
            }
        }
        
        public static string DownloadArchivePageControl_ExportArchiveMode_Separate {
            get {
                return ResourceManager.GetString("DownloadArchivePageControl_ExportArchiveMode_Separate", resourceCulture);
            }
        }
        
        public static string DownloadArchivePageControl_ExportCommand {
            get {
                return ResourceManager.GetString("DownloadArchivePageControl_ExportCommand", resourceCulture);
            }
        }
        
        public static string DownloadArchivePageControl_SelectedChannel {
            get {
                return ResourceManager.GetString("DownloadArchivePageControl_SelectedChannel", resourceCulture);
            }
        }
        
        public static string DownloadArchivePageControl_TableFilterChecked {
            get {
                return ResourceManager.GetString("DownloadArchivePageControl_TableFilterChecked", resourceCulture);
            }
        }
        
        public static string DownloadArchivePageControl_TableFilterUnChecked {
            get {
                return ResourceManager.GetString("DownloadArchivePageControl_TableFilterUnChecked", resourceCulture);
            }
        }
        
        public static string DownloadFast_Filename {
            get {
                return ResourceManager.GetString("DownloadFast_Filename", resourceCulture);
            }
        }
        
        public static string DownloadFast_IntervalEnd {
            get {
                return ResourceManager.GetString("DownloadFast_IntervalEnd", resourceCulture);
            }
        }
        
        public static string DownloadFast_IntervalStart {
            get {
                return ResourceManager.GetString("DownloadFast_IntervalStart", resourceCulture);
            }
        }
        
        public static string DownloadFast_SelectInterval {
            get {
                return ResourceManager.GetString("DownloadFast_SelectInterval", resourceCulture);
            }
        }
        
        public static string DownloadFastDateTimeIntervalValidationError {
            get {
                return ResourceManager.GetString("DownloadFastDateTimeIntervalValidationError", resourceCulture);
            }
        }
        
        public static string DrivesDeviceHeader {
            get {
                return ResourceManager.GetString("DrivesDeviceHeader", resourceCulture);
            }
        }
        
        public static string EditButtonText {
            get {
                return ResourceManager.GetString("EditButtonText", resourceCulture);
            }
        }
        
        public static string EmptyGridsTitle {
            get {
                return ResourceManager.GetString("EmptyGridsTitle", resourceCulture);
            }
        }
        
        public static string EmptyLayoutLabelText {
            get {
                return ResourceManager.GetString("EmptyLayoutLabelText", resourceCulture);
            }
        }
        
        public static string EmptySavedGridsTitle {
            get {
                return ResourceManager.GetString("EmptySavedGridsTitle", resourceCulture);
            }
        }
        
        public static string End {
            get {
                return ResourceManager.GetString("End", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap EndCell {
            get {
                object obj = ResourceManager.GetObject("EndCell", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap EndCellDisabled {
            get {
                object obj = ResourceManager.GetObject("EndCellDisabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap EndCellInActive {
            get {
                object obj = ResourceManager.GetObject("EndCellInActive", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string ErrorPeriodMessage {
            get {
                return ResourceManager.GetString("ErrorPeriodMessage", resourceCulture);
            }
        }
        
        public static string ErrorTitle {
            get {
                return ResourceManager.GetString("ErrorTitle", resourceCulture);
            }
        }
        
        public static string EventFilter {
            get {
                return ResourceManager.GetString("EventFilter", resourceCulture);
            }
        }
        
        public static string ExportAvi {
            get {
                return ResourceManager.GetString("ExportAvi", resourceCulture);
            }
        }
        
        public static string ExportBusyIndicatorFileMessage {
            get {
                return ResourceManager.GetString("ExportBusyIndicatorFileMessage", resourceCulture);
            }
        }
        
        public static string ExportBusyIndicatorForFileMessage {
            get {
                return ResourceManager.GetString("ExportBusyIndicatorForFileMessage", resourceCulture);
            }
        }
        
        public static string ExportBusyIndicatorForFragmentMessage {
            get {
                return ResourceManager.GetString("ExportBusyIndicatorForFragmentMessage", resourceCulture);
            }
        }
        
        public static string ExportBusyIndicatorLocalArchiveTitle {
            get {
                return ResourceManager.GetString("ExportBusyIndicatorLocalArchiveTitle", resourceCulture);
            }
        }
        
        public static string ExportBusyIndicatorStopCommand {
            get {
                return ResourceManager.GetString("ExportBusyIndicatorStopCommand", resourceCulture);
            }
        }
        
        public static string ExportByEvent {
            get {
                return ResourceManager.GetString("ExportByEvent", resourceCulture);
            }
        }
        
        public static string ExportByTime {
            get {
                return ResourceManager.GetString("ExportByTime", resourceCulture);
            }
        }
        
        public static string ExportFastMenuItem {
            get {
                return ResourceManager.GetString("ExportFastMenuItem", resourceCulture);
            }
        }
        
        public static string ExportFiles {
            get {
                return ResourceManager.GetString("ExportFiles", resourceCulture);
            }
        }
        
        public static string ExportFilesInFile {
            get {
                return ResourceManager.GetString("ExportFilesInFile", resourceCulture);
            }
        }
        
        public static string ExportFinish {
            get {
                return ResourceManager.GetString("ExportFinish", resourceCulture);
            }
        }
        
        public static string ExportRecords {
            get {
                return ResourceManager.GetString("ExportRecords", resourceCulture);
            }
        }
        
        public static string ExportRecordsTooltip {
            get {
                return ResourceManager.GetString("ExportRecordsTooltip", resourceCulture);
            }
        }
        
        public static string ExportRecordsTooltip1 {
            get {
                return ResourceManager.GetString("ExportRecordsTooltip1", resourceCulture);
            }
        }
        
        public static string ExportRva {
            get {
                return ResourceManager.GetString("ExportRva", resourceCulture);
            }
        }

        public static string ExportToCSV {
            get {
                return ResourceManager.GetString("ExportToCSV", resourceCulture);
            }
        }
        
        public static string ExportWindowTitle {
            get {
                return ResourceManager.GetString("ExportWindowTitle", resourceCulture);
            }
        }
        
        public static string FailedRemovingDevicesDialog_FailedDevicesList_Bottom {
            get {
                return ResourceManager.GetString("FailedRemovingDevicesDialog_FailedDevicesList_Bottom", resourceCulture);
            }
        }
        
        public static string FailedRemovingDevicesDialog_FailedDevicesList_Top {
            get {
                return ResourceManager.GetString("FailedRemovingDevicesDialog_FailedDevicesList_Top", resourceCulture);
            }
        }
        
        public static string FieldMustContainLeastLetterNumber {
            get {
                return ResourceManager.GetString("FieldMustContainLeastLetterNumber", resourceCulture);
            }
        }
        
        public static string FileNotExist {
            get {
                return ResourceManager.GetString("FileNotExist", resourceCulture);
            }
        }
        
        public static string FileNotExistForChannel {
            get {
                return ResourceManager.GetString("FileNotExistForChannel", resourceCulture);
            }
        }
        
        public static string FileNotExistPeriod {
            get {
                return ResourceManager.GetString("FileNotExistPeriod", resourceCulture);
            }
        }
        
        public static string FileNotExistShort {
            get {
                return ResourceManager.GetString("FileNotExistShort", resourceCulture);
            }
        }
        
        public static string FileSystemHeader {
            get {
                return ResourceManager.GetString("FileSystemHeader", resourceCulture);
            }
        }
        
        public static string FilterByTime {
            get {
                return ResourceManager.GetString("FilterByTime", resourceCulture);
            }
        }
        
        public static string FilterControl_SearchPeriodLength {
            get {
                return ResourceManager.GetString("FilterControl_SearchPeriodLength", resourceCulture);
            }
        }

        public static string FilterText {
            get {
                return ResourceManager.GetString("FilterText", resourceCulture);
            }
        }
        
        public static string FindRecord {
            get {
                return ResourceManager.GetString("FindRecord", resourceCulture);
            }
        }
        
        public static string FindRecordCancel {
            get {
                return ResourceManager.GetString("FindRecordCancel", resourceCulture);
            }
        }
        
        public static string FindServerAutoControl_DisplayConfigSystemName {
            get {
                return ResourceManager.GetString("FindServerAutoControl_DisplayConfigSystemName", resourceCulture);
            }
        }
        
        public static string FindServerAutoControl_IpInBd {
            get {
                return ResourceManager.GetString("FindServerAutoControl_IpInBd", resourceCulture);
            }
        }
        
        public static string FindServerAutoControl_Port {
            get {
                return ResourceManager.GetString("FindServerAutoControl_Port", resourceCulture);
            }
        }
        
        public static string FindServerAutoControl_ServerDisplayName {
            get {
                return ResourceManager.GetString("FindServerAutoControl_ServerDisplayName", resourceCulture);
            }
        }
        
        public static string FindServerAutoControl_Version {
            get {
                return ResourceManager.GetString("FindServerAutoControl_Version", resourceCulture);
            }
        }
        
        public static string FindServerAutoState_ServersNotFounded {
            get {
                return ResourceManager.GetString("FindServerAutoState_ServersNotFounded", resourceCulture);
            }
        }
        
        public static string FindServerControl_Close {
            get {
                return ResourceManager.GetString("FindServerControl_Close", resourceCulture);
            }
        }
        
        public static string FindServerControl_FindServer {
            get {
                return ResourceManager.GetString("FindServerControl_FindServer", resourceCulture);
            }
        }
        
        public static string FindServerManualControl_Header {
            get {
                return ResourceManager.GetString("FindServerManualControl_Header", resourceCulture);
            }
        }
        
        public static string FindServerManualControl_IP {
            get {
                return ResourceManager.GetString("FindServerManualControl_IP", resourceCulture);
            }
        }
        
        public static string FindServerManualControl_Port {
            get {
                return ResourceManager.GetString("FindServerManualControl_Port", resourceCulture);
            }
        }
        
        public static string Focus {
            get {
                return ResourceManager.GetString("Focus", resourceCulture);
            }
        }
        
        public static string FolderAlreadyAddedMessage {
            get {
                return ResourceManager.GetString("FolderAlreadyAddedMessage", resourceCulture);
            }
        }
        
        public static string FolderBrowserDialogControl_AddFolder {
            get {
                return ResourceManager.GetString("FolderBrowserDialogControl_AddFolder", resourceCulture);
            }
        }
        
        public static string FolderIsSubFolderMessage {
            get {
                return ResourceManager.GetString("FolderIsSubFolderMessage", resourceCulture);
            }
        }
        
        public static string FolderNotFoundMessage {
            get {
                return ResourceManager.GetString("FolderNotFoundMessage", resourceCulture);
            }
        }
        
        public static string From {
            get {
                return ResourceManager.GetString("From", resourceCulture);
            }
        }
        
        public static string GoRound {
            get {
                return ResourceManager.GetString("GoRound", resourceCulture);
            }
        }
        
        public static string GridsMenuItemTitle {
            get {
                return ResourceManager.GetString("GridsMenuItemTitle", resourceCulture);
            }
        }
        
        public static string GroupConfigDeviceControl_AvailableTemplates {
            get {
                return ResourceManager.GetString("GroupConfigDeviceControl_AvailableTemplates", resourceCulture);
            }
        }
        
        public static string GroupConfigDeviceControl_AvilableTemplatesLabel {
            get {
                return ResourceManager.GetString("GroupConfigDeviceControl_AvilableTemplatesLabel", resourceCulture);
            }
        }
        
        public static string GroupConfigDeviceControl_ButtonText {
            get {
                return ResourceManager.GetString("GroupConfigDeviceControl_ButtonText", resourceCulture);
            }
        }
        
        public static string GroupConfigDeviceControl_CancelApply {
            get {
                return ResourceManager.GetString("GroupConfigDeviceControl_CancelApply", resourceCulture);
            }
        }
        
        public static string GroupConfigDeviceControl_ChannelHeader {
            get {
                return ResourceManager.GetString("GroupConfigDeviceControl_ChannelHeader", resourceCulture);
            }
        }

        public static string GroupConfigDeviceControl_ChannelsLabel {
            get {
                return ResourceManager.GetString("GroupConfigDeviceControl_ChannelsLabel", resourceCulture);
            }
        }
        
        public static string GroupConfigDeviceControl_ConfigsLabel {
            get {
                return ResourceManager.GetString("GroupConfigDeviceControl_ConfigsLabel", resourceCulture);
            }
        }
        
        public static string GroupConfigDeviceControl_CurrentTemplateHeader {
            get {
                return ResourceManager.GetString("GroupConfigDeviceControl_CurrentTemplateHeader", resourceCulture);
            }
        }
        
        public static string GroupConfigDeviceControl_DeviceHeader {
            get {
                return ResourceManager.GetString("GroupConfigDeviceControl_DeviceHeader", resourceCulture);
            }
        }
        
        public static string GroupConfigDeviceControl_Error {
            get {
                return ResourceManager.GetString("GroupConfigDeviceControl_Error", resourceCulture);
            }
        }
        
        public static string GroupConfigDeviceControl_LogLabel {
            get {
                return ResourceManager.GetString("GroupConfigDeviceControl_LogLabel", resourceCulture);
            }
        }
        
        public static string GroupConfigDeviceControl_NumberLinesDisplayedFilter {
            get {
                return ResourceManager.GetString("GroupConfigDeviceControl_NumberLinesDisplayedFilter", resourceCulture);
            }
        }
        
        public static string GroupConfigDeviceControl_NumberOfSelectedRows {
            get {
                return ResourceManager.GetString("GroupConfigDeviceControl_NumberOfSelectedRows", resourceCulture);
            }
        }
        
        public static string GroupConfigDeviceControl_ResultHeader {
            get {
                return ResourceManager.GetString("GroupConfigDeviceControl_ResultHeader", resourceCulture);
            }
        }
        
        public static string GroupConfigDeviceControl_ServerHeader {
            get {
                return ResourceManager.GetString("GroupConfigDeviceControl_ServerHeader", resourceCulture);
            }
        }
        
        public static string GroupConfigDeviceControl_SubtractSettingsFromDevice {
            get {
                return ResourceManager.GetString("GroupConfigDeviceControl_SubtractSettingsFromDevice", resourceCulture);
            }
        }
        
        public static string GroupConfigDeviceControl_Success {
            get {
                return ResourceManager.GetString("GroupConfigDeviceControl_Success", resourceCulture);
            }
        }
        
        public static string GroupConfigDeviceControl_TemplateHeader {
            get {
                return ResourceManager.GetString("GroupConfigDeviceControl_TemplateHeader", resourceCulture);
            }
        }
        
        public static string GroupConfigDeviceControl_TimeHeader {
            get {
                return ResourceManager.GetString("GroupConfigDeviceControl_TimeHeader", resourceCulture);
            }
        }
        
        public static string GroupConfigDevicesAccountSettings_Action {
            get {
                return ResourceManager.GetString("GroupConfigDevicesAccountSettings_Action", resourceCulture);
            }
        }
        
        public static string GroupConfigDevicesAccountSettings_ActionCreate {
            get {
                return ResourceManager.GetString("GroupConfigDevicesAccountSettings_ActionCreate", resourceCulture);
            }
        }
        
        public static string GroupConfigDevicesAccountSettings_ActionUpdate {
            get {
                return ResourceManager.GetString("GroupConfigDevicesAccountSettings_ActionUpdate", resourceCulture);
            }
        }
        
        public static string GroupConfigDevicesAccountSettings_NewPassword {
            get {
                return ResourceManager.GetString("GroupConfigDevicesAccountSettings_NewPassword", resourceCulture);
            }
        }
        
        public static string GroupConfigDevicesAccountSettings_OldPassword {
            get {
                return ResourceManager.GetString("GroupConfigDevicesAccountSettings_OldPassword", resourceCulture);
            }
        }
        
        public static string GroupConfigDevicesAccountSettings_UserList {
            get {
                return ResourceManager.GetString("GroupConfigDevicesAccountSettings_UserList", resourceCulture);
            }
        }
        
        public static string GroupConfigDevicesAccountSettings_Username {
            get {
                return ResourceManager.GetString("GroupConfigDevicesAccountSettings_Username", resourceCulture);
            }
        }
        
        public static string GroupConfigDevicesMaintenanceSettings_Day {
            get {
                return ResourceManager.GetString("GroupConfigDevicesMaintenanceSettings_Day", resourceCulture);
            }
        }
        
        public static string GroupConfigDevicesMaintenanceSettings_Time {
            get {
                return ResourceManager.GetString("GroupConfigDevicesMaintenanceSettings_Time", resourceCulture);
            }
        }
        
        public static string GroupConfigDeviceTemplates_CreateTemplate {
            get {
                return ResourceManager.GetString("GroupConfigDeviceTemplates_CreateTemplate", resourceCulture);
            }
        }
        
        public static string GroupConfigDeviceTemplates_EditTemplate {
            get {
                return ResourceManager.GetString("GroupConfigDeviceTemplates_EditTemplate", resourceCulture);
            }
        }
        
        public static string GroupConfigDeviceTemplates_StreamSettings_Extra {
            get {
                return ResourceManager.GetString("GroupConfigDeviceTemplates_StreamSettings_Extra", resourceCulture);
            }
        }
        
        public static string GroupConfigDeviceTemplates_StreamSettings_Main {
            get {
                return ResourceManager.GetString("GroupConfigDeviceTemplates_StreamSettings_Main", resourceCulture);
            }
        }
        
        public static string GroupConfigDeviceTemplates_TemplateName {
            get {
                return ResourceManager.GetString("GroupConfigDeviceTemplates_TemplateName", resourceCulture);
            }
        }
        
        public static string GroupConfigDeviceTemplates_TimeSettings_Client {
            get {
                return ResourceManager.GetString("GroupConfigDeviceTemplates_TimeSettings_Client", resourceCulture);
            }
        }
        
        public static string GroupConfigDeviceTemplates_TimeSettings_NTP {
            get {
                return ResourceManager.GetString("GroupConfigDeviceTemplates_TimeSettings_NTP", resourceCulture);
            }
        }
        
        public static string GroupConfigDeviceTemplates_TimeSettings_NTPHeader {
            get {
                return ResourceManager.GetString("GroupConfigDeviceTemplates_TimeSettings_NTPHeader", resourceCulture);
            }
        }
        
        public static string GroupTemplateViewControl_TypeSettings {
            get {
                return ResourceManager.GetString("GroupTemplateViewControl_TypeSettings", resourceCulture);
            }
        }
        
        public static string HidePanelPTZ {
            get {
                return ResourceManager.GetString("HidePanelPTZ", resourceCulture);
            }
        }
        
        public static string IndividualConfigDeviceControl_ControlProtocol_LabelText {
            get {
                return ResourceManager.GetString("IndividualConfigDeviceControl_ControlProtocol_LabelText", resourceCulture);
            }
        }
        
        public static string IndividualConfigDeviceControl_DevicesInSystem {
            get {
                return ResourceManager.GetString("IndividualConfigDeviceControl_DevicesInSystem", resourceCulture);
            }
        }
        
        public static string IndividualConfigDeviceControl_RadioButton_OnvifControlProtocol {
            get {
                return ResourceManager.GetString("IndividualConfigDeviceControl_RadioButton_OnvifControlProtocol", resourceCulture);
            }
        }
        
        public static string IndividualConfigDeviceControl_RadioButton_SDKControlProtocol {
            get {
                return ResourceManager.GetString("IndividualConfigDeviceControl_RadioButton_SDKControlProtocol", resourceCulture);
            }
        }

        public static string IntegrationSettingsControl_Ip {
            get {
                return ResourceManager.GetString("IntegrationSettingsControl_Ip", resourceCulture);
            }
        }

        public static string IntegrationSettingsControl_Port {
            get {
                return ResourceManager.GetString("IntegrationSettingsControl_Port", resourceCulture);
            }
        }

        public static string IntegrationSettingsControl_Protocol {
            get {
                return ResourceManager.GetString("IntegrationSettingsControl_Protocol", resourceCulture);
            }
        }

        public static string IntegrationSettingsControl_State {
            get {
                return ResourceManager.GetString("IntegrationSettingsControl_State", resourceCulture);
            }
        }

        public static string IntegrationSettingsControl_StateDisable {
            get {
                return ResourceManager.GetString("IntegrationSettingsControl_StateDisable", resourceCulture);
            }
        }

        public static string IntegrationSettingsControl_StateEnable {
            get {
                return ResourceManager.GetString("IntegrationSettingsControl_StateEnable", resourceCulture);
            }
        }

        public static string IoCControls_ContainerRegistered {
            get {
                return ResourceManager.GetString("IoCControls_ContainerRegistered", resourceCulture);
            }
        }
        
        public static string IsOff {
            get {
                return ResourceManager.GetString("IsOff", resourceCulture);
            }
        }
        
        public static string IsOff1 {
            get {
                return ResourceManager.GetString("IsOff1", resourceCulture);
            }
        }
        
        public static string ListAvailableNetworks {
            get {
                return ResourceManager.GetString("ListAvailableNetworks", resourceCulture);
            }
        }
        
        public static string LocalArchiveButtonTooltipText {
            get {
                return ResourceManager.GetString("LocalArchiveButtonTooltipText", resourceCulture);
            }
        }
        
        public static string LocalArchiveWindowTitle {
            get {
                return ResourceManager.GetString("LocalArchiveWindowTitle", resourceCulture);
            }
        }
        
        public static string LocalExportMenuTitle {
            get {
                return ResourceManager.GetString("LocalExportMenuTitle", resourceCulture);
            }
        }
        
        public static string LocalExportTitle {
            get {
                return ResourceManager.GetString("LocalExportTitle", resourceCulture);
            }
        }
        
        public static string LockButtonTooltipText {
            get {
                return ResourceManager.GetString("LockButtonTooltipText", resourceCulture);
            }
        }
        
        public static string MainWindowTitle {
            get {
                return ResourceManager.GetString("MainWindowTitle", resourceCulture);
            }
        }
        
        public static string ManualAddDevice_ChannelsNumber {
            get {
                return ResourceManager.GetString("ManualAddDevice_ChannelsNumber", resourceCulture);
            }
        }
        
        public static string ManualAddDevice_DeviceAddress {
            get {
                return ResourceManager.GetString("ManualAddDevice_DeviceAddress", resourceCulture);
            }
        }
        
        public static string ManualAddDevice_DeviceAlarmsIn {
            get {
                return ResourceManager.GetString("ManualAddDevice_DeviceAlarmsIn", resourceCulture);
            }
        }
        
        public static string ManualAddDevice_DeviceAlarmsOut {
            get {
                return ResourceManager.GetString("ManualAddDevice_DeviceAlarmsOut", resourceCulture);
            }
        }
        
        public static string ManualAddDevice_DeviceHttpPort {
            get {
                return ResourceManager.GetString("ManualAddDevice_DeviceHttpPort", resourceCulture);
            }
        }
        
        public static string ManualAddDevice_DeviceLogin {
            get {
                return ResourceManager.GetString("ManualAddDevice_DeviceLogin", resourceCulture);
            }
        }
        
        public static string ManualAddDevice_DeviceName {
            get {
                return ResourceManager.GetString("ManualAddDevice_DeviceName", resourceCulture);
            }
        }
        
        public static string ManualAddDevice_DevicePassword {
            get {
                return ResourceManager.GetString("ManualAddDevice_DevicePassword", resourceCulture);
            }
        }
        
        public static string ManualAddDevice_DevicePort {
            get {
                return ResourceManager.GetString("ManualAddDevice_DevicePort", resourceCulture);
            }
        }
        
        public static string ManualAddDevice_DeviceRtspPort {
            get {
                return ResourceManager.GetString("ManualAddDevice_DeviceRtspPort", resourceCulture);
            }
        }
        
        public static string ManualAddDevice_MotionDetect {
            get {
                return ResourceManager.GetString("ManualAddDevice_MotionDetect", resourceCulture);
            }
        }
        
        public static string ManualAddDevice_RtspExtraLabel {
            get {
                return ResourceManager.GetString("ManualAddDevice_RtspExtraLabel", resourceCulture);
            }
        }
        
        public static string ManualAddDevice_RtspMainLabel {
            get {
                return ResourceManager.GetString("ManualAddDevice_RtspMainLabel", resourceCulture);
            }
        }
        
        public static string ManualAddDeviceControl_Channels {
            get {
                return ResourceManager.GetString("ManualAddDeviceControl_Channels", resourceCulture);
            }
        }
        
        public static string ManualAddServerToSystemWindow_AddCommand {
            get {
                return ResourceManager.GetString("ManualAddServerToSystemWindow_AddCommand", resourceCulture);
            }
        }
        
        public static string ManualAddServerToSystemWindow_Titile {
            get {
                return ResourceManager.GetString("ManualAddServerToSystemWindow_Titile", resourceCulture);
            }
        }
        
        public static string MarshalAlarmEventType_Detection {
            get {
                return ResourceManager.GetString("MarshalAlarmEventType_Detection", resourceCulture);
            }
        }
        
        public static string MarshalAlarmEventType_Detection_Short {
            get {
                return ResourceManager.GetString("MarshalAlarmEventType_Detection_Short", resourceCulture);
            }
        }
        
        public static string MarshalAlarmEventType_External {
            get {
                return ResourceManager.GetString("MarshalAlarmEventType_External", resourceCulture);
            }
        }
        
        public static string MarshalAlarmEventType_External_Short {
            get {
                return ResourceManager.GetString("MarshalAlarmEventType_External_Short", resourceCulture);
            }
        }
        
        public static string MarshalAlarmEventType_Input {
            get {
                return ResourceManager.GetString("MarshalAlarmEventType_Input", resourceCulture);
            }
        }
        
        public static string MarshalAlarmEventType_Input_Short {
            get {
                return ResourceManager.GetString("MarshalAlarmEventType_Input_Short", resourceCulture);
            }
        }
        
        public static string MaximizeBtnTooltipText {
            get {
                return ResourceManager.GetString("MaximizeBtnTooltipText", resourceCulture);
            }
        }
        
        public static string MaximumNumberMessagesDisplayed {
            get {
                return ResourceManager.GetString("MaximumNumberMessagesDisplayed", resourceCulture);
            }
        }
        
        public static string MenuTitle {
            get {
                return ResourceManager.GetString("MenuTitle", resourceCulture);
            }
        }
        
        public static string Message_NotRecordsForExport {
            get {
                return ResourceManager.GetString("Message_NotRecordsForExport", resourceCulture);
            }
        }
        
        public static string MinimizeAllBtnTooltipText {
            get {
                return ResourceManager.GetString("MinimizeAllBtnTooltipText", resourceCulture);
            }
        }
        
        public static string MinimizeBtnTooltipText {
            get {
                return ResourceManager.GetString("MinimizeBtnTooltipText", resourceCulture);
            }
        }
        
        public static string MonitoringControl_Abort {
            get {
                return ResourceManager.GetString("MonitoringControl_Abort", resourceCulture);
            }
        }
        
        public static string MonitoringControl_AbortAllCommand {
            get {
                return ResourceManager.GetString("MonitoringControl_AbortAllCommand", resourceCulture);
            }
        }
        
        public static string MonitoringControl_DeleteSelectedCommand {
            get {
                return ResourceManager.GetString("MonitoringControl_DeleteSelectedCommand", resourceCulture);
            }
        }
        
        public static string MonitoringControl_Export_ToolTip_Delete {
            get {
                return ResourceManager.GetString("MonitoringControl_Export_ToolTip_Delete", resourceCulture);
            }
        }
        
        public static string MonitoringControl_Export_ToolTip_Restart {
            get {
                return ResourceManager.GetString("MonitoringControl_Export_ToolTip_Restart", resourceCulture);
            }
        }
        
        public static string MonitoringControl_Export_ToolTip_Stop {
            get {
                return ResourceManager.GetString("MonitoringControl_Export_ToolTip_Stop", resourceCulture);
            }
        }
        
        public static string MonitoringControl_SyncResultServerListVm_OpenManualSyncCommand {
            get {
                return ResourceManager.GetString("MonitoringControl_SyncResultServerListVm_OpenManualSyncCommand", resourceCulture);
            }
        }
        
        public static string MonitoringControl_SyncResultServerListVm_RefreshCommand {
            get {
                return ResourceManager.GetString("MonitoringControl_SyncResultServerListVm_RefreshCommand", resourceCulture);
            }
        }
        
        public static string MonitoringTasks {
            get {
                return ResourceManager.GetString("MonitoringTasks", resourceCulture);
            }
        }
        
        public static string MonitoringTitle {
            get {
                return ResourceManager.GetString("MonitoringTitle", resourceCulture);
            }
        }
        
        public static string MoveSelectedChannels {
            get {
                return ResourceManager.GetString("MoveSelectedChannels", resourceCulture);
            }
        }
        
        public static string nbgNavigationViewPanel_LeftHeader {
            get {
                return ResourceManager.GetString("nbgNavigationViewPanel_LeftHeader", resourceCulture);
            }
        }
        
        public static string nbgNavigationViewPanel_RightHeader {
            get {
                return ResourceManager.GetString("nbgNavigationViewPanel_RightHeader", resourceCulture);
            }
        }
        
        public static string NewWindow {
            get {
                return ResourceManager.GetString("NewWindow", resourceCulture);
            }
        }
        
        public static string NewWindowTitle {
            get {
                return ResourceManager.GetString("NewWindowTitle", resourceCulture);
            }
        }
        
        public static string NoCreatedWorkplaceAddedSystem {
            get {
                return ResourceManager.GetString("NoCreatedWorkplaceAddedSystem", resourceCulture);
            }
        }
        
        public static string NoRecord {
            get {
                return ResourceManager.GetString("NoRecord", resourceCulture);
            }
        }
        
        public static string NoRightsWriteToFolder {
            get {
                return ResourceManager.GetString("NoRightsWriteToFolder", resourceCulture);
            }
        }
        
        public static string NotEnoughPrivileges {
            get {
                return ResourceManager.GetString("NotEnoughPrivileges", resourceCulture);
            }
        }
        
        public static string NotRecorded {
            get {
                return ResourceManager.GetString("NotRecorded", resourceCulture);
            }
        }
        
        public static string NoWorkplaceAddedSystem {
            get {
                return ResourceManager.GetString("NoWorkplaceAddedSystem", resourceCulture);
            }
        }
        
        public static string NumericValueToFrameConverter_Frame {
            get {
                return ResourceManager.GetString("NumericValueToFrameConverter_Frame", resourceCulture);
            }
        }
        
        public static string NumericValueToFrameConverter_Second {
            get {
                return ResourceManager.GetString("NumericValueToFrameConverter_Second", resourceCulture);
            }
        }
        
        public static string OkText {
            get {
                return ResourceManager.GetString("OkText", resourceCulture);
            }
        }
        
        public static string OnlineBottomView_Off {
            get {
                return ResourceManager.GetString("OnlineBottomView_Off", resourceCulture);
            }
        }
        
        public static string OnlineBottomView_On {
            get {
                return ResourceManager.GetString("OnlineBottomView_On", resourceCulture);
            }
        }
        
        public static string OnLineTitle {
            get {
                return ResourceManager.GetString("OnLineTitle", resourceCulture);
            }
        }
        
        public static string OpenedWindowsTitle {
            get {
                return ResourceManager.GetString("OpenedWindowsTitle", resourceCulture);
            }
        }
        
        public static string OpenSurveilanceToolInNewWindowBtnTooltipText {
            get {
                return ResourceManager.GetString("OpenSurveilanceToolInNewWindowBtnTooltipText", resourceCulture);
            }
        }
        
        public static string OpenSysLogButtonTooltip {
            get {
                return ResourceManager.GetString("OpenSysLogButtonTooltip", resourceCulture);
            }
        }
        
        public static string OpenToolbarButtonIsCheckedTooltipText {
            get {
                return ResourceManager.GetString("OpenToolbarButtonIsCheckedTooltipText", resourceCulture);
            }
        }
        
        public static string OpenToolbarButtonTooltipText {
            get {
                return ResourceManager.GetString("OpenToolbarButtonTooltipText", resourceCulture);
            }
        }
        
        public static string Operator {
            get {
                return ResourceManager.GetString("Operator", resourceCulture);
            }
        }
        
        public static string OperatorAlreadyStarted_Caption {
            get {
                return ResourceManager.GetString("OperatorAlreadyStarted_Caption", resourceCulture);
            }
        }
        
        public static string OperatorAlreadyStarted_Text {
            get {
                return ResourceManager.GetString("OperatorAlreadyStarted_Text", resourceCulture);
            }
        }
        
        public static string PacketSize_CopyToAllChannels {
            get {
                return ResourceManager.GetString("PacketSize_CopyToAllChannels", resourceCulture);
            }
        }
        
        public static string PacketSize_CopyWithFilters {
            get {
                return ResourceManager.GetString("PacketSize_CopyWithFilters", resourceCulture);
            }
        }
        
        public static string PasswordDevicesControl_LoginText {
            get {
                return ResourceManager.GetString("PasswordDevicesControl_LoginText", resourceCulture);
            }
        }
        
        public static string PasswordDevicesControl_PasswordText {
            get {
                return ResourceManager.GetString("PasswordDevicesControl_PasswordText", resourceCulture);
            }
        }
        
        public static string Path {
            get {
                return ResourceManager.GetString("Path", resourceCulture);
            }
        }
        
        public static string PreRecordModesView_Off {
            get {
                return ResourceManager.GetString("PreRecordModesView_Off", resourceCulture);
            }
        }
        
        public static string PreRecordModesView_On {
            get {
                return ResourceManager.GetString("PreRecordModesView_On", resourceCulture);
            }
        }
        
        public static string PreRecordModesView_PreDisable {
            get {
                return ResourceManager.GetString("PreRecordModesView_PreDisable", resourceCulture);
            }
        }
        
        public static string PreRecordModesView_PreRecordEnable {
            get {
                return ResourceManager.GetString("PreRecordModesView_PreRecordEnable", resourceCulture);
            }
        }
        
        public static string PreRecordParameters_CopyToAllChannels {
            get {
                return ResourceManager.GetString("PreRecordParameters_CopyToAllChannels", resourceCulture);
            }
        }
        
        public static string PreRecordParameters_CopyToAllChannelsWithFilters {
            get {
                return ResourceManager.GetString("PreRecordParameters_CopyToAllChannelsWithFilters", resourceCulture);
            }
        }
        
        public static string Presetting {
            get {
                return ResourceManager.GetString("Presetting", resourceCulture);
            }
        }
        
        public static string ProgramVersion {
            get {
                return ResourceManager.GetString("ProgramVersion", resourceCulture);
            }
        }
        
        public static string PropertyTagError {
            get {
                return ResourceManager.GetString("PropertyTagError", resourceCulture);
            }
        }
        
        public static string PTZ_NotSupported {
            get {
                return ResourceManager.GetString("PTZ_NotSupported", resourceCulture);
            }
        }
        
        public static string PtzControlView_EnablePTZ {
            get {
                return ResourceManager.GetString("PtzControlView_EnablePTZ", resourceCulture);
            }
        }
        
        public static string QuestionCloseVideo {
            get {
                return ResourceManager.GetString("QuestionCloseVideo", resourceCulture);
            }
        }
        
        public static string QuestionOpenVideo {
            get {
                return ResourceManager.GetString("QuestionOpenVideo", resourceCulture);
            }
        }
        
        public static string Record {
            get {
                return ResourceManager.GetString("Record", resourceCulture);
            }
        }
        
        public static string RecordableStream_CopyToAllChannels {
            get {
                return ResourceManager.GetString("RecordableStream_CopyToAllChannels", resourceCulture);
            }
        }
        
        public static string RecordableStream_CopyWithFilters {
            get {
                return ResourceManager.GetString("RecordableStream_CopyWithFilters", resourceCulture);
            }
        }
        
        public static string Recorded {
            get {
                return ResourceManager.GetString("Recorded", resourceCulture);
            }
        }
        
        public static string RecordFolderNotEmptyMessage {
            get {
                return ResourceManager.GetString("RecordFolderNotEmptyMessage", resourceCulture);
            }
        }
        
        public static string RecordFolderSizeLargerThanQuotaMessage {
            get {
                return ResourceManager.GetString("RecordFolderSizeLargerThanQuotaMessage", resourceCulture);
            }
        }
        
        public static string Recording {
            get {
                return ResourceManager.GetString("Recording", resourceCulture);
            }
        }
        
        public static string RecordModesView_Additional1 {
            get {
                return ResourceManager.GetString("RecordModesView_Additional1", resourceCulture);
            }
        }
        
        public static string RecordModesView_Additional2 {
            get {
                return ResourceManager.GetString("RecordModesView_Additional2", resourceCulture);
            }
        }
        
        public static string RecordModesView_Additional3 {
            get {
                return ResourceManager.GetString("RecordModesView_Additional3", resourceCulture);
            }
        }
        
        public static string RecordModesView_Columns_Bitrate {
            get {
                return ResourceManager.GetString("RecordModesView_Columns_Bitrate", resourceCulture);
            }
        }
        
        public static string RecordModesView_Columns_BufferSize {
            get {
                return ResourceManager.GetString("RecordModesView_Columns_BufferSize", resourceCulture);
            }
        }
        
        public static string RecordModesView_Columns_Channel {
            get {
                return ResourceManager.GetString("RecordModesView_Columns_Channel", resourceCulture);
            }
        }
        
        public static string RecordModesView_Columns_Device {
            get {
                return ResourceManager.GetString("RecordModesView_Columns_Device", resourceCulture);
            }
        }
        
        public static string RecordModesView_Columns_Duration {
            get {
                return ResourceManager.GetString("RecordModesView_Columns_Duration", resourceCulture);
            }
        }
        
        public static string RecordModesView_Columns_PacketSize {
            get {
                return ResourceManager.GetString("RecordModesView_Columns_PacketSize", resourceCulture);
            }
        }
        
        public static string RecordModesView_Columns_PreRecord {
            get {
                return ResourceManager.GetString("RecordModesView_Columns_PreRecord", resourceCulture);
            }
        }
        
        public static string RecordModesView_Columns_RecordFolder {
            get {
                return ResourceManager.GetString("RecordModesView_Columns_RecordFolder", resourceCulture);
            }
        }
        
        public static string RecordModesView_Columns_ScheduleType {
            get {
                return ResourceManager.GetString("RecordModesView_Columns_ScheduleType", resourceCulture);
            }
        }
        
        public static string RecordModesView_Columns_StreamType {
            get {
                return ResourceManager.GetString("RecordModesView_Columns_StreamType", resourceCulture);
            }
        }
        
        public static string RecordModesView_ContextMenu_CopyToAllChannels {
            get {
                return ResourceManager.GetString("RecordModesView_ContextMenu_CopyToAllChannels", resourceCulture);
            }
        }
        
        public static string RecordModesView_ContextMenu_CopyWithFilters {
            get {
                return ResourceManager.GetString("RecordModesView_ContextMenu_CopyWithFilters", resourceCulture);
            }
        }
        
        public static string RecordModesView_Main {
            get {
                return ResourceManager.GetString("RecordModesView_Main", resourceCulture);
            }
        }
        
        public static string RecordModesView_Off {
            get {
                return ResourceManager.GetString("RecordModesView_Off", resourceCulture);
            }
        }
        
        public static string RecordModesView_OnSchedule {
            get {
                return ResourceManager.GetString("RecordModesView_OnSchedule", resourceCulture);
            }
        }
        
        public static string RecordModesView_Scheduled {
            get {
                return ResourceManager.GetString("RecordModesView_Scheduled", resourceCulture);
            }
        }
        
        public static string RecordsFound {
            get {
                return ResourceManager.GetString("RecordsFound", resourceCulture);
            }
        }
        
        public static string RecordsMinimumGapTooltip {
            get {
                return ResourceManager.GetString("RecordsMinimumGapTooltip", resourceCulture);
            }
        }
        
        public static string RecordsMinimumGapUnit {
            get {
                return ResourceManager.GetString("RecordsMinimumGapUnit", resourceCulture);
            }
        }
        
        public static string Refresh {
            get {
                return ResourceManager.GetString("Refresh", resourceCulture);
            }
        }
        
        public static string RefreshButtonText {
            get {
                return ResourceManager.GetString("RefreshButtonText", resourceCulture);
            }
        }
        
        public static string RemovePassword {
            get {
                return ResourceManager.GetString("RemovePassword", resourceCulture);
            }
        }
        
        public static string RemoveText {
            get {
                return ResourceManager.GetString("RemoveText", resourceCulture);
            }
        }
        
        public static string RequiresExistingSchedule {
            get {
                return ResourceManager.GetString("RequiresExistingSchedule", resourceCulture);
            }
        }
        
        public static string RestartWindow_ButtonRestart {
            get {
                return ResourceManager.GetString("RestartWindow_ButtonRestart", resourceCulture);
            }
        }
        
        public static string RestoreDownBtnTooltipText {
            get {
                return ResourceManager.GetString("RestoreDownBtnTooltipText", resourceCulture);
            }
        }
        
        public static string RestoreDownBtnTooltipText1 {
            get {
                return ResourceManager.GetString("RestoreDownBtnTooltipText1", resourceCulture);
            }
        }
        
        public static string RestrictionSelectedDiskVolume {
            get {
                return ResourceManager.GetString("RestrictionSelectedDiskVolume", resourceCulture);
            }
        }
        
        public static string RetranslatorSettingsControl_HighestUdpMulticastAddress {
            get {
                return ResourceManager.GetString("RetranslatorSettingsControl_HighestUdpMulticastAddress", resourceCulture);
            }
        }
        
        public static string RetranslatorSettingsControl_IP {
            get {
                return ResourceManager.GetString("RetranslatorSettingsControl_IP", resourceCulture);
            }
        }
        
        public static string RetranslatorSettingsControl_LowestUdpMulticastAddress {
            get {
                return ResourceManager.GetString("RetranslatorSettingsControl_LowestUdpMulticastAddress", resourceCulture);
            }
        }
        
        public static string RetranslatorSettingsControl_Port {
            get {
                return ResourceManager.GetString("RetranslatorSettingsControl_Port", resourceCulture);
            }
        }
        
        public static string RetranslatorSettingsControl_Protocol {
            get {
                return ResourceManager.GetString("RetranslatorSettingsControl_Protocol", resourceCulture);
            }
        }
        
        public static string RolesControl_Action {
            get {
                return ResourceManager.GetString("RolesControl_Action", resourceCulture);
            }
        }
        
        public static string RolesControl_Comment {
            get {
                return ResourceManager.GetString("RolesControl_Comment", resourceCulture);
            }
        }
        
        public static string RolesControl_Name {
            get {
                return ResourceManager.GetString("RolesControl_Name", resourceCulture);
            }
        }
        
        public static string RolesControl_Roles {
            get {
                return ResourceManager.GetString("RolesControl_Roles", resourceCulture);
            }
        }
        
        public static string RolesControl_Users {
            get {
                return ResourceManager.GetString("RolesControl_Users", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap RollCell {
            get {
                object obj = ResourceManager.GetObject("RollCell", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap RollCell2 {
            get {
                object obj = ResourceManager.GetObject("RollCell2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string RtspAcceleratedPlayback_AllFramesDecode {
            get {
                return ResourceManager.GetString("RtspAcceleratedPlayback_AllFramesDecode", resourceCulture);
            }
        }
        
        public static string RtspAcceleratedPlayback_DoubleSpeed {
            get {
                return ResourceManager.GetString("RtspAcceleratedPlayback_DoubleSpeed", resourceCulture);
            }
        }
        
        public static string RtspAcceleratedPlayback_EightsSpeed {
            get {
                return ResourceManager.GetString("RtspAcceleratedPlayback_EightsSpeed", resourceCulture);
            }
        }
        
        public static string RtspAcceleratedPlayback_FourthSpeed {
            get {
                return ResourceManager.GetString("RtspAcceleratedPlayback_FourthSpeed", resourceCulture);
            }
        }
        
        public static string RtspAcceleratedPlayback_IFramesDecode {
            get {
                return ResourceManager.GetString("RtspAcceleratedPlayback_IFramesDecode", resourceCulture);
            }
        }
        
        public static string RtspAcceleratedPlayback_SixteensSpeed {
            get {
                return ResourceManager.GetString("RtspAcceleratedPlayback_SixteensSpeed", resourceCulture);
            }
        }
        
        public static string RtspAcceleratedPlayback_Tooltip {
            get {
                return ResourceManager.GetString("RtspAcceleratedPlayback_Tooltip", resourceCulture);
            }
        }
        
        public static string RtspPath {
            get {
                return ResourceManager.GetString("RtspPath", resourceCulture);
            }
        }
        
        public static string RunPatrolBtnText {
            get {
                return ResourceManager.GetString("RunPatrolBtnText", resourceCulture);
            }
        }
        
        public static string RunPatrolLabelText {
            get {
                return ResourceManager.GetString("RunPatrolLabelText", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap Save {
            get {
                object obj = ResourceManager.GetObject("Save", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string SaveAsDuplicateNameDialogView_AlreadyExists {
            get {
                return ResourceManager.GetString("SaveAsDuplicateNameDialogView_AlreadyExists", resourceCulture);
            }
        }
        
        public static string SaveAsDuplicateNameDialogView_Replace {
            get {
                return ResourceManager.GetString("SaveAsDuplicateNameDialogView_Replace", resourceCulture);
            }
        }
        
        public static string SaveAsDuplicateNameDialogView_SavingLayout {
            get {
                return ResourceManager.GetString("SaveAsDuplicateNameDialogView_SavingLayout", resourceCulture);
            }
        }
        
        public static string SaveButtonText {
            get {
                return ResourceManager.GetString("SaveButtonText", resourceCulture);
            }
        }
        
        public static string SavedGridNotSavedGridTitle {
            get {
                return ResourceManager.GetString("SavedGridNotSavedGridTitle", resourceCulture);
            }
        }
        
        public static string SavedGridsListBox_AvailableGrids {
            get {
                return ResourceManager.GetString("SavedGridsListBox_AvailableGrids", resourceCulture);
            }
        }
        
        public static string SavedGridsListBox_CurrentGrid {
            get {
                return ResourceManager.GetString("SavedGridsListBox_CurrentGrid", resourceCulture);
            }
        }
        
        public static string SavedGridsListBox_DeleteFromList {
            get {
                return ResourceManager.GetString("SavedGridsListBox_DeleteFromList", resourceCulture);
            }
        }
        
        public static string SavedGridsListBox_DoubleMouseCommandLabel {
            get {
                return ResourceManager.GetString("SavedGridsListBox_DoubleMouseCommandLabel", resourceCulture);
            }
        }
        
        public static string SavedGridsListBox_SavedSurveillances {
            get {
                return ResourceManager.GetString("SavedGridsListBox_SavedSurveillances", resourceCulture);
            }
        }
        
        public static string SavedGridsListTitle {
            get {
                return ResourceManager.GetString("SavedGridsListTitle", resourceCulture);
            }
        }
        
        public static string SavedGridsTitle {
            get {
                return ResourceManager.GetString("SavedGridsTitle", resourceCulture);
            }
        }
        
        public static string SavedLayouts {
            get {
                return ResourceManager.GetString("SavedLayouts", resourceCulture);
            }
        }
        
        public static string SaveSurveillanceWindow_Cancel {
            get {
                return ResourceManager.GetString("SaveSurveillanceWindow_Cancel", resourceCulture);
            }
        }
        
        public static string SaveSurveillanceWindow_LabelName {
            get {
                return ResourceManager.GetString("SaveSurveillanceWindow_LabelName", resourceCulture);
            }
        }
        
        public static string SaveSurveillanceWindow_Ok {
            get {
                return ResourceManager.GetString("SaveSurveillanceWindow_Ok", resourceCulture);
            }
        }
        
        public static string SaveSurveillanceWindow_Title {
            get {
                return ResourceManager.GetString("SaveSurveillanceWindow_Title", resourceCulture);
            }
        }
        
        public static string ScheduleAddEditDialog_NameLabel {
            get {
                return ResourceManager.GetString("ScheduleAddEditDialog_NameLabel", resourceCulture);
            }
        }
        
        public static string ScheduleCopyMode_CopySelectedDailyScheduleFromFriday {
            get {
                return ResourceManager.GetString("ScheduleCopyMode_CopySelectedDailyScheduleFromFriday", resourceCulture);
            }
        }
        
        public static string ScheduleCopyMode_CopySelectedDailyScheduleFromHoliday {
            get {
                return ResourceManager.GetString("ScheduleCopyMode_CopySelectedDailyScheduleFromHoliday", resourceCulture);
            }
        }
        
        public static string ScheduleCopyMode_CopySelectedDailyScheduleFromMonday {
            get {
                return ResourceManager.GetString("ScheduleCopyMode_CopySelectedDailyScheduleFromMonday", resourceCulture);
            }
        }
        
        public static string ScheduleCopyMode_CopySelectedDailyScheduleFromSaturday {
            get {
                return ResourceManager.GetString("ScheduleCopyMode_CopySelectedDailyScheduleFromSaturday", resourceCulture);
            }
        }
        
        public static string ScheduleCopyMode_CopySelectedDailyScheduleFromSunday {
            get {
                return ResourceManager.GetString("ScheduleCopyMode_CopySelectedDailyScheduleFromSunday", resourceCulture);
            }
        }
        
        public static string ScheduleCopyMode_CopySelectedDailyScheduleFromThursday {
            get {
                return ResourceManager.GetString("ScheduleCopyMode_CopySelectedDailyScheduleFromThursday", resourceCulture);
            }
        }
        
        public static string ScheduleCopyMode_CopySelectedDailyScheduleFromTuesday {
            get {
                return ResourceManager.GetString("ScheduleCopyMode_CopySelectedDailyScheduleFromTuesday", resourceCulture);
            }
        }
        
        public static string ScheduleCopyMode_CopySelectedDailyScheduleFromWednesday {
            get {
                return ResourceManager.GetString("ScheduleCopyMode_CopySelectedDailyScheduleFromWednesday", resourceCulture);
            }
        }
        
        public static string ScheduleCopyMode_CopySelectedDailyScheduleToAllDays {
            get {
                return ResourceManager.GetString("ScheduleCopyMode_CopySelectedDailyScheduleToAllDays", resourceCulture);
            }
        }
        
        public static string ScheduleCopyMode_CopySelectedDailyScheduleToAllDaysAndHolidays {
            get {
                return ResourceManager.GetString("ScheduleCopyMode_CopySelectedDailyScheduleToAllDaysAndHolidays", resourceCulture);
            }
        }
        
        public static string ScheduleDayControl_AddPeriod {
            get {
                return ResourceManager.GetString("ScheduleDayControl_AddPeriod", resourceCulture);
            }
        }
        
        public static string ScheduleDayControl_CleanPeriods {
            get {
                return ResourceManager.GetString("ScheduleDayControl_CleanPeriods", resourceCulture);
            }
        }
        
        public static string ScheduleDayControl_Copy {
            get {
                return ResourceManager.GetString("ScheduleDayControl_Copy", resourceCulture);
            }
        }
        
        public static string ScheduleDayControl_DeletePeriod {
            get {
                return ResourceManager.GetString("ScheduleDayControl_DeletePeriod", resourceCulture);
            }
        }
        
        public static string ScheduleDayControl_Finish {
            get {
                return ResourceManager.GetString("ScheduleDayControl_Finish", resourceCulture);
            }
        }
        
        public static string ScheduleDayControl_Start {
            get {
                return ResourceManager.GetString("ScheduleDayControl_Start", resourceCulture);
            }
        }
        
        public static string ScheduleList_TextAdd {
            get {
                return ResourceManager.GetString("ScheduleList_TextAdd", resourceCulture);
            }
        }
        
        public static string ScheduleList_TextEdit {
            get {
                return ResourceManager.GetString("ScheduleList_TextEdit", resourceCulture);
            }
        }
        
        public static string ScheduleList_TextRemove {
            get {
                return ResourceManager.GetString("ScheduleList_TextRemove", resourceCulture);
            }
        }
        
        public static string ScheduleListControl_DefaultScheduleToolTip {
            get {
                return ResourceManager.GetString("ScheduleListControl_DefaultScheduleToolTip", resourceCulture);
            }
        }
        
        public static string SchedulePeriodsControl_Friday {
            get {
                return ResourceManager.GetString("SchedulePeriodsControl_Friday", resourceCulture);
            }
        }
        
        public static string SchedulePeriodsControl_HolidayCalendar {
            get {
                return ResourceManager.GetString("SchedulePeriodsControl_HolidayCalendar", resourceCulture);
            }
        }
        
        public static string SchedulePeriodsControl_HolidayCalendarTooltipText {
            get {
                return ResourceManager.GetString("SchedulePeriodsControl_HolidayCalendarTooltipText", resourceCulture);
            }
        }
        
        public static string SchedulePeriodsControl_HolidayCalendarTooltipTextDisabled {
            get {
                return ResourceManager.GetString("SchedulePeriodsControl_HolidayCalendarTooltipTextDisabled", resourceCulture);
            }
        }
        
        public static string SchedulePeriodsControl_Holidays {
            get {
                return ResourceManager.GetString("SchedulePeriodsControl_Holidays", resourceCulture);
            }
        }
        
        public static string SchedulePeriodsControl_Monday {
            get {
                return ResourceManager.GetString("SchedulePeriodsControl_Monday", resourceCulture);
            }
        }
        
        public static string SchedulePeriodsControl_Saturday {
            get {
                return ResourceManager.GetString("SchedulePeriodsControl_Saturday", resourceCulture);
            }
        }
        
        public static string SchedulePeriodsControl_Sunday {
            get {
                return ResourceManager.GetString("SchedulePeriodsControl_Sunday", resourceCulture);
            }
        }
        
        public static string SchedulePeriodsControl_Thursday {
            get {
                return ResourceManager.GetString("SchedulePeriodsControl_Thursday", resourceCulture);
            }
        }
        
        public static string SchedulePeriodsControl_Tuesday {
            get {
                return ResourceManager.GetString("SchedulePeriodsControl_Tuesday", resourceCulture);
            }
        }
        
        public static string SchedulePeriodsControl_Wednesday {
            get {
                return ResourceManager.GetString("SchedulePeriodsControl_Wednesday", resourceCulture);
            }
        }
        
        public static string SchedulesListControl_LayoutAlreadyExists {
            get {
                return ResourceManager.GetString("SchedulesListControl_LayoutAlreadyExists", resourceCulture);
            }
        }
        
        public static string SchedulesListControl_ScheduleWithNameAlreadyExists {
            get {
                return ResourceManager.GetString("SchedulesListControl_ScheduleWithNameAlreadyExists", resourceCulture);
            }
        }
        
        public static string SelectAdditionalFlowProvided {
            get {
                return ResourceManager.GetString("SelectAdditionalFlowProvided", resourceCulture);
            }
        }
        
        public static string SelectAll {
            get {
                return ResourceManager.GetString("SelectAll", resourceCulture);
            }
        }
        
        public static string SelectedServer {
            get {
                return ResourceManager.GetString("SelectedServer", resourceCulture);
            }
        }
        
        public static string ServerSettingsControl_IP {
            get {
                return ResourceManager.GetString("ServerSettingsControl_IP", resourceCulture);
            }
        }
        
        public static string ServerSettingsControl_Name {
            get {
                return ResourceManager.GetString("ServerSettingsControl_Name", resourceCulture);
            }
        }
        
        public static string ServerSettingsControl_Port {
            get {
                return ResourceManager.GetString("ServerSettingsControl_Port", resourceCulture);
            }
        }
        
        public static string ServerSettingsControl_Protocol {
            get {
                return ResourceManager.GetString("ServerSettingsControl_Protocol", resourceCulture);
            }
        }
        
        public static string ServerView_ChooseAll {
            get {
                return ResourceManager.GetString("ServerView_ChooseAll", resourceCulture);
            }
        }
        
        public static string ServerView_GoBack {
            get {
                return ResourceManager.GetString("ServerView_GoBack", resourceCulture);
            }
        }
        
        public static string SessionLogSettingsWindow_AvailableRangeValuesFrom {
            get {
                return ResourceManager.GetString("SessionLogSettingsWindow_AvailableRangeValuesFrom", resourceCulture);
            }
        }
        
        public static string SessionLogSettingsWindow_MaximumNumberMessagesDisplayed {
            get {
                return ResourceManager.GetString("SessionLogSettingsWindow_MaximumNumberMessagesDisplayed", resourceCulture);
            }
        }
        
        public static string SessionLogWindow_Channel {
            get {
                return ResourceManager.GetString("SessionLogWindow_Channel", resourceCulture);
            }
        }
        
        public static string SessionLogWindow_Date {
            get {
                return ResourceManager.GetString("SessionLogWindow_Date", resourceCulture);
            }
        }
        
        public static string SessionLogWindow_Device {
            get {
                return ResourceManager.GetString("SessionLogWindow_Device", resourceCulture);
            }
        }
        
        public static string SessionLogWindow_Message {
            get {
                return ResourceManager.GetString("SessionLogWindow_Message", resourceCulture);
            }
        }
        
        public static string SessionLogWindow_Server {
            get {
                return ResourceManager.GetString("SessionLogWindow_Server", resourceCulture);
            }
        }
        
        public static string SessionLogWindow_Settings {
            get {
                return ResourceManager.GetString("SessionLogWindow_Settings", resourceCulture);
            }
        }
        
        public static string SessionLogWindow_Time {
            get {
                return ResourceManager.GetString("SessionLogWindow_Time", resourceCulture);
            }
        }
        
        public static string SettingsBtnTooltipText {
            get {
                return ResourceManager.GetString("SettingsBtnTooltipText", resourceCulture);
            }
        }
        
        public static string SettingsTitle {
            get {
                return ResourceManager.GetString("SettingsTitle", resourceCulture);
            }
        }
        
        public static string SettingsWindowTitle {
            get {
                return ResourceManager.GetString("SettingsWindowTitle", resourceCulture);
            }
        }
        
        public static string SettingTemplates {
            get {
                return ResourceManager.GetString("SettingTemplates", resourceCulture);
            }
        }
        
        public static string SimplePlayStrategy_ToolTipDecreasePlaybackSpeed {
            get {
                return ResourceManager.GetString("SimplePlayStrategy_ToolTipDecreasePlaybackSpeed", resourceCulture);
            }
        }
        
        public static string SimplePlayStrategy_ToolTipIncreasePlaybackSpeed {
            get {
                return ResourceManager.GetString("SimplePlayStrategy_ToolTipIncreasePlaybackSpeed", resourceCulture);
            }
        }
        
        public static string SimplePlayStrategy_ToolTipPlay {
            get {
                return ResourceManager.GetString("SimplePlayStrategy_ToolTipPlay", resourceCulture);
            }
        }
        
        public static string SimplePlayStrategy_ToolTipShowNextFrame {
            get {
                return ResourceManager.GetString("SimplePlayStrategy_ToolTipShowNextFrame", resourceCulture);
            }
        }
        
        public static string SimplePlayStrategy_ToolTipShowPrevFrame {
            get {
                return ResourceManager.GetString("SimplePlayStrategy_ToolTipShowPrevFrame", resourceCulture);
            }
        }
        
        public static string SimplePlayStrategy_ToolTipStop {
            get {
                return ResourceManager.GetString("SimplePlayStrategy_ToolTipStop", resourceCulture);
            }
        }
        
        public static string SnapshootDirNotAvaliableDialog_Close {
            get {
                return ResourceManager.GetString("SnapshootDirNotAvaliableDialog_Close", resourceCulture);
            }
        }
        
        public static string SnapshootDirNotAvaliableDialog_FolderUnavailable {
            get {
                return ResourceManager.GetString("SnapshootDirNotAvaliableDialog_FolderUnavailable", resourceCulture);
            }
        }
        
        public static string SnapshootDirNotAvaliableDialog_Warning {
            get {
                return ResourceManager.GetString("SnapshootDirNotAvaliableDialog_Warning", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap snapshot {
            get {
                object obj = ResourceManager.GetObject("snapshot", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string SnapshotArchiveView_ArchiveSnapshotsLocationHeader {
            get {
                return ResourceManager.GetString("SnapshotArchiveView_ArchiveSnapshotsLocationHeader", resourceCulture);
            }
        }
        
        public static string SnapshotArchiveView_DiskSpaceOnSelectedDrive {
            get {
                return ResourceManager.GetString("SnapshotArchiveView_DiskSpaceOnSelectedDrive", resourceCulture);
            }
        }
        
        public static string SnapshotArchiveView_DiskSpaceTotal {
            get {
                return ResourceManager.GetString("SnapshotArchiveView_DiskSpaceTotal", resourceCulture);
            }
        }
        
        public static string SnapshotArchiveView_PathInfoMessage {
            get {
                return ResourceManager.GetString("SnapshotArchiveView_PathInfoMessage", resourceCulture);
            }
        }
        
        public static string SnapshotControl_SnapShotCount {
            get {
                return ResourceManager.GetString("SnapshotControl_SnapShotCount", resourceCulture);
            }
        }
        
        public static string SnapshotControl_SnapShotInterval {
            get {
                return ResourceManager.GetString("SnapshotControl_SnapShotInterval", resourceCulture);
            }
        }
        
        public static string SnapshotControl_SnapShotSerie {
            get {
                return ResourceManager.GetString("SnapshotControl_SnapShotSerie", resourceCulture);
            }
        }
        
        public static string SnapshotControl_SnapShotSettings {
            get {
                return ResourceManager.GetString("SnapshotControl_SnapShotSettings", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap SoundCell {
            get {
                object obj = ResourceManager.GetObject("SoundCell", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string Start {
            get {
                return ResourceManager.GetString("Start", resourceCulture);
            }
        }
        
        public static string Starter_AspectRatio {
            get {
                return ResourceManager.GetString("Starter_AspectRatio", resourceCulture);
            }
        }
        
        public static string Starter_Close {
            get {
                return ResourceManager.GetString("Starter_Close", resourceCulture);
            }
        }
        
        public static string Starter_CloseAll {
            get {
                return ResourceManager.GetString("Starter_CloseAll", resourceCulture);
            }
        }
        
        public static string Starter_EnableSound {
            get {
                return ResourceManager.GetString("Starter_EnableSound", resourceCulture);
            }
        }
        
        public static string Starter_FastExport {
            get {
                return ResourceManager.GetString("Starter_FastExport", resourceCulture);
            }
        }
        
        public static string Starter_Original {
            get {
                return ResourceManager.GetString("Starter_Original", resourceCulture);
            }
        }
        
        public static string Starter_SettingSeriesPictures {
            get {
                return ResourceManager.GetString("Starter_SettingSeriesPictures", resourceCulture);
            }
        }
        
        public static string Starter_StretchEntireAreaCell {
            get {
                return ResourceManager.GetString("Starter_StretchEntireAreaCell", resourceCulture);
            }
        }
        
        public static string StarterClient_Additional {
            get {
                return ResourceManager.GetString("StarterClient_Additional", resourceCulture);
            }
        }
        
        public static string StarterClient_AspectRatio {
            get {
                return ResourceManager.GetString("StarterClient_AspectRatio", resourceCulture);
            }
        }
        
        public static string StarterClient_ClearAllCells {
            get {
                return ResourceManager.GetString("StarterClient_ClearAllCells", resourceCulture);
            }
        }
        
        public static string StarterClient_ClearCell {
            get {
                return ResourceManager.GetString("StarterClient_ClearCell", resourceCulture);
            }
        }
        
        public static string StarterClient_EnableManualRecording {
            get {
                return ResourceManager.GetString("StarterClient_EnableManualRecording", resourceCulture);
            }
        }
        
        public static string StarterClient_EnableSound {
            get {
                return ResourceManager.GetString("StarterClient_EnableSound", resourceCulture);
            }
        }
        
        public static string StarterClient_GoArchiveChannel {
            get {
                return ResourceManager.GetString("StarterClient_GoArchiveChannel", resourceCulture);
            }
        }
        
        public static string StarterClient_InLocalServerArchive {
            get {
                return ResourceManager.GetString("StarterClient_InLocalServerArchive", resourceCulture);
            }
        }
        
        public static string StarterClient_Main {
            get {
                return ResourceManager.GetString("StarterClient_Main", resourceCulture);
            }
        }
        
        public static string StarterClient_MakeSeriesPictures {
            get {
                return ResourceManager.GetString("StarterClient_MakeSeriesPictures", resourceCulture);
            }
        }
        
        public static string StarterClient_OnHDDRecorder {
            get {
                return ResourceManager.GetString("StarterClient_OnHDDRecorder", resourceCulture);
            }
        }
        
        public static string StarterClient_Original {
            get {
                return ResourceManager.GetString("StarterClient_Original", resourceCulture);
            }
        }
        
        public static string StarterClient_RemoveLayout {
            get {
                return ResourceManager.GetString("StarterClient_RemoveLayout", resourceCulture);
            }
        }
        
        public static string StarterClient_RepeatVideo {
            get {
                return ResourceManager.GetString("StarterClient_RepeatVideo", resourceCulture);
            }
        }
        
        public static string StarterClient_SaveLayoutAs {
            get {
                return ResourceManager.GetString("StarterClient_SaveLayoutAs", resourceCulture);
            }
        }
        
        public static string StarterClient_SettingSeriesPictures {
            get {
                return ResourceManager.GetString("StarterClient_SettingSeriesPictures", resourceCulture);
            }
        }
        
        public static string StarterClient_StreamType {
            get {
                return ResourceManager.GetString("StarterClient_StreamType", resourceCulture);
            }
        }
        
        public static string StarterClient_StretchEntireAreaCell {
            get {
                return ResourceManager.GetString("StarterClient_StretchEntireAreaCell", resourceCulture);
            }
        }
        
        public static string StartSearching {
            get {
                return ResourceManager.GetString("StartSearching", resourceCulture);
            }
        }
        
        public static string Status_BizTask_Completed {
            get {
                return ResourceManager.GetString("Status_BizTask_Completed", resourceCulture);
            }
        }
        
        public static string Status_BizTask_Created {
            get {
                return ResourceManager.GetString("Status_BizTask_Created", resourceCulture);
            }
        }
        
        public static string Status_BizTask_Failed {
            get {
                return ResourceManager.GetString("Status_BizTask_Failed", resourceCulture);
            }
        }
        
        public static string Status_BizTask_Interrupted {
            get {
                return ResourceManager.GetString("Status_BizTask_Interrupted", resourceCulture);
            }
        }
        
        public static string Status_BizTask_Running {
            get {
                return ResourceManager.GetString("Status_BizTask_Running", resourceCulture);
            }
        }
        
        public static string Status_BizTask_Unknown {
            get {
                return ResourceManager.GetString("Status_BizTask_Unknown", resourceCulture);
            }
        }
        
        public static string Status_BizTask_WaitInQueue {
            get {
                return ResourceManager.GetString("Status_BizTask_WaitInQueue", resourceCulture);
            }
        }

        public static string StatusAlarm {
            get {
                return ResourceManager.GetString("StatusAlarm", resourceCulture);
            }
        }
        
        public static string StatusExternalClient {
            get {
                return ResourceManager.GetString("StatusExternalClient", resourceCulture);
            }
        }
        
        public static string StatusHandle {
            get {
                return ResourceManager.GetString("StatusHandle", resourceCulture);
            }
        }

        public static string StatusMove {
            get {
                return ResourceManager.GetString("StatusMove", resourceCulture);
            }
        }
        
        public static string StatusSchedule {
            get {
                return ResourceManager.GetString("StatusSchedule", resourceCulture);
            }
        }
        
        public static string Stop {
            get {
                return ResourceManager.GetString("Stop", resourceCulture);
            }
        }
        
        public static string StoreJournalEntriesForLatest {
            get {
                return ResourceManager.GetString("StoreJournalEntriesForLatest", resourceCulture);
            }
        }
        
        public static string StreamInfo_NotAvailable {
            get {
                return ResourceManager.GetString("StreamInfo_NotAvailable", resourceCulture);
            }
        }
        
        public static string StreamTypeView_UnknownThreadType {
            get {
                return ResourceManager.GetString("StreamTypeView_UnknownThreadType", resourceCulture);
            }
        }
        
        public static string SurveilanceViewsBtnTooltipText {
            get {
                return ResourceManager.GetString("SurveilanceViewsBtnTooltipText", resourceCulture);
            }
        }
        
        public static string SurveillanceCellControl_SelectedStream {
            get {
                return ResourceManager.GetString("SurveillanceCellControl_SelectedStream", resourceCulture);
            }
        }
        
        public static string SurveillanceView_AlarmInput {
            get {
                return ResourceManager.GetString("SurveillanceView_AlarmInput", resourceCulture);
            }
        }
        
        public static string SurveillanceView_ArchiveSystemCommand {
            get {
                return ResourceManager.GetString("SurveillanceView_ArchiveSystemCommand", resourceCulture);
            }
        }
        
        public static string SurveillanceView_AspectRatio {
            get {
                return ResourceManager.GetString("SurveillanceView_AspectRatio", resourceCulture);
            }
        }
        
        public static string SurveillanceView_AspectRatio_OriginalAspectRatio {
            get {
                return ResourceManager.GetString("SurveillanceView_AspectRatio_OriginalAspectRatio", resourceCulture);
            }
        }
        
        public static string SurveillanceView_AspectRatio_StretchAspectRatio {
            get {
                return ResourceManager.GetString("SurveillanceView_AspectRatio_StretchAspectRatio", resourceCulture);
            }
        }
        
        public static string SurveillanceView_CloseAllCellsCommand {
            get {
                return ResourceManager.GetString("SurveillanceView_CloseAllCellsCommand", resourceCulture);
            }
        }
        
        public static string SurveillanceView_CloseSelectedCellCommand {
            get {
                return ResourceManager.GetString("SurveillanceView_CloseSelectedCellCommand", resourceCulture);
            }
        }
        
        public static string SurveillanceView_DeviceArchiveSystemCommand {
            get {
                return ResourceManager.GetString("SurveillanceView_DeviceArchiveSystemCommand", resourceCulture);
            }
        }
        
        public static string SurveillanceView_DockRight {
            get {
                return ResourceManager.GetString("SurveillanceView_DockRight", resourceCulture);
            }
        }
        
        public static string SurveillanceView_DockToLeft {
            get {
                return ResourceManager.GetString("SurveillanceView_DockToLeft", resourceCulture);
            }
        }
        
        public static string SurveillanceView_LocalArchiveSystemCommand {
            get {
                return ResourceManager.GetString("SurveillanceView_LocalArchiveSystemCommand", resourceCulture);
            }
        }
        
        public static string SurveillanceView_ReconnectCellCommand {
            get {
                return ResourceManager.GetString("SurveillanceView_ReconnectCellCommand", resourceCulture);
            }
        }
        
        public static string SurveillanceView_RemoveSurveillanceGridCommand {
            get {
                return ResourceManager.GetString("SurveillanceView_RemoveSurveillanceGridCommand", resourceCulture);
            }
        }
        
        public static string SurveillanceView_SaveAsSurveillanceCommand {
            get {
                return ResourceManager.GetString("SurveillanceView_SaveAsSurveillanceCommand", resourceCulture);
            }
        }
        
        public static string SurveillanceView_SaveSurveillanceCommand {
            get {
                return ResourceManager.GetString("SurveillanceView_SaveSurveillanceCommand", resourceCulture);
            }
        }
        
        public static string SurveillanceView_StreamType {
            get {
                return ResourceManager.GetString("SurveillanceView_StreamType", resourceCulture);
            }
        }
        
        public static string SurveillanceViewDragDropManager_OnDragOver_Drag_Cell {
            get {
                return ResourceManager.GetString("SurveillanceViewDragDropManager_OnDragOver_Drag_Cell", resourceCulture);
            }
        }
        
        public static string SyncControlTitle {
            get {
                return ResourceManager.GetString("SyncControlTitle", resourceCulture);
            }
        }
        
        public static string SyncPlayStrategy_ToolTipDecreasePlaybackSpeed {
            get {
                return ResourceManager.GetString("SyncPlayStrategy_ToolTipDecreasePlaybackSpeed", resourceCulture);
            }
        }
        
        public static string SyncPlayStrategy_ToolTipIncreasePlaybackSpeed {
            get {
                return ResourceManager.GetString("SyncPlayStrategy_ToolTipIncreasePlaybackSpeed", resourceCulture);
            }
        }
        
        public static string SyncPlayStrategy_ToolTipPlay {
            get {
                return ResourceManager.GetString("SyncPlayStrategy_ToolTipPlay", resourceCulture);
            }
        }
        
        public static string SyncPlayStrategy_ToolTipShowNextFrame {
            get {
                return ResourceManager.GetString("SyncPlayStrategy_ToolTipShowNextFrame", resourceCulture);
            }
        }
        
        public static string SyncPlayStrategy_ToolTipShowPrevFrame {
            get {
                return ResourceManager.GetString("SyncPlayStrategy_ToolTipShowPrevFrame", resourceCulture);
            }
        }
        
        public static string SyncPlayStrategy_ToolTipStop {
            get {
                return ResourceManager.GetString("SyncPlayStrategy_ToolTipStop", resourceCulture);
            }
        }
        
        public static string SystemLog {
            get {
                return ResourceManager.GetString("SystemLog", resourceCulture);
            }
        }
        
        public static string SystemLogControl_DelimitedFile {
            get {
                return ResourceManager.GetString("SystemLogControl_DelimitedFile", resourceCulture);
            }
        }
        
        public static string SystemLogControl_ErrorSettingTimeInterval {
            get {
                return ResourceManager.GetString("SystemLogControl_ErrorSettingTimeInterval", resourceCulture);
            }
        }
        
        public static string SystemLogControl_InitialTimeCanNotBeMoreThanFiniteTime {
            get {
                return ResourceManager.GetString("SystemLogControl_InitialTimeCanNotBeMoreThanFiniteTime", resourceCulture);
            }
        }
        
        public static string SystemLogControl_UnableWriteFile {
            get {
                return ResourceManager.GetString("SystemLogControl_UnableWriteFile", resourceCulture);
            }
        }
        
        public static string SystemLogControl_WriteError {
            get {
                return ResourceManager.GetString("SystemLogControl_WriteError", resourceCulture);
            }
        }
        
        public static string TabCommandControl_ListSettings {
            get {
                return ResourceManager.GetString("TabCommandControl_ListSettings", resourceCulture);
            }
        }
        
        public static string TextBefore {
            get {
                return ResourceManager.GetString("TextBefore", resourceCulture);
            }
        }
        
        public static string TextCancel {
            get {
                return ResourceManager.GetString("TextCancel", resourceCulture);
            }
        }
        
        public static string TextDays {
            get {
                return ResourceManager.GetString("TextDays", resourceCulture);
            }
        }
        
        public static string TextDiaphragm {
            get {
                return ResourceManager.GetString("TextDiaphragm", resourceCulture);
            }
        }
        
        public static string TextEdit {
            get {
                return ResourceManager.GetString("TextEdit", resourceCulture);
            }
        }
        
        public static string TextIncrease {
            get {
                return ResourceManager.GetString("TextIncrease", resourceCulture);
            }
        }
        
        public static string TextNo {
            get {
                return ResourceManager.GetString("TextNo", resourceCulture);
            }
        }
        
        public static string TextRemove {
            get {
                return ResourceManager.GetString("TextRemove", resourceCulture);
            }
        }
        
        public static string TextSettings {
            get {
                return ResourceManager.GetString("TextSettings", resourceCulture);
            }
        }
        
        public static string TextStep {
            get {
                return ResourceManager.GetString("TextStep", resourceCulture);
            }
        }
        
        public static string TextUpload {
            get {
                return ResourceManager.GetString("TextUpload", resourceCulture);
            }
        }
        
        public static string TextYes {
            get {
                return ResourceManager.GetString("TextYes", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap ThreeDots {
            get {
                object obj = ResourceManager.GetObject("ThreeDots", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string TooltipForLogin {
            get {
                return ResourceManager.GetString("TooltipForLogin", resourceCulture);
            }
        }
        
        public static string ToSaveLayout {
            get {
                return ResourceManager.GetString("ToSaveLayout", resourceCulture);
            }
        }
        
        public static string TreeBuildingScenarioGroup {
            get {
                return ResourceManager.GetString("TreeBuildingScenarioGroup", resourceCulture);
            }
        }
        
        public static string TreeBuildingScenarioSetting {
            get {
                return ResourceManager.GetString("TreeBuildingScenarioSetting", resourceCulture);
            }
        }
        
        public static string TreeController_ExpandNodeError {
            get {
                return ResourceManager.GetString("TreeController_ExpandNodeError", resourceCulture);
            }
        }
        
        public static string TreeSettingsControlWindowTitle {
            get {
                return ResourceManager.GetString("TreeSettingsControlWindowTitle", resourceCulture);
            }
        }
        
        public static string TreeViewControl_CheckedAll {
            get {
                return ResourceManager.GetString("TreeViewControl_CheckedAll", resourceCulture);
            }
        }
        
        public static string TreeViewControl_CollapseAll {
            get {
                return ResourceManager.GetString("TreeViewControl_CollapseAll", resourceCulture);
            }
        }
        
        public static string TreeViewControl_ExpandAll {
            get {
                return ResourceManager.GetString("TreeViewControl_ExpandAll", resourceCulture);
            }
        }
        
        public static string TreeViewControl_FilterDefaultValue {
            get {
                return ResourceManager.GetString("TreeViewControl_FilterDefaultValue", resourceCulture);
            }
        }
        
        public static string TwiceRecordsView_CancelCommand {
            get {
                return ResourceManager.GetString("TwiceRecordsView_CancelCommand", resourceCulture);
            }
        }
        
        public static string TwiceRecordsView_Replace {
            get {
                return ResourceManager.GetString("TwiceRecordsView_Replace", resourceCulture);
            }
        }
        
        public static string TwiceRecordsView_ReplaceAllCommand {
            get {
                return ResourceManager.GetString("TwiceRecordsView_ReplaceAllCommand", resourceCulture);
            }
        }
        
        public static string TwiceRecordsView_ReplaceSelectedCommand {
            get {
                return ResourceManager.GetString("TwiceRecordsView_ReplaceSelectedCommand", resourceCulture);
            }
        }
        
        public static string TwiceRecordsView_SelectAll {
            get {
                return ResourceManager.GetString("TwiceRecordsView_SelectAll", resourceCulture);
            }
        }
        
        public static string Units_GB {
            get {
                return ResourceManager.GetString("Units_GB", resourceCulture);
            }
        }
        
        public static string UnknownSetting {
            get {
                return ResourceManager.GetString("UnknownSetting", resourceCulture);
            }
        }
        
        public static string UsersControl_AdminUserDisabled {
            get {
                return ResourceManager.GetString("UsersControl_AdminUserDisabled", resourceCulture);
            }
        }
        
        public static string UsersControl_ChangePassword {
            get {
                return ResourceManager.GetString("UsersControl_ChangePassword", resourceCulture);
            }
        }
        
        public static string UsersControl_Comment {
            get {
                return ResourceManager.GetString("UsersControl_Comment", resourceCulture);
            }
        }
        
        public static string UsersControl_CreatePassword {
            get {
                return ResourceManager.GetString("UsersControl_CreatePassword", resourceCulture);
            }
        }
        
        public static string UsersControl_HidePassword {
            get {
                return ResourceManager.GetString("UsersControl_HidePassword", resourceCulture);
            }
        }
        
        public static string UsersControl_LoginEnabled {
            get {
                return ResourceManager.GetString("UsersControl_LoginEnabled", resourceCulture);
            }
        }
        
        public static string UsersControl_Name {
            get {
                return ResourceManager.GetString("UsersControl_Name", resourceCulture);
            }
        }
        
        public static string UsersControl_Password {
            get {
                return ResourceManager.GetString("UsersControl_Password", resourceCulture);
            }
        }
        
        public static string UsersControl_ShowPassword {
            get {
                return ResourceManager.GetString("UsersControl_ShowPassword", resourceCulture);
            }
        }
        
        public static string UsersControl_UserChannels {
            get {
                return ResourceManager.GetString("UsersControl_UserChannels", resourceCulture);
            }
        }
        
        public static string UsersControl_UserRoles {
            get {
                return ResourceManager.GetString("UsersControl_UserRoles", resourceCulture);
            }
        }
        
        public static string ValidationErrorPattern {
            get {
                return ResourceManager.GetString("ValidationErrorPattern", resourceCulture);
            }
        }
        
        public static string ValueMustRange {
            get {
                return ResourceManager.GetString("ValueMustRange", resourceCulture);
            }
        }
        
        public static string ValueNotEmptyConsistSpaces {
            get {
                return ResourceManager.GetString("ValueNotEmptyConsistSpaces", resourceCulture);
            }
        }
        
        public static string VideoArchiveCatalogsRecordingControl_ChannelsText {
            get {
                return ResourceManager.GetString("VideoArchiveCatalogsRecordingControl_ChannelsText", resourceCulture);
            }
        }
        
        public static string VideoArchiveCatalogsRecordingControl_ChannelText {
            get {
                return ResourceManager.GetString("VideoArchiveCatalogsRecordingControl_ChannelText", resourceCulture);
            }
        }
        
        public static string VideoArchiveCatalogsRecordingControl_DetachedFolderTooltip {
            get {
                return ResourceManager.GetString("VideoArchiveCatalogsRecordingControl_DetachedFolderTooltip", resourceCulture);
            }
        }
        
        public static string VideoArchiveCatalogsRecordingControl_DevicesText {
            get {
                return ResourceManager.GetString("VideoArchiveCatalogsRecordingControl_DevicesText", resourceCulture);
            }
        }
        
        public static string VideoArchiveCatalogsRecordingControl_DeviceText {
            get {
                return ResourceManager.GetString("VideoArchiveCatalogsRecordingControl_DeviceText", resourceCulture);
            }
        }
        
        public static string VideoArchiveCatalogsRecordingControl_FolderUnavailable {
            get {
                return ResourceManager.GetString("VideoArchiveCatalogsRecordingControl_FolderUnavailable", resourceCulture);
            }
        }
        
        public static string VideoArchiveCatalogsRecordingControl_IsPreRecording {
            get {
                return ResourceManager.GetString("VideoArchiveCatalogsRecordingControl_IsPreRecording", resourceCulture);
            }
        }
        
        public static string VideoArchiveCatalogsRecordingControl_IsRecording {
            get {
                return ResourceManager.GetString("VideoArchiveCatalogsRecordingControl_IsRecording", resourceCulture);
            }
        }
        
        public static string VideoArchiveCatalogsRecordingControl_RecordingText {
            get {
                return ResourceManager.GetString("VideoArchiveCatalogsRecordingControl_RecordingText", resourceCulture);
            }
        }
        
        public static string VideoArchiveCatalogsRecordingControl_Relocate {
            get {
                return ResourceManager.GetString("VideoArchiveCatalogsRecordingControl_Relocate", resourceCulture);
            }
        }
        
        public static string VideoArchiveCatalogsRecordingControl_WarningMessage {
            get {
                return ResourceManager.GetString("VideoArchiveCatalogsRecordingControl_WarningMessage", resourceCulture);
            }
        }
        
        public static string VideoArchiveCatalogsRecordingControl_WarningMessage2 {
            get {
                return ResourceManager.GetString("VideoArchiveCatalogsRecordingControl_WarningMessage2", resourceCulture);
            }
        }
        
        public static string VideoArchiveView_AddToolTip {
            get {
                return ResourceManager.GetString("VideoArchiveView_AddToolTip", resourceCulture);
            }
        }
        
        public static string VideoArchiveView_ArchiveFolders {
            get {
                return ResourceManager.GetString("VideoArchiveView_ArchiveFolders", resourceCulture);
            }
        }
        
        public static string VideoArchiveView_DefaultArchive {
            get {
                return ResourceManager.GetString("VideoArchiveView_DefaultArchive", resourceCulture);
            }
        }
        
        public static string VideoArchiveView_DefaultArchiveTooltipText {
            get {
                return ResourceManager.GetString("VideoArchiveView_DefaultArchiveTooltipText", resourceCulture);
            }
        }
        
        public static string VideoArchiveView_EditToolTip {
            get {
                return ResourceManager.GetString("VideoArchiveView_EditToolTip", resourceCulture);
            }
        }
        
        public static string VideoArchiveView_RecordToArchive {
            get {
                return ResourceManager.GetString("VideoArchiveView_RecordToArchive", resourceCulture);
            }
        }
        
        public static string VideoArchiveView_RefreshToolTip {
            get {
                return ResourceManager.GetString("VideoArchiveView_RefreshToolTip", resourceCulture);
            }
        }
        
        public static string VideoArchiveView_RemoveToolTip {
            get {
                return ResourceManager.GetString("VideoArchiveView_RemoveToolTip", resourceCulture);
            }
        }
        
        public static string VideoCellControl_OnSelectedStreamPropertyChanged_Запрос_параметров {
            get {
                return ResourceManager.GetString("VideoCellControl_OnSelectedStreamPropertyChanged_Запрос_параметров", resourceCulture);
            }
        }

        public static string VideoControl_SnapshotDone {
            get {
                return ResourceManager.GetString("VideoControl_SnapshotDone", resourceCulture);
            }
        }
        
        public static string VideoState_VideoBufferingState_Message {
            get {
                return ResourceManager.GetString("VideoState_VideoBufferingState_Message", resourceCulture);
            }
        }
        
        public static string VideoState_VideoErrorState_Message {
            get {
                return ResourceManager.GetString("VideoState_VideoErrorState_Message", resourceCulture);
            }
        }
        
        public static string VideoState_VideoNotExistsState_Message {
            get {
                return ResourceManager.GetString("VideoState_VideoNotExistsState_Message", resourceCulture);
            }
        }
        
        public static string VideoState_VideoNotFoundState_Message {
            get {
                return ResourceManager.GetString("VideoState_VideoNotFoundState_Message", resourceCulture);
            }
        }
        
        public static string VideoState_VideoServerDisableState_Message {
            get {
                return ResourceManager.GetString("VideoState_VideoServerDisableState_Message", resourceCulture);
            }
        }
        
        public static string ViewOnline {
            get {
                return ResourceManager.GetString("ViewOnline", resourceCulture);
            }
        }
        
        public static string WantSelectSchedule {
            get {
                return ResourceManager.GetString("WantSelectSchedule", resourceCulture);
            }
        }
        
        public static string WarningTitleText {
            get {
                return ResourceManager.GetString("WarningTitleText", resourceCulture);
            }
        }
        
        public static string WayGetVideo_CopyToAllDevices {
            get {
                return ResourceManager.GetString("WayGetVideo_CopyToAllDevices", resourceCulture);
            }
        }
        
        public static string WayGetVideo_CopyWithFilters {
            get {
                return ResourceManager.GetString("WayGetVideo_CopyWithFilters", resourceCulture);
            }
        }
        
        public static string WebSettingsButtonText {
            get {
                return ResourceManager.GetString("WebSettingsButtonText", resourceCulture);
            }
        }
        
        public static string WebSettingsWindow_DownloadProgress {
            get {
                return ResourceManager.GetString("WebSettingsWindow_DownloadProgress", resourceCulture);
            }
        }
        
        public static string WebSettingsWindowTitle {
            get {
                return ResourceManager.GetString("WebSettingsWindowTitle", resourceCulture);
            }
        }
        
        public static string WizardAlarmTemplateStepView_ActionTemplate {
            get {
                return ResourceManager.GetString("WizardAlarmTemplateStepView_ActionTemplate", resourceCulture);
            }
        }
        
        public static string WizardAlarmTemplateStepView_ActionTemplates {
            get {
                return ResourceManager.GetString("WizardAlarmTemplateStepView_ActionTemplates", resourceCulture);
            }
        }
        
        public static string WizardAlarmTemplateStepView_ActionType {
            get {
                return ResourceManager.GetString("WizardAlarmTemplateStepView_ActionType", resourceCulture);
            }
        }
        
        public static string WizardAlarmTemplateStepView_AddedTemplates {
            get {
                return ResourceManager.GetString("WizardAlarmTemplateStepView_AddedTemplates", resourceCulture);
            }
        }
        
        public static string WizardAlarmTemplateStepView_AddToList {
            get {
                return ResourceManager.GetString("WizardAlarmTemplateStepView_AddToList", resourceCulture);
            }
        }
        
        public static string WizardAlarmTemplateStepView_AvailableToSelectReactions {
            get {
                return ResourceManager.GetString("WizardAlarmTemplateStepView_AvailableToSelectReactions", resourceCulture);
            }
        }
        
        public static string WizardAlarmTemplateStepView_CreateNew {
            get {
                return ResourceManager.GetString("WizardAlarmTemplateStepView_CreateNew", resourceCulture);
            }
        }
        
        public static string WizardAlarmTemplateStepView_DeleteTemplate {
            get {
                return ResourceManager.GetString("WizardAlarmTemplateStepView_DeleteTemplate", resourceCulture);
            }
        }
        
        public static string WizardAlarmTemplateStepView_Object {
            get {
                return ResourceManager.GetString("WizardAlarmTemplateStepView_Object", resourceCulture);
            }
        }
        
        public static string WizardAlarmTemplateStepView_Options {
            get {
                return ResourceManager.GetString("WizardAlarmTemplateStepView_Options", resourceCulture);
            }
        }
        
        public static string WizardParametersAlarmWindowStepView_NoParameters {
            get {
                return ResourceManager.GetString("WizardParametersAlarmWindowStepView_NoParameters", resourceCulture);
            }
        }
        
        public static string WizardParametersOpenWindowStepView_IpHeader {
            get {
                return ResourceManager.GetString("WizardParametersOpenWindowStepView_IpHeader", resourceCulture);
            }
        }
        
        public static string WizardParametersOpenWindowStepView_IsAllLoginHeader {
            get {
                return ResourceManager.GetString("WizardParametersOpenWindowStepView_IsAllLoginHeader", resourceCulture);
            }
        }
        
        public static string WizardParametersOpenWindowStepView_IsSwitchLogin {
            get {
                return ResourceManager.GetString("WizardParametersOpenWindowStepView_IsSwitchLogin", resourceCulture);
            }
        }
        
        public static string WizardParametersOpenWindowStepView_MonitorHeader {
            get {
                return ResourceManager.GetString("WizardParametersOpenWindowStepView_MonitorHeader", resourceCulture);
            }
        }
        
        public static string WizardParametersPlaySoundStepView_DurationHeader {
            get {
                return ResourceManager.GetString("WizardParametersPlaySoundStepView_DurationHeader", resourceCulture);
            }
        }
        
        public static string WizardParametersPresetTransferStepView_PresetNumber {
            get {
                return ResourceManager.GetString("WizardParametersPresetTransferStepView_PresetNumber", resourceCulture);
            }
        }
        
        public static string WizardParametersRecordChannelStepView_IsPostRecord {
            get {
                return ResourceManager.GetString("WizardParametersRecordChannelStepView_IsPostRecord", resourceCulture);
            }
        }
        
        public static string WizardParametersRecordChannelStepView_PostRecordSecond {
            get {
                return ResourceManager.GetString("WizardParametersRecordChannelStepView_PostRecordSecond", resourceCulture);
            }
        }
        
        public static string WizardSourceStepView_ChoiseChannel {
            get {
                return ResourceManager.GetString("WizardSourceStepView_ChoiseChannel", resourceCulture);
            }
        }
        
        public static string WizardSourceStepView_IsChecked_Text {
            get {
                return ResourceManager.GetString("WizardSourceStepView_IsChecked_Text", resourceCulture);
            }
        }
        
        public static string WrongArchiveSpaceValueToolTipText {
            get {
                return ResourceManager.GetString("WrongArchiveSpaceValueToolTipText", resourceCulture);
            }
        }
    }
}
