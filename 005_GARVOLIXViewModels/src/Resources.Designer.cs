namespace GARVOLIX.ViewModels {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GARVOLIX.ViewModels.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AccountIsCreated {
            get {
                return ResourceManager.GetString("AccountIsCreated", resourceCulture);
            }
        }
        
        public static string AccountIsModifiedSuccess {
            get {
                return ResourceManager.GetString("AccountIsModifiedSuccess", resourceCulture);
            }
        }
        
        public static string AccountIsRemoved {
            get {
                return ResourceManager.GetString("AccountIsRemoved", resourceCulture);
            }
        }
        
        public static string AddFolderDialogControlVm_AddCommand {
            get {
                return ResourceManager.GetString("AddFolderDialogControlVm_AddCommand", resourceCulture);
            }
        }
        
        public static string AddFolderDialogControlVm_ArchiveFolderSameAsSnapshotDirectory
        {
            get
            {
                return ResourceManager.GetString("AddFolderDialogControlVm_ArchiveFolderSameAsSnapshotDirectory", resourceCulture);
            }
        }

        public static string AddFolderDialogControlVm_DeleteRecordingFolder {
            get {
                return ResourceManager.GetString("AddFolderDialogControlVm_DeleteRecordingFolder", resourceCulture);
            }
        }
        
        public static string AddFolderDialogControlVm_EditCommand {
            get {
                return ResourceManager.GetString("AddFolderDialogControlVm_EditCommand", resourceCulture);
            }
        }
        
        public static string AddFolderDialogControlVm_EditRecordingFolder {
            get {
                return ResourceManager.GetString("AddFolderDialogControlVm_EditRecordingFolder", resourceCulture);
            }
        }
        
        public static string AddFolderDialogControlVm_RestrictionSelectedDiskVolume {
            get {
                return ResourceManager.GetString("AddFolderDialogControlVm_RestrictionSelectedDiskVolume", resourceCulture);
            }
        }
        
        public static string AddFolderDialogControlVm_WrongArchiveSpaceValueToolTipText {
            get {
                return ResourceManager.GetString("AddFolderDialogControlVm_WrongArchiveSpaceValueToolTipText", resourceCulture);
            }
        }
        
        public static string AddFolderDialogWindowVm_Title {
            get {
                return ResourceManager.GetString("AddFolderDialogWindowVm_Title", resourceCulture);
            }
        }
        
        public static string AdminRole {
            get {
                return ResourceManager.GetString("AdminRole", resourceCulture);
            }
        }
        
        public static string AlarmRuleActiveText {
            get {
                return ResourceManager.GetString("AlarmRuleActiveText", resourceCulture);
            }
        }
        
        public static string AlarmRuleAlreadyHasTemplate {
            get {
                return ResourceManager.GetString("AlarmRuleAlreadyHasTemplate", resourceCulture);
            }
        }
        
        public static string AlarmRuleEventsVm_SelectChannel {
            get {
                return ResourceManager.GetString("AlarmRuleEventsVm_SelectChannel", resourceCulture);
            }
        }
        
        public static string AlarmRulePassiveText {
            get {
                return ResourceManager.GetString("AlarmRulePassiveText", resourceCulture);
            }
        }
        
        public static string AlarmRulesCopyVm_CopyAll {
            get {
                return ResourceManager.GetString("AlarmRulesCopyVm_CopyAll", resourceCulture);
            }
        }
        
        public static string AlarmRulesCopyVm_CopySome {
            get {
                return ResourceManager.GetString("AlarmRulesCopyVm_CopySome", resourceCulture);
            }
        }
        
        public static string AlarmRulesCopyVm_Title {
            get {
                return ResourceManager.GetString("AlarmRulesCopyVm_Title", resourceCulture);
            }
        }
        
        public static string AlarmRulesVm_ConfirmDelete {
            get {
                return ResourceManager.GetString("AlarmRulesVm_ConfirmDelete", resourceCulture);
            }
        }
        
        public static string AlarmRulesVm_DeleteAlarmRuleConfirm {
            get {
                return ResourceManager.GetString("AlarmRulesVm_DeleteAlarmRuleConfirm", resourceCulture);
            }
        }
        
        public static string AlarmRulesVm_EventDescription {
            get {
                return ResourceManager.GetString("AlarmRulesVm_EventDescription", resourceCulture);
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
        
        public static string AlarmRulesVm_TriggerDescription {
            get {
                return ResourceManager.GetString("AlarmRulesVm_TriggerDescription", resourceCulture);
            }
        }
        
        public static string AlarmRuleVm_EmptyTemplates {
            get {
                return ResourceManager.GetString("AlarmRuleVm_EmptyTemplates", resourceCulture);
            }
        }
        
        public static string AlarmRuleVm_ModeActiveDescription {
            get {
                return ResourceManager.GetString("AlarmRuleVm_ModeActiveDescription", resourceCulture);
            }
        }
        
        public static string AlarmRuleVm_ModeDisableDescription {
            get {
                return ResourceManager.GetString("AlarmRuleVm_ModeDisableDescription", resourceCulture);
            }
        }
        
        public static string AlarmRuleVm_ModeScheduleDescription {
            get {
                return ResourceManager.GetString("AlarmRuleVm_ModeScheduleDescription", resourceCulture);
            }
        }
        
        public static string AlarmRuleVm_RecordMode {
            get {
                return ResourceManager.GetString("AlarmRuleVm_RecordMode", resourceCulture);
            }
        }
        
        public static string AlarmRuleVm_RecordSource {
            get {
                return ResourceManager.GetString("AlarmRuleVm_RecordSource", resourceCulture);
            }
        }
        
        public static string AlarmRuleVm_RecordTrigger {
            get {
                return ResourceManager.GetString("AlarmRuleVm_RecordTrigger", resourceCulture);
            }
        }
        
        public static string AlarmRuleVm_RecordType {
            get {
                return ResourceManager.GetString("AlarmRuleVm_RecordType", resourceCulture);
            }
        }
        
        public static string AlarmRuleVm_SourceDetection {
            get {
                return ResourceManager.GetString("AlarmRuleVm_SourceDetection", resourceCulture);
            }
        }
        
        public static string AlarmRuleVm_SourceDetection_ToolTip {
            get {
                return ResourceManager.GetString("AlarmRuleVm_SourceDetection_ToolTip", resourceCulture);
            }
        }
        
        public static string AlarmRuleVm_SourceExternal {
            get {
                return ResourceManager.GetString("AlarmRuleVm_SourceExternal", resourceCulture);
            }
        }
        
        public static string AlarmRuleVm_SourceInput {
            get {
                return ResourceManager.GetString("AlarmRuleVm_SourceInput", resourceCulture);
            }
        }
        
        public static string AlarmRuleVm_SourceInput_ToolTip {
            get {
                return ResourceManager.GetString("AlarmRuleVm_SourceInput_ToolTip", resourceCulture);
            }
        }
        
        public static string AlarmRuleWizardVm_TitleAdd {
            get {
                return ResourceManager.GetString("AlarmRuleWizardVm_TitleAdd", resourceCulture);
            }
        }
        
        public static string AlarmRuleWizardVm_TitleEdit {
            get {
                return ResourceManager.GetString("AlarmRuleWizardVm_TitleEdit", resourceCulture);
            }
        }
        
        public static string AlarmRuleWizardVm_ValidateName {
            get {
                return ResourceManager.GetString("AlarmRuleWizardVm_ValidateName", resourceCulture);
            }
        }
        
        public static string AlarmTemplatesVm_DeleteTemplateConfirm {
            get {
                return ResourceManager.GetString("AlarmTemplatesVm_DeleteTemplateConfirm", resourceCulture);
            }
        }
        
        public static string AlarmTemplatesVm_DeleteTemplateConfirmCaption {
            get {
                return ResourceManager.GetString("AlarmTemplatesVm_DeleteTemplateConfirmCaption", resourceCulture);
            }
        }
        
        public static string AlarmTemplateTriggerWizardVm_TitleAdd {
            get {
                return ResourceManager.GetString("AlarmTemplateTriggerWizardVm_TitleAdd", resourceCulture);
            }
        }
        
        public static string AlarmTemplateTriggerWizardVm_TitleEdit {
            get {
                return ResourceManager.GetString("AlarmTemplateTriggerWizardVm_TitleEdit", resourceCulture);
            }
        }
        
        public static string AlarmTemplateTriggerWizardVm_TriggerNotFound {
            get {
                return ResourceManager.GetString("AlarmTemplateTriggerWizardVm_TriggerNotFound", resourceCulture);
            }
        }
        
        public static string AlarmTemplateVm_DeleteTriggerConfirm {
            get {
                return ResourceManager.GetString("AlarmTemplateVm_DeleteTriggerConfirm", resourceCulture);
            }
        }
        
        public static string AlarmTemplateVm_DeleteTriggerConfirmCaption {
            get {
                return ResourceManager.GetString("AlarmTemplateVm_DeleteTriggerConfirmCaption", resourceCulture);
            }
        }
        
        public static string AlarmTemplateVm_TemplateNotFound {
            get {
                return ResourceManager.GetString("AlarmTemplateVm_TemplateNotFound", resourceCulture);
            }
        }
        
        public static string AlarmTemplateVm_TemplateNotUniqueName {
            get {
                return ResourceManager.GetString("AlarmTemplateVm_TemplateNotUniqueName", resourceCulture);
            }
        }
        
        public static string AlarmTemplateVm_TitleAdd {
            get {
                return ResourceManager.GetString("AlarmTemplateVm_TitleAdd", resourceCulture);
            }
        }
        
        public static string AlarmTemplateVm_TitleEdit {
            get {
                return ResourceManager.GetString("AlarmTemplateVm_TitleEdit", resourceCulture);
            }
        }
        
        public static string AlarmTemplateVm_ValidateName {
            get {
                return ResourceManager.GetString("AlarmTemplateVm_ValidateName", resourceCulture);
            }
        }
        
        public static string AlarmTemplateWindowVm_Template {
            get {
                return ResourceManager.GetString("AlarmTemplateWindowVm_Template", resourceCulture);
            }
        }
        
        public static string AlarmWindowVm_AlarmWindow {
            get {
                return ResourceManager.GetString("AlarmWindowVm_AlarmWindow", resourceCulture);
            }
        }
        
        public static string AnotherDeviceAtAddress {
            get {
                return ResourceManager.GetString("AnotherDeviceAtAddress", resourceCulture);
            }
        }
        
        public static string App_ErrorLaunchingPlayer {
            get {
                return ResourceManager.GetString("App_ErrorLaunchingPlayer", resourceCulture);
            }
        }
        
        public static string App_InvalidPrimaryApplicationIdentifier {
            get {
                return ResourceManager.GetString("App_InvalidPrimaryApplicationIdentifier", resourceCulture);
            }
        }
        
        public static string App_PlayerAlreadyRunning {
            get {
                return ResourceManager.GetString("App_PlayerAlreadyRunning", resourceCulture);
            }
        }
        
        public static string AppMenuItemListVm_AccountsVm {
            get {
                return ResourceManager.GetString("AppMenuItemListVm_AccountsVm", resourceCulture);
            }
        }
        
        public static string AppMenuItemListVm_AccountsVm_Roles {
            get {
                return ResourceManager.GetString("AppMenuItemListVm_AccountsVm_Roles", resourceCulture);
            }
        }
        
        public static string AppMenuItemListVm_AccountsVm_Users {
            get {
                return ResourceManager.GetString("AppMenuItemListVm_AccountsVm_Users", resourceCulture);
            }
        }
        
        public static string AppMenuItemListVm_AddDeviceVm {
            get {
                return ResourceManager.GetString("AppMenuItemListVm_AddDeviceVm", resourceCulture);
            }
        }
        
        public static string AppMenuItemListVm_AddDeviceVm_Auto {
            get {
                return ResourceManager.GetString("AppMenuItemListVm_AddDeviceVm_Auto", resourceCulture);
            }
        }
        
        public static string AppMenuItemListVm_AddDeviceVm_FindParams {
            get {
                return ResourceManager.GetString("AppMenuItemListVm_AddDeviceVm_FindParams", resourceCulture);
            }
        }
        
        public static string AppMenuItemListVm_AddDeviceVm_Passwords {
            get {
                return ResourceManager.GetString("AppMenuItemListVm_AddDeviceVm_Passwords", resourceCulture);
            }
        }
        
        public static string AppMenuItemListVm_Alarm {
            get {
                return ResourceManager.GetString("AppMenuItemListVm_Alarm", resourceCulture);
            }
        }
        
        public static string AppMenuItemListVm_ArchiveSystemSettingsControlVm {
            get {
                return ResourceManager.GetString("AppMenuItemListVm_ArchiveSystemSettingsControlVm", resourceCulture);
            }
        }
        
        public static string AppMenuItemListVm_ArchiveSystemSettingsControlVm_FolderParams {
            get {
                return ResourceManager.GetString("AppMenuItemListVm_ArchiveSystemSettingsControlVm_FolderParams", resourceCulture);
            }
        }
        
        public static string AppMenuItemListVm_ArchiveSystemSettingsControlVm_ModeParams {
            get {
                return ResourceManager.GetString("AppMenuItemListVm_ArchiveSystemSettingsControlVm_ModeParams", resourceCulture);
            }
        }
        
        public static string AppMenuItemListVm_ArchiveSystemSettingsControlVm_RecordParams {
            get {
                return ResourceManager.GetString("AppMenuItemListVm_ArchiveSystemSettingsControlVm_RecordParams", resourceCulture);
            }
        }
        
        public static string AppMenuItemListVm_ArchiveVm_Device {
            get {
                return ResourceManager.GetString("AppMenuItemListVm_ArchiveVm_Device", resourceCulture);
            }
        }
        
        public static string AppMenuItemListVm_ArchiveVm_ExportDevice {
            get {
                return ResourceManager.GetString("AppMenuItemListVm_ArchiveVm_ExportDevice", resourceCulture);
            }
        }
        
        public static string AppMenuItemListVm_ArchiveVm_ExportLocal {
            get {
                return ResourceManager.GetString("AppMenuItemListVm_ArchiveVm_ExportLocal", resourceCulture);
            }
        }
        
        public static string AppMenuItemListVm_ArchiveVm_Local {
            get {
                return ResourceManager.GetString("AppMenuItemListVm_ArchiveVm_Local", resourceCulture);
            }
        }
        
        public static string AppMenuItemListVm_ArchiveVm_WatchDevice {
            get {
                return ResourceManager.GetString("AppMenuItemListVm_ArchiveVm_WatchDevice", resourceCulture);
            }
        }
        
        public static string AppMenuItemListVm_ArchiveVm_WatchLocal {
            get {
                return ResourceManager.GetString("AppMenuItemListVm_ArchiveVm_WatchLocal", resourceCulture);
            }
        }
        
        public static string AppMenuItemListVm_ConfigAlarmRuleSettingsVm {
            get {
                return ResourceManager.GetString("AppMenuItemListVm_ConfigAlarmRuleSettingsVm", resourceCulture);
            }
        }
        
        public static string AppMenuItemListVm_ConfigAlarmRuleSettingsVm_Rule {
            get {
                return ResourceManager.GetString("AppMenuItemListVm_ConfigAlarmRuleSettingsVm_Rule", resourceCulture);
            }
        }
        
        public static string AppMenuItemListVm_ConfigAlarmRuleSettingsVm_Triggers {
            get {
                return ResourceManager.GetString("AppMenuItemListVm_ConfigAlarmRuleSettingsVm_Triggers", resourceCulture);
            }
        }
        
        public static string AppMenuItemListVm_ConfigClientVm {
            get {
                return ResourceManager.GetString("AppMenuItemListVm_ConfigClientVm", resourceCulture);
            }
        }
        
        public static string AppMenuItemListVm_ConfigDevicesVm {
            get {
                return ResourceManager.GetString("AppMenuItemListVm_ConfigDevicesVm", resourceCulture);
            }
        }
        
        public static string AppMenuItemListVm_ConfigDevicesVm_Group {
            get {
                return ResourceManager.GetString("AppMenuItemListVm_ConfigDevicesVm_Group", resourceCulture);
            }
        }
        
        public static string AppMenuItemListVm_ConfigDevicesVm_Individual {
            get {
                return ResourceManager.GetString("AppMenuItemListVm_ConfigDevicesVm_Individual", resourceCulture);
            }
        }
        
        public static string AppMenuItemListVm_ConfigDevicesVm_Template {
            get {
                return ResourceManager.GetString("AppMenuItemListVm_ConfigDevicesVm_Template", resourceCulture);
            }
        }
        
        public static string AppMenuItemListVm_ConfigSystemVm {
            get {
                return ResourceManager.GetString("AppMenuItemListVm_ConfigSystemVm", resourceCulture);
            }
        }
        
        public static string AppMenuItemListVm_ConfigSystemVm_ClientParams {
            get {
                return ResourceManager.GetString("AppMenuItemListVm_ConfigSystemVm_ClientParams", resourceCulture);
            }
        }
        
        public static string AppMenuItemListVm_ConfigSystemVm_ConfigSystem {
            get {
                return ResourceManager.GetString("AppMenuItemListVm_ConfigSystemVm_ConfigSystem", resourceCulture);
            }
        }
        
        public static string AppMenuItemListVm_ConfigSystemVm_ConfigWindowsVm {
            get {
                return ResourceManager.GetString("AppMenuItemListVm_ConfigSystemVm_ConfigWindowsVm", resourceCulture);
            }
        }
        
        public static string AppMenuItemListVm_ConfigSystemVm_ManualSync {
            get {
                return ResourceManager.GetString("AppMenuItemListVm_ConfigSystemVm_ManualSync", resourceCulture);
            }
        }
        
        public static string AppMenuItemListVm_ConfigSystemVm_Schedules {
            get {
                return ResourceManager.GetString("AppMenuItemListVm_ConfigSystemVm_Schedules", resourceCulture);
            }
        }
        
        public static string AppMenuItemListVm_ConfigSystemVm_ServerParams {
            get {
                return ResourceManager.GetString("AppMenuItemListVm_ConfigSystemVm_ServerParams", resourceCulture);
            }
        }
        
        public static string AppMenuItemListVm_ConfigSystemVm_VideoCellParams {
            get {
                return ResourceManager.GetString("AppMenuItemListVm_ConfigSystemVm_VideoCellParams", resourceCulture);
            }
        }
        
        public static string AppMenuItemListVm_MainMenu {
            get {
                return ResourceManager.GetString("AppMenuItemListVm_MainMenu", resourceCulture);
            }
        }
        
        public static string AppMenuItemListVm_Monitor {
            get {
                return ResourceManager.GetString("AppMenuItemListVm_Monitor", resourceCulture);
            }
        }
        
        public static string AppMenuItemListVm_NewSurvilance {
            get {
                return ResourceManager.GetString("AppMenuItemListVm_NewSurvilance", resourceCulture);
            }
        }
        
        public static string AppMenuItemListVm_OpenWindowList {
            get {
                return ResourceManager.GetString("AppMenuItemListVm_OpenWindowList", resourceCulture);
            }
        }
        
        public static string AppSettingsViewModel_Header {
            get {
                return ResourceManager.GetString("AppSettingsViewModel_Header", resourceCulture);
            }
        }
        
        public static string ArchiveFolderSameAsSnapshotDirectory
        {
            get
            {
                return ResourceManager.GetString("ArchiveFolderSameAsSnapshotDirectory", resourceCulture);
            }
        }

        public static string AtLeastOneLetterOrNumber {
            get {
                return ResourceManager.GetString("AtLeastOneLetterOrNumber", resourceCulture);
            }
        }
        
        public static string Attention {
            get {
                return ResourceManager.GetString("Attention", resourceCulture);
            }
        }
        
        public static string AuthorizationErrorTheDevice {
            get {
                return ResourceManager.GetString("AuthorizationErrorTheDevice", resourceCulture);
            }
        }
        
        public static string AutoFindDevicesControlVm_ChoiseProtocolControl {
            get {
                return ResourceManager.GetString("AutoFindDevicesControlVm_ChoiseProtocolControl", resourceCulture);
            }
        }
        
        public static string AutoFindDevicesControlVm_DevcieNotAdded {
            get {
                return ResourceManager.GetString("AutoFindDevicesControlVm_DevcieNotAdded", resourceCulture);
            }
        }
        
        public static string AutoFindDevicesControlVm_RemoveSelectedDevicesConfirm {
            get {
                return ResourceManager.GetString("AutoFindDevicesControlVm_RemoveSelectedDevicesConfirm", resourceCulture);
            }
        }
        
        public static string AutoFindDevicesControlVm_TryToDeleteDeviceAtNextTime {
            get {
                return ResourceManager.GetString("AutoFindDevicesControlVm_TryToDeleteDeviceAtNextTime", resourceCulture);
            }
        }
        
        public static string AutorizationBaseState_LogginError {
            get {
                return ResourceManager.GetString("AutorizationBaseState_LogginError", resourceCulture);
            }
        }
        
        public static string AutorizationBaseState_ServerNotFounded {
            get {
                return ResourceManager.GetString("AutorizationBaseState_ServerNotFounded", resourceCulture);
            }
        }
        
        public static string AutorizationState_Continue {
            get {
                return ResourceManager.GetString("AutorizationState_Continue", resourceCulture);
            }
        }
        
        public static string AutorizationState_FindAuto {
            get {
                return ResourceManager.GetString("AutorizationState_FindAuto", resourceCulture);
            }
        }
        
        public static string AutorizationState_FindManual {
            get {
                return ResourceManager.GetString("AutorizationState_FindManual", resourceCulture);
            }
        }
        
        public static string AutorizationState_Loginnig {
            get {
                return ResourceManager.GetString("AutorizationState_Loginnig", resourceCulture);
            }
        }
        
        public static string AutorizationState_ProcessLoginnig {
            get {
                return ResourceManager.GetString("AutorizationState_ProcessLoginnig", resourceCulture);
            }
        }
        
        public static string BaseLayoutController_Attention {
            get {
                return ResourceManager.GetString("BaseLayoutController_Attention", resourceCulture);
            }
        }
        
        public static string BaseLayoutController_ClearCellForAdd {
            get {
                return ResourceManager.GetString("BaseLayoutController_ClearCellForAdd", resourceCulture);
            }
        }
        
        public static string BaseLayoutController_NotSelectCD_driveForRecording {
            get {
                return ResourceManager.GetString("BaseLayoutController_NotSelectCD_driveForRecording", resourceCulture);
            }
        }
        
        public static string BaseSurveillanceCellController_MuteSoundCommand {
            get {
                return ResourceManager.GetString("BaseSurveillanceCellController_MuteSoundCommand", resourceCulture);
            }
        }
        
        public static string BaseSurveillanceCellController_UnmuteSoundCommand {
            get {
                return ResourceManager.GetString("BaseSurveillanceCellController_UnmuteSoundCommand", resourceCulture);
            }
        }
        
        public static string CanNotRecord {
            get {
                return ResourceManager.GetString("CanNotRecord", resourceCulture);
            }
        }
        
        public static string CanNotRecordLong {
            get {
                return ResourceManager.GetString("CanNotRecordLong", resourceCulture);
            }
        }
        
        public static string ChannelDialogButtonVm_Caption {
            get {
                return ResourceManager.GetString("ChannelDialogButtonVm_Caption", resourceCulture);
            }
        }
        
        public static string ChannelDialogButtonVm_Result {
            get {
                return ResourceManager.GetString("ChannelDialogButtonVm_Result", resourceCulture);
            }
        }
        
        public static string ChannelDialogButtonVm_ResultAll {
            get {
                return ResourceManager.GetString("ChannelDialogButtonVm_ResultAll", resourceCulture);
            }
        }
        
        public static string ChannelDialogButtonVm_ResultNotFSelectAll {
            get {
                return ResourceManager.GetString("ChannelDialogButtonVm_ResultNotFSelectAll", resourceCulture);
            }
        }
        
        public static string ChannelNamesMustBeDifferent {
            get {
                return ResourceManager.GetString("ChannelNamesMustBeDifferent", resourceCulture);
            }
        }
        
        public static string ChannelRecordFolderUndefined {
            get {
                return ResourceManager.GetString("ChannelRecordFolderUndefined", resourceCulture);
            }
        }
        
        public static string ChannelsDialogWindowVm_Title {
            get {
                return ResourceManager.GetString("ChannelsDialogWindowVm_Title", resourceCulture);
            }
        }
        
        public static string ChannelsSelectDialogWindowVm_CopyingChannelSchedule {
            get {
                return ResourceManager.GetString("ChannelsSelectDialogWindowVm_CopyingChannelSchedule", resourceCulture);
            }
        }
        
        public static string ChannelsSelectDialogWindowVm_CopySchedule {
            get {
                return ResourceManager.GetString("ChannelsSelectDialogWindowVm_CopySchedule", resourceCulture);
            }
        }
        
        public static string CloseBtnTooltipText {
            get {
                return ResourceManager.GetString("CloseBtnTooltipText", resourceCulture);
            }
        }
        
        public static string ConfigAlarmSoundsFilePattern {
            get {
                return ResourceManager.GetString("ConfigAlarmSoundsFilePattern", resourceCulture);
            }
        }
        
        public static string ConfigCellVideoVm_NoConfigurationFileSpecified {
            get {
                return ResourceManager.GetString("ConfigCellVideoVm_NoConfigurationFileSpecified", resourceCulture);
            }
        }
        
        public static string ConfigCellVideoVm_NoSectionSpecified {
            get {
                return ResourceManager.GetString("ConfigCellVideoVm_NoSectionSpecified", resourceCulture);
            }
        }
        
        public static string ConfigChannelVm_CantGetRtspLinks {
            get {
                return ResourceManager.GetString("ConfigChannelVm_CantGetRtspLinks", resourceCulture);
            }
        }
        
        public static string ConfigClientVm_Header {
            get {
                return ResourceManager.GetString("ConfigClientVm_Header", resourceCulture);
            }
        }
        
        public static string ConfigDevicesTemplatesVm_Header {
            get {
                return ResourceManager.GetString("ConfigDevicesTemplatesVm_Header", resourceCulture);
            }
        }
        
        public static string ConfigDeviceVm_Header_Group {
            get {
                return ResourceManager.GetString("ConfigDeviceVm_Header_Group", resourceCulture);
            }
        }
        
        public static string ConfigDeviceVm_Undef_CantConnect {
            get {
                return ResourceManager.GetString("ConfigDeviceVm_Undef_CantConnect", resourceCulture);
            }
        }
        
        public static string ConfigDeviceVm_Undef_CantUpdate {
            get {
                return ResourceManager.GetString("ConfigDeviceVm_Undef_CantUpdate", resourceCulture);
            }
        }
        
        public static string ConfigDeviceVm_Undef_DublicateExits {
            get {
                return ResourceManager.GetString("ConfigDeviceVm_Undef_DublicateExits", resourceCulture);
            }
        }
        
        public static string ConfigDeviceVm_Undef_HasWarnings {
            get {
                return ResourceManager.GetString("ConfigDeviceVm_Undef_HasWarnings", resourceCulture);
            }
        }
        
        public static string ConfigDeviceVm_Undef_UpdateSuccess {
            get {
                return ResourceManager.GetString("ConfigDeviceVm_Undef_UpdateSuccess", resourceCulture);
            }
        }
        
        public static string ConfigPerimeters_AddWindowHeader {
            get {
                return ResourceManager.GetString("ConfigPerimeters_AddWindowHeader", resourceCulture);
            }
        }
        
        public static string ConfigPerimeters_EditWindowHeader {
            get {
                return ResourceManager.GetString("ConfigPerimeters_EditWindowHeader", resourceCulture);
            }
        }
        
        public static string ConfigServerTwoListTransferingDataVm_CanMoveRightToolTip {
            get {
                return ResourceManager.GetString("ConfigServerTwoListTransferingDataVm_CanMoveRightToolTip", resourceCulture);
            }
        }
        
        public static string ConfigServerTwoListTransferingDataVm_CantMoveRightToolTip {
            get {
                return ResourceManager.GetString("ConfigServerTwoListTransferingDataVm_CantMoveRightToolTip", resourceCulture);
            }
        }
        
        public static string ConfigServerTwoListTransferingDataVm_DeleteNotActiveServer {
            get {
                return ResourceManager.GetString("ConfigServerTwoListTransferingDataVm_DeleteNotActiveServer", resourceCulture);
            }
        }
        
        public static string ConfigServerTwoListTransferingDataVm_ManualAddServerToSystem {
            get {
                return ResourceManager.GetString("ConfigServerTwoListTransferingDataVm_ManualAddServerToSystem", resourceCulture);
            }
        }
        
        public static string ConfigServerTwoListTransferingDataVm_MoveLeftToolTip {
            get {
                return ResourceManager.GetString("ConfigServerTwoListTransferingDataVm_MoveLeftToolTip", resourceCulture);
            }
        }
        
        public static string ConfigServerTwoListTransferingDataVm_MoveRightOfflineServer {
            get {
                return ResourceManager.GetString("ConfigServerTwoListTransferingDataVm_MoveRightOfflineServer", resourceCulture);
            }
        }
        
        public static string ConfigServerVm_DisplayNameRequired {
            get {
                return ResourceManager.GetString("ConfigServerVm_DisplayNameRequired", resourceCulture);
            }
        }
        
        public static string ConfigSyncVm_SynchronizationError {
            get {
                return ResourceManager.GetString("ConfigSyncVm_SynchronizationError", resourceCulture);
            }
        }
        
        public static string ConfigurationListState_Processing {
            get {
                return ResourceManager.GetString("ConfigurationListState_Processing", resourceCulture);
            }
        }
        
        public static string ConfigurationListState_ProcessingNotFounded {
            get {
                return ResourceManager.GetString("ConfigurationListState_ProcessingNotFounded", resourceCulture);
            }
        }
        
        public static string ConfigUserWindowListVm_DefaultConfigLastWindow {
            get {
                return ResourceManager.GetString("ConfigUserWindowListVm_DefaultConfigLastWindow", resourceCulture);
            }
        }
        
        public static string ConfigWindowEditVm_Add {
            get {
                return ResourceManager.GetString("ConfigWindowEditVm_Add", resourceCulture);
            }
        }
        
        public static string ConfigWindowEditVm_DefaultSurvGrid {
            get {
                return ResourceManager.GetString("ConfigWindowEditVm_DefaultSurvGrid", resourceCulture);
            }
        }
        
        public static string ConfigWindowEditVm_Edit {
            get {
                return ResourceManager.GetString("ConfigWindowEditVm_Edit", resourceCulture);
            }
        }
        
        public static string ConfigWindowEditVm_EditNotFound {
            get {
                return ResourceManager.GetString("ConfigWindowEditVm_EditNotFound", resourceCulture);
            }
        }
        
        public static string ConfigWindowEditVm_Name {
            get {
                return ResourceManager.GetString("ConfigWindowEditVm_Name", resourceCulture);
            }
        }
        
        public static string ConfigWindowEditVm_NameExists {
            get {
                return ResourceManager.GetString("ConfigWindowEditVm_NameExists", resourceCulture);
            }
        }
        
        public static string ConfigWindowEditVm_NameIsNull {
            get {
                return ResourceManager.GetString("ConfigWindowEditVm_NameIsNull", resourceCulture);
            }
        }
        
        public static string ConfigWindowEditVm_SurvGrid_Name {
            get {
                return ResourceManager.GetString("ConfigWindowEditVm_SurvGrid_Name", resourceCulture);
            }
        }
        
        public static string ConfigWindowItem_MonitorName {
            get {
                return ResourceManager.GetString("ConfigWindowItem_MonitorName", resourceCulture);
            }
        }
        
        public static string ConfigWindowListVm_DeleteConfirm {
            get {
                return ResourceManager.GetString("ConfigWindowListVm_DeleteConfirm", resourceCulture);
            }
        }
        
        public static string ConfigWindowListVm_Name {
            get {
                return ResourceManager.GetString("ConfigWindowListVm_Name", resourceCulture);
            }
        }
        
        public static string ConfigWindowListVm_SurvGrid_Name {
            get {
                return ResourceManager.GetString("ConfigWindowListVm_SurvGrid_Name", resourceCulture);
            }
        }
        
        public static string ConfigWindowLoginVm_ConfigClient_IP {
            get {
                return ResourceManager.GetString("ConfigWindowLoginVm_ConfigClient_IP", resourceCulture);
            }
        }
        
        public static string ConfigWindowLoginVm_ConfigWindow_Name {
            get {
                return ResourceManager.GetString("ConfigWindowLoginVm_ConfigWindow_Name", resourceCulture);
            }
        }
        
        public static string ConfigWindowLoginVm_User_Name {
            get {
                return ResourceManager.GetString("ConfigWindowLoginVm_User_Name", resourceCulture);
            }
        }
        
        public static string ConfigWindowVm_MessageBoxTwiceSource_Monitor_SurvGrid {
            get {
                return ResourceManager.GetString("ConfigWindowVm_MessageBoxTwiceSource_Monitor_SurvGrid", resourceCulture);
            }
        }
        
        public static string ConfigWindowVm_MessageBoxTwiceSource_Name {
            get {
                return ResourceManager.GetString("ConfigWindowVm_MessageBoxTwiceSource_Name", resourceCulture);
            }
        }
        
        public static string ConfigWorkplaceVm_DefaultWorkplaceName {
            get {
                return ResourceManager.GetString("ConfigWorkplaceVm_DefaultWorkplaceName", resourceCulture);
            }
        }
        
        public static string ConnectionSettings {
            get {
                return ResourceManager.GetString("ConnectionSettings", resourceCulture);
            }
        }
        
        public static string CouldNotConnectDevice {
            get {
                return ResourceManager.GetString("CouldNotConnectDevice", resourceCulture);
            }
        }
        
        public static string CurrentConfigSystemVm_ServerInSystem {
            get {
                return ResourceManager.GetString("CurrentConfigSystemVm_ServerInSystem", resourceCulture);
            }
        }
        
        public static string CurrentConfigSystemVm_ServerWithoutSystem {
            get {
                return ResourceManager.GetString("CurrentConfigSystemVm_ServerWithoutSystem", resourceCulture);
            }
        }
        
        public static string CurrentConfigSystemVm_StartProcedureForSynchronizingServerData {
            get {
                return ResourceManager.GetString("CurrentConfigSystemVm_StartProcedureForSynchronizingServerData", resourceCulture);
            }
        }
        
        public static string CurrentConfigSystemVm_ValidateName {
            get {
                return ResourceManager.GetString("CurrentConfigSystemVm_ValidateName", resourceCulture);
            }
        }
        
        public static string DeadlockException {
            get {
                return ResourceManager.GetString("DeadlockException", resourceCulture);
            }
        }
        
        public static string DefaultChannelNameFormat {
            get {
                return ResourceManager.GetString("DefaultChannelNameFormat", resourceCulture);
            }
        }
        
        public static string DeleteFolderDialogWindowVm_Title
        {
            get
            {
                return ResourceManager.GetString("DeleteFolderDialogWindowVm_Title", resourceCulture);
            }
        }

        public static string DeleteSomeEntries {
            get {
                return ResourceManager.GetString("DeleteSomeEntries", resourceCulture);
            }
        }
        
        public static string DetachedRecordFolderVm_UnallocatedChannels {
            get {
                return ResourceManager.GetString("DetachedRecordFolderVm_UnallocatedChannels", resourceCulture);
            }
        }
        
        public static string DeviceAddressIsNotUnique {
            get {
                return ResourceManager.GetString("DeviceAddressIsNotUnique", resourceCulture);
            }
        }
        
        public static string DeviceAlarmNumberNode_AlarmInput {
            get {
                return ResourceManager.GetString("DeviceAlarmNumberNode_AlarmInput", resourceCulture);
            }
        }
        
        public static string DeviceNamesMustBeDifferent {
            get {
                return ResourceManager.GetString("DeviceNamesMustBeDifferent", resourceCulture);
            }
        }
        
        public static string DifferentPasswords {
            get {
                return ResourceManager.GetString("DifferentPasswords", resourceCulture);
            }
        }
        
        public static string DisableSound {
            get {
                return ResourceManager.GetString("DisableSound", resourceCulture);
            }
        }
        
        public static string DownloadArchive_HasIntersectFragments {
            get {
                return ResourceManager.GetString("DownloadArchive_HasIntersectFragments", resourceCulture);
            }
        }
        
        public static string DownloadArchiveFragment_ValidDate {
            get {
                return ResourceManager.GetString("DownloadArchiveFragment_ValidDate", resourceCulture);
            }
        }
        
        public static string DownloadArchiveFragmentsVm_Header_Date {
            get {
                return ResourceManager.GetString("DownloadArchiveFragmentsVm_Header_Date", resourceCulture);
            }
        }
        
        public static string DownloadArchiveFragmentsVm_Header_End {
            get {
                return ResourceManager.GetString("DownloadArchiveFragmentsVm_Header_End", resourceCulture);
            }
        }
        
        public static string DownloadArchiveFragmentsVm_Header_Number {
            get {
                return ResourceManager.GetString("DownloadArchiveFragmentsVm_Header_Number", resourceCulture);
            }
        }
        
        public static string DownloadArchiveFragmentsVm_Header_Start {
            get {
                return ResourceManager.GetString("DownloadArchiveFragmentsVm_Header_Start", resourceCulture);
            }
        }
        
        public static string DownloadArchivePageControlVm_Channel {
            get {
                return ResourceManager.GetString("DownloadArchivePageControlVm_Channel", resourceCulture);
            }
        }
        
        public static string DownloadArchivePageControlVm_Device {
            get {
                return ResourceManager.GetString("DownloadArchivePageControlVm_Device", resourceCulture);
            }
        }
        
        public static string DownloadArchivePageControlVm_Export {
            get {
                return ResourceManager.GetString("DownloadArchivePageControlVm_Export", resourceCulture);
            }
        }
        
        public static string DownloadArchivePageControlVm_Server {
            get {
                return ResourceManager.GetString("DownloadArchivePageControlVm_Server", resourceCulture);
            }
        }
        
        public static string DownloadFast_WindowTitle {
            get {
                return ResourceManager.GetString("DownloadFast_WindowTitle", resourceCulture);
            }
        }
        
        public static string EditFolderDialogWindowVm_Title
        {
            get
            {
                return ResourceManager.GetString("EditFolderDialogWindowVm_Title", resourceCulture);
            }
        }

        public static string EnableSound {
            get {
                return ResourceManager.GetString("EnableSound", resourceCulture);
            }
        }
        
        public static string ErrorLoadingTree {
            get {
                return ResourceManager.GetString("ErrorLoadingTree", resourceCulture);
            }
        }
        
        public static string ErrorTitle {
            get {
                return ResourceManager.GetString("ErrorTitle", resourceCulture);
            }
        }
        
        public static string EventRoleChanged {
            get {
                return ResourceManager.GetString("EventRoleChanged", resourceCulture);
            }
        }
        
        public static string EventUserChanged {
            get {
                return ResourceManager.GetString("EventUserChanged", resourceCulture);
            }
        }
        
        public static string EventUserRemove {
            get {
                return ResourceManager.GetString("EventUserRemove", resourceCulture);
            }
        }
        
        public static string ExportBusyIndicatorDeviceArchiveTitle {
            get {
                return ResourceManager.GetString("ExportBusyIndicatorDeviceArchiveTitle", resourceCulture);
            }
        }
        
        public static string ExportTimeFragments {
            get {
                return ResourceManager.GetString("ExportTimeFragments", resourceCulture);
            }
        }
        
        public static string FieldIsEmptyNotWhiteSpace {
            get {
                return ResourceManager.GetString("FieldIsEmptyNotWhiteSpace", resourceCulture);
            }
        }
        
        public static string FilterVm_ErrorPeriodMessage {
            get {
                return ResourceManager.GetString("FilterVm_ErrorPeriodMessage", resourceCulture);
            }
        }
        
        public static string FindServerAutoState_ServersNotFounded {
            get {
                return ResourceManager.GetString("FindServerAutoState_ServersNotFounded", resourceCulture);
            }
        }
        
        public static string FindServerControl_Processing {
            get {
                return ResourceManager.GetString("FindServerControl_Processing", resourceCulture);
            }
        }
        
        public static string FindServerControl_ProcessingNotFounded {
            get {
                return ResourceManager.GetString("FindServerControl_ProcessingNotFounded", resourceCulture);
            }
        }
        
        public static string FolderAlreadyAddedSelectDifferentFolder
        {
            get
            {
                return ResourceManager.GetString("FolderAlreadyAddedSelectDifferentFolder", resourceCulture);
            }
        }

        public static string FolderAlreadyExistsException_Message {
            get {
                return ResourceManager.GetString("FolderAlreadyExistsException_Message", resourceCulture);
            }
        }
        
        public static string FolderBrowserDialogServerWindowVm_Title {
            get {
                return ResourceManager.GetString("FolderBrowserDialogServerWindowVm_Title", resourceCulture);
            }
        }
        
        public static string FolderBrowserDialogWindowVm_Title {
            get {
                return ResourceManager.GetString("FolderBrowserDialogWindowVm_Title", resourceCulture);
            }
        }
        
        public static string FolderNotFoundMessage {
            get {
                return ResourceManager.GetString("FolderNotFoundMessage", resourceCulture);
            }
        }
        
        public static string GeneralSettings {
            get {
                return ResourceManager.GetString("GeneralSettings", resourceCulture);
            }
        }
        
        public static string GetNodeError {
            get {
                return ResourceManager.GetString("GetNodeError", resourceCulture);
            }
        }
        
        public static string GroupConfig_CannotReadSettings {
            get {
                return ResourceManager.GetString("GroupConfig_CannotReadSettings", resourceCulture);
            }
        }
        
        public static string GroupConfig_CreateTemplate {
            get {
                return ResourceManager.GetString("GroupConfig_CreateTemplate", resourceCulture);
            }
        }
        
        public static string GroupConfig_EditTemplate {
            get {
                return ResourceManager.GetString("GroupConfig_EditTemplate", resourceCulture);
            }
        }
        
        public static string GroupConfig_NotUniqueTemplateTitle {
            get {
                return ResourceManager.GetString("GroupConfig_NotUniqueTemplateTitle", resourceCulture);
            }
        }
        
        public static string GroupConfig_ReadSettingsError {
            get {
                return ResourceManager.GetString("GroupConfig_ReadSettingsError", resourceCulture);
            }
        }
        
        public static string GroupConfigDevicesVm_DeleteTemplateConfirm {
            get {
                return ResourceManager.GetString("GroupConfigDevicesVm_DeleteTemplateConfirm", resourceCulture);
            }
        }
        
        public static string GroupConfigItemBaseVm_Error {
            get {
                return ResourceManager.GetString("GroupConfigItemBaseVm_Error", resourceCulture);
            }
        }
        
        public static string GroupConfigItemBaseVm_Success {
            get {
                return ResourceManager.GetString("GroupConfigItemBaseVm_Success", resourceCulture);
            }
        }
        
        public static string HolderCannotAddElement {
            get {
                return ResourceManager.GetString("HolderCannotAddElement", resourceCulture);
            }
        }
        
        public static string HolderCannotReplaceValue {
            get {
                return ResourceManager.GetString("HolderCannotReplaceValue", resourceCulture);
            }
        }
        
        public static string HolidaysDialogWindowVm_CalendarHolidays {
            get {
                return ResourceManager.GetString("HolidaysDialogWindowVm_CalendarHolidays", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap IconAlarm {
            get {
                object obj = ResourceManager.GetObject("IconAlarm", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string IntegrationClientRole {
            get {
                return ResourceManager.GetString("IntegrationClientRole", resourceCulture);
            }
        }
        
        public static string InvalidIpAddress {
            get {
                return ResourceManager.GetString("InvalidIpAddress", resourceCulture);
            }
        }
        
        public static string IoCServiceViewModels_ContainerRegistered {
            get {
                return ResourceManager.GetString("IoCServiceViewModels_ContainerRegistered", resourceCulture);
            }
        }
        
        public static string MakeSeriesPictures {
            get {
                return ResourceManager.GetString("MakeSeriesPictures", resourceCulture);
            }
        }
        
        public static string ManualAddDeviceControlVm_Header {
            get {
                return ResourceManager.GetString("ManualAddDeviceControlVm_Header", resourceCulture);
            }
        }
        
        public static string ManualFindDeviceControlVm_ControlProtocol_LabelText {
            get {
                return ResourceManager.GetString("ManualFindDeviceControlVm_ControlProtocol_LabelText", resourceCulture);
            }
        }
        
        public static string ManualFindDeviceControlVm_DevicesNotAdded {
            get {
                return ResourceManager.GetString("ManualFindDeviceControlVm_DevicesNotAdded", resourceCulture);
            }
        }
        
        public static string ManualFindDeviceControlVm_DomainName_LabelText {
            get {
                return ResourceManager.GetString("ManualFindDeviceControlVm_DomainName_LabelText", resourceCulture);
            }
        }
        
        public static string ManualFindDeviceControlVm_FindBy_DomainName {
            get {
                return ResourceManager.GetString("ManualFindDeviceControlVm_FindBy_DomainName", resourceCulture);
            }
        }
        
        public static string ManualFindDeviceControlVm_FindBy_Ip {
            get {
                return ResourceManager.GetString("ManualFindDeviceControlVm_FindBy_Ip", resourceCulture);
            }
        }
        
        public static string ManualFindDeviceControlVm_FindBy_LabelText {
            get {
                return ResourceManager.GetString("ManualFindDeviceControlVm_FindBy_LabelText", resourceCulture);
            }
        }

        public static string ManualFindDeviceControlVm_Information_LabelText
        {
            get
            {
                return ResourceManager.GetString("ManualFindDeviceControlVm_Information_LabelText", resourceCulture);
            }
        }

        public static string ManualFindDeviceControlVm_Information_ToolTipFlowDocument
        {
            get
            {
                return ResourceManager.GetString("ManualFindDeviceControlVm_Information_ToolTipFlowDocument", resourceCulture);
            }
        }

        public static string ManualFindDeviceControlVm_IpAddresses_LabelText {
            get {
                return ResourceManager.GetString("ManualFindDeviceControlVm_IpAddresses_LabelText", resourceCulture);
            }
        }
        
        public static string ManualFindDeviceControlVm_Login_LabelText {
            get {
                return ResourceManager.GetString("ManualFindDeviceControlVm_Login_LabelText", resourceCulture);
            }
        }
        
        public static string ManualFindDeviceControlVm_Password_LabelText {
            get {
                return ResourceManager.GetString("ManualFindDeviceControlVm_Password_LabelText", resourceCulture);
            }
        }
        
        public static string ManualFindDeviceControlVm_Ports_LabelText {
            get {
                return ResourceManager.GetString("ManualFindDeviceControlVm_Ports_LabelText", resourceCulture);
            }
        }
        
        public static string ManualFindDeviceControlVm_RadioButton_RTSPControlProtocol {
            get {
                return ResourceManager.GetString("ManualFindDeviceControlVm_RadioButton_RTSPControlProtocol", resourceCulture);
            }
        }
        
        public static string ManualFindDeviceControlVm_RadioButton_RTSPReciveVideoMethod {
            get {
                return ResourceManager.GetString("ManualFindDeviceControlVm_RadioButton_RTSPReciveVideoMethod", resourceCulture);
            }
        }
        
        public static string ManualFindDeviceControlVm_RadioButton_SDKControlProtocol {
            get {
                return ResourceManager.GetString("ManualFindDeviceControlVm_RadioButton_SDKControlProtocol", resourceCulture);
            }
        }
        
        public static string ManualFindDeviceControlVm_RadioButton_SDKReciveVideoMethod {
            get {
                return ResourceManager.GetString("ManualFindDeviceControlVm_RadioButton_SDKReciveVideoMethod", resourceCulture);
            }
        }
        
        public static string ManualFindDeviceControlVm_RadioButton_SpecifiedLogin {
            get {
                return ResourceManager.GetString("ManualFindDeviceControlVm_RadioButton_SpecifiedLogin", resourceCulture);
            }
        }
        
        public static string ManualFindDeviceControlVm_RadioButton_UseSavedLogins {
            get {
                return ResourceManager.GetString("ManualFindDeviceControlVm_RadioButton_UseSavedLogins", resourceCulture);
            }
        }
        
        public static string ManualFindDeviceControlVm_ReceiveVideoMethod_LabelText {
            get {
                return ResourceManager.GetString("ManualFindDeviceControlVm_ReceiveVideoMethod_LabelText", resourceCulture);
            }
        }
        
        public static string ManualServerControlVm_IP_MaskRegular {
            get {
                return ResourceManager.GetString("ManualServerControlVm_IP_MaskRegular", resourceCulture);
            }
        }
        
        public static string ManualServerControlVm_IP_NullText {
            get {
                return ResourceManager.GetString("ManualServerControlVm_IP_NullText", resourceCulture);
            }
        }
        
        public static string ManualServerControlVm_Port_MaskRegular {
            get {
                return ResourceManager.GetString("ManualServerControlVm_Port_MaskRegular", resourceCulture);
            }
        }
        
        public static string ManualServerControlVm_Port_NullText {
            get {
                return ResourceManager.GetString("ManualServerControlVm_Port_NullText", resourceCulture);
            }
        }
        
        public static string ManualServerControlVm_Protocol_HTTP {
            get {
                return ResourceManager.GetString("ManualServerControlVm_Protocol_HTTP", resourceCulture);
            }
        }
        
        public static string ManualServerControlVm_Protocol_TCP {
            get {
                return ResourceManager.GetString("ManualServerControlVm_Protocol_TCP", resourceCulture);
            }
        }
        
        public static string MessageBox_AddDeviceDomainError {
            get {
                return ResourceManager.GetString("MessageBox_AddDeviceDomainError", resourceCulture);
            }
        }
        
        public static string MessageBox_AddDeviceError {
            get {
                return ResourceManager.GetString("MessageBox_AddDeviceError", resourceCulture);
            }
        }
        
        public static string MessageBox_AddDeviceSuccess {
            get {
                return ResourceManager.GetString("MessageBox_AddDeviceSuccess", resourceCulture);
            }
        }
        
        public static string MessageBox_Caption_AddDeviceError {
            get {
                return ResourceManager.GetString("MessageBox_Caption_AddDeviceError", resourceCulture);
            }
        }
        
        public static string MessageBox_Caption_AddDeviceExist {
            get {
                return ResourceManager.GetString("MessageBox_Caption_AddDeviceExist", resourceCulture);
            }
        }
        
        public static string MessageBox_Caption_AddDeviceSuccess {
            get {
                return ResourceManager.GetString("MessageBox_Caption_AddDeviceSuccess", resourceCulture);
            }
        }
        
        public static string MessageBox_CaptionWarning {
            get {
                return ResourceManager.GetString("MessageBox_CaptionWarning", resourceCulture);
            }
        }
        
        public static string MistakeServerError {
            get {
                return ResourceManager.GetString("MistakeServerError", resourceCulture);
            }
        }
        
        public static string Monitoring_BizTask_Column_Client {
            get {
                return ResourceManager.GetString("Monitoring_BizTask_Column_Client", resourceCulture);
            }
        }
        
        public static string Monitoring_BizTask_Column_ElapsedTime {
            get {
                return ResourceManager.GetString("Monitoring_BizTask_Column_ElapsedTime", resourceCulture);
            }
        }
        
        public static string Monitoring_BizTask_Column_Operation {
            get {
                return ResourceManager.GetString("Monitoring_BizTask_Column_Operation", resourceCulture);
            }
        }
        
        public static string Monitoring_BizTask_Column_PercentValue {
            get {
                return ResourceManager.GetString("Monitoring_BizTask_Column_PercentValue", resourceCulture);
            }
        }
        
        public static string Monitoring_BizTask_Column_ProcessedCount {
            get {
                return ResourceManager.GetString("Monitoring_BizTask_Column_ProcessedCount", resourceCulture);
            }
        }
        
        public static string Monitoring_BizTask_Column_Server {
            get {
                return ResourceManager.GetString("Monitoring_BizTask_Column_Server", resourceCulture);
            }
        }
        
        public static string Monitoring_BizTask_Column_Status {
            get {
                return ResourceManager.GetString("Monitoring_BizTask_Column_Status", resourceCulture);
            }
        }
        
        public static string Monitoring_BizTask_Column_Task {
            get {
                return ResourceManager.GetString("Monitoring_BizTask_Column_Task", resourceCulture);
            }
        }
        
        public static string Monitoring_BizTask_Column_TotalCount {
            get {
                return ResourceManager.GetString("Monitoring_BizTask_Column_TotalCount", resourceCulture);
            }
        }
        
        public static string Monitoring_BizTask_Column_Version {
            get {
                return ResourceManager.GetString("Monitoring_BizTask_Column_Version", resourceCulture);
            }
        }
        
        public static string Monitoring_ClientExportTask_Failed {
            get {
                return ResourceManager.GetString("Monitoring_ClientExportTask_Failed", resourceCulture);
            }
        }
        
        public static string Monitoring_ExportTask_Actions {
            get {
                return ResourceManager.GetString("Monitoring_ExportTask_Actions", resourceCulture);
            }
        }
        
        public static string Monitoring_ExportTask_CanDelete {
            get {
                return ResourceManager.GetString("Monitoring_ExportTask_CanDelete", resourceCulture);
            }
        }
        
        public static string Monitoring_ExportTask_CanRestart {
            get {
                return ResourceManager.GetString("Monitoring_ExportTask_CanRestart", resourceCulture);
            }
        }
        
        public static string Monitoring_ExportTask_CanStop {
            get {
                return ResourceManager.GetString("Monitoring_ExportTask_CanStop", resourceCulture);
            }
        }
        
        public static string Monitoring_ExportTask_Column_Commands {
            get {
                return ResourceManager.GetString("Monitoring_ExportTask_Column_Commands", resourceCulture);
            }
        }
        
        public static string Monitoring_ExportTask_Column_CreateDate {
            get {
                return ResourceManager.GetString("Monitoring_ExportTask_Column_CreateDate", resourceCulture);
            }
        }
        
        public static string Monitoring_ExportTask_DeleteAllSelectedTasks {
            get {
                return ResourceManager.GetString("Monitoring_ExportTask_DeleteAllSelectedTasks", resourceCulture);
            }
        }
        
        public static string MonitoringControl_Basic {
            get {
                return ResourceManager.GetString("MonitoringControl_Basic", resourceCulture);
            }
        }
        
        public static string MonitoringControl_Export {
            get {
                return ResourceManager.GetString("MonitoringControl_Export", resourceCulture);
            }
        }
        
        public static string MonitoringControl_Online {
            get {
                return ResourceManager.GetString("MonitoringControl_Online", resourceCulture);
            }
        }
        
        public static string MonitoringControl_Record {
            get {
                return ResourceManager.GetString("MonitoringControl_Record", resourceCulture);
            }
        }
        
        public static string MonitoringControl_SyncServers {
            get {
                return ResourceManager.GetString("MonitoringControl_SyncServers", resourceCulture);
            }
        }
        
        public static string MonitoringVm_Header {
            get {
                return ResourceManager.GetString("MonitoringVm_Header", resourceCulture);
            }
        }
        
        public static string NameMatches {
            get {
                return ResourceManager.GetString("NameMatches", resourceCulture);
            }
        }
        
        public static string NetworkSettings {
            get {
                return ResourceManager.GetString("NetworkSettings", resourceCulture);
            }
        }
        
        public static string NoDeviceAtAddress {
            get {
                return ResourceManager.GetString("NoDeviceAtAddress", resourceCulture);
            }
        }
        
        public static string NotAvailableServerItem {
            get {
                return ResourceManager.GetString("NotAvailableServerItem", resourceCulture);
            }
        }
        
        public static string NotDataRecord {
            get {
                return ResourceManager.GetString("NotDataRecord", resourceCulture);
            }
        }
        
        public static string NotEnoughPrivileges {
            get {
                return ResourceManager.GetString("NotEnoughPrivileges", resourceCulture);
            }
        }
        
        public static string NotRecording {
            get {
                return ResourceManager.GetString("NotRecording", resourceCulture);
            }
        }
        
        public static string OperatorRole {
            get {
                return ResourceManager.GetString("OperatorRole", resourceCulture);
            }
        }
        
        public static string OptionsTCPIP {
            get {
                return ResourceManager.GetString("OptionsTCPIP", resourceCulture);
            }
        }
        
        public static string ParametersCheckOperation {
            get {
                return ResourceManager.GetString("ParametersCheckOperation", resourceCulture);
            }
        }
        
        public static string PasswordIsRequired {
            get {
                return ResourceManager.GetString("PasswordIsRequired", resourceCulture);
            }
        }
        
        public static string PlayerVm_State {
            get {
                return ResourceManager.GetString("PlayerVm_State", resourceCulture);
            }
        }
        
        public static string PreRecordModesVm_Bitrate {
            get {
                return ResourceManager.GetString("PreRecordModesVm_Bitrate", resourceCulture);
            }
        }
        
        public static string PreRecordModesVm_BufferSize {
            get {
                return ResourceManager.GetString("PreRecordModesVm_BufferSize", resourceCulture);
            }
        }
        
        public static string PreRecordModesVm_ChannelName {
            get {
                return ResourceManager.GetString("PreRecordModesVm_ChannelName", resourceCulture);
            }
        }
        
        public static string PreRecordModesVm_DeviceName {
            get {
                return ResourceManager.GetString("PreRecordModesVm_DeviceName", resourceCulture);
            }
        }
        
        public static string PreRecordModesVm_Duration {
            get {
                return ResourceManager.GetString("PreRecordModesVm_Duration", resourceCulture);
            }
        }
        
        public static string PreRecordModesVm_Header {
            get {
                return ResourceManager.GetString("PreRecordModesVm_Header", resourceCulture);
            }
        }
        
        public static string PreRecordModesVm_IsEnabled {
            get {
                return ResourceManager.GetString("PreRecordModesVm_IsEnabled", resourceCulture);
            }
        }
        
        public static string ProtocolControl_Onvif {
            get {
                return ResourceManager.GetString("ProtocolControl_Onvif", resourceCulture);
            }
        }
        
        public static string ProtocolControl_Sdk {
            get {
                return ResourceManager.GetString("ProtocolControl_Sdk", resourceCulture);
            }
        }
        
        public static string PtzVm_AccountError {
            get {
                return ResourceManager.GetString("PtzVm_AccountError", resourceCulture);
            }
        }
        
        public static string PtzVm_ChannelError {
            get {
                return ResourceManager.GetString("PtzVm_ChannelError", resourceCulture);
            }
        }
        
        public static string PtzVm_DeviceError {
            get {
                return ResourceManager.GetString("PtzVm_DeviceError", resourceCulture);
            }
        }
        
        public static string QueueDownloaded_Aborted {
            get {
                return ResourceManager.GetString("QueueDownloaded_Aborted", resourceCulture);
            }
        }
        
        public static string QueueDownloaded_CheckGetFlow {
            get {
                return ResourceManager.GetString("QueueDownloaded_CheckGetFlow", resourceCulture);
            }
        }
        
        public static string QueueDownloaded_Completed {
            get {
                return ResourceManager.GetString("QueueDownloaded_Completed", resourceCulture);
            }
        }
        
        public static string QueueDownloaded_LocalArchiveFileDownloaded {
            get {
                return ResourceManager.GetString("QueueDownloaded_LocalArchiveFileDownloaded", resourceCulture);
            }
        }
        
        public static string QueueDownloaded_LocalArchiveFileDownloaded2 {
            get {
                return ResourceManager.GetString("QueueDownloaded_LocalArchiveFileDownloaded2", resourceCulture);
            }
        }
        
        public static string QueueDownloaded_RetryingThreadRetrieval {
            get {
                return ResourceManager.GetString("QueueDownloaded_RetryingThreadRetrieval", resourceCulture);
            }
        }
        
        public static string QueueDownloaded_WithAnError {
            get {
                return ResourceManager.GetString("QueueDownloaded_WithAnError", resourceCulture);
            }
        }
        
        public static string RecordFolderIsNotAvailableTooltip {
            get {
                return ResourceManager.GetString("RecordFolderIsNotAvailableTooltip", resourceCulture);
            }
        }
        
        public static string RecordFolderQuotaChangeIsNotAllowedTooltip {
            get {
                return ResourceManager.GetString("RecordFolderQuotaChangeIsNotAllowedTooltip", resourceCulture);
            }
        }
        
        public static string RecordFolderVm_FolderUnavailable {
            get {
                return ResourceManager.GetString("RecordFolderVm_FolderUnavailable", resourceCulture);
            }
        }
        
        public static string RecordFolderVm_ServerUnavailable {
            get {
                return ResourceManager.GetString("RecordFolderVm_ServerUnavailable", resourceCulture);
            }
        }
        
        public static string Recording {
            get {
                return ResourceManager.GetString("Recording", resourceCulture);
            }
        }
        
        public static string Reloading {
            get {
                return ResourceManager.GetString("Reloading", resourceCulture);
            }
        }
        
        public static string RestartWindowVm_Message {
            get {
                return ResourceManager.GetString("RestartWindowVm_Message", resourceCulture);
            }
        }
        
        public static string RoleEditViewModel_LabelLeftTree {
            get {
                return ResourceManager.GetString("RoleEditViewModel_LabelLeftTree", resourceCulture);
            }
        }
        
        public static string RoleEditViewModel_LabelRightTree {
            get {
                return ResourceManager.GetString("RoleEditViewModel_LabelRightTree", resourceCulture);
            }
        }
        
        public static string RoleIsRequired {
            get {
                return ResourceManager.GetString("RoleIsRequired", resourceCulture);
            }
        }
        
        public static string RolesControl_Action {
            get {
                return ResourceManager.GetString("RolesControl_Action", resourceCulture);
            }
        }
        
        public static string RolesControl_Users {
            get {
                return ResourceManager.GetString("RolesControl_Users", resourceCulture);
            }
        }
        
        public static string RolesViewModel_Table_Comment {
            get {
                return ResourceManager.GetString("RolesViewModel_Table_Comment", resourceCulture);
            }
        }
        
        public static string RolesViewModel_Table_Name {
            get {
                return ResourceManager.GetString("RolesViewModel_Table_Name", resourceCulture);
            }
        }
        
        public static string RolesViewModel_TextConfirmCommand {
            get {
                return ResourceManager.GetString("RolesViewModel_TextConfirmCommand", resourceCulture);
            }
        }
        
        public static string RolesViewModel_TextConfirmCommandSingleUser {
            get {
                return ResourceManager.GetString("RolesViewModel_TextConfirmCommandSingleUser", resourceCulture);
            }
        }
        
        public static string RolesViewModel_TitleGrid {
            get {
                return ResourceManager.GetString("RolesViewModel_TitleGrid", resourceCulture);
            }
        }
        
        public static string RoleViewModel_Comment {
            get {
                return ResourceManager.GetString("RoleViewModel_Comment", resourceCulture);
            }
        }
        
        public static string RoleViewModel_DeleteConfirm {
            get {
                return ResourceManager.GetString("RoleViewModel_DeleteConfirm", resourceCulture);
            }
        }
        
        public static string RoleViewModel_HeaderWindowAdd {
            get {
                return ResourceManager.GetString("RoleViewModel_HeaderWindowAdd", resourceCulture);
            }
        }
        
        public static string RoleViewModel_HeaderWindowEdit {
            get {
                return ResourceManager.GetString("RoleViewModel_HeaderWindowEdit", resourceCulture);
            }
        }
        
        public static string RoleViewModel_Name {
            get {
                return ResourceManager.GetString("RoleViewModel_Name", resourceCulture);
            }
        }
        
        public static string SavedGridsListBoxVm_DeleteConfirm {
            get {
                return ResourceManager.GetString("SavedGridsListBoxVm_DeleteConfirm", resourceCulture);
            }
        }
        
        public static string SavedGridsListBoxVm_RequestDeleteLayoutNotExecuted {
            get {
                return ResourceManager.GetString("SavedGridsListBoxVm_RequestDeleteLayoutNotExecuted", resourceCulture);
            }
        }
        
        public static string SaveSurveillanceWindowVm_NewName {
            get {
                return ResourceManager.GetString("SaveSurveillanceWindowVm_NewName", resourceCulture);
            }
        }
        
        public static string ScheduleEditViewModel_HeaderWindowAdd {
            get {
                return ResourceManager.GetString("ScheduleEditViewModel_HeaderWindowAdd", resourceCulture);
            }
        }
        
        public static string ScheduleEditViewModel_HeaderWindowEdit {
            get {
                return ResourceManager.GetString("ScheduleEditViewModel_HeaderWindowEdit", resourceCulture);
            }
        }
        
        public static string ScheduleFriday {
            get {
                return ResourceManager.GetString("ScheduleFriday", resourceCulture);
            }
        }
        
        public static string ScheduleHoliday {
            get {
                return ResourceManager.GetString("ScheduleHoliday", resourceCulture);
            }
        }
        
        public static string ScheduleMonday {
            get {
                return ResourceManager.GetString("ScheduleMonday", resourceCulture);
            }
        }
        
        public static string ScheduleRecording {
            get {
                return ResourceManager.GetString("ScheduleRecording", resourceCulture);
            }
        }
        
        public static string ScheduleSaturday {
            get {
                return ResourceManager.GetString("ScheduleSaturday", resourceCulture);
            }
        }
        
        public static string SchedulesListControlVm_DeleteQuestion {
            get {
                return ResourceManager.GetString("SchedulesListControlVm_DeleteQuestion", resourceCulture);
            }
        }
        
        public static string SchedulesListControlVm_ScheduleNotDeleted {
            get {
                return ResourceManager.GetString("SchedulesListControlVm_ScheduleNotDeleted", resourceCulture);
            }
        }
        
        public static string ScheduleSunday {
            get {
                return ResourceManager.GetString("ScheduleSunday", resourceCulture);
            }
        }
        
        public static string ScheduleThursday {
            get {
                return ResourceManager.GetString("ScheduleThursday", resourceCulture);
            }
        }
        
        public static string ScheduleTuesday {
            get {
                return ResourceManager.GetString("ScheduleTuesday", resourceCulture);
            }
        }
        
        public static string ScheduleWednesday {
            get {
                return ResourceManager.GetString("ScheduleWednesday", resourceCulture);
            }
        }
        
        public static string ServerNodeData_Camera {
            get {
                return ResourceManager.GetString("ServerNodeData_Camera", resourceCulture);
            }
        }
        
        public static string ServerNodeData_Registrars {
            get {
                return ResourceManager.GetString("ServerNodeData_Registrars", resourceCulture);
            }
        }
        
        public static string ServerNodeData_Server {
            get {
                return ResourceManager.GetString("ServerNodeData_Server", resourceCulture);
            }
        }
        
        public static string ServerNodeData_TotalDevices {
            get {
                return ResourceManager.GetString("ServerNodeData_TotalDevices", resourceCulture);
            }
        }
        
        public static string ServersVm_Column_IP {
            get {
                return ResourceManager.GetString("ServersVm_Column_IP", resourceCulture);
            }
        }
        
        public static string ServersVm_Column_IsActiveString {
            get {
                return ResourceManager.GetString("ServersVm_Column_IsActiveString", resourceCulture);
            }
        }
        
        public static string ServersVm_Column_Name {
            get {
                return ResourceManager.GetString("ServersVm_Column_Name", resourceCulture);
            }
        }
        
        public static string ServersVm_Column_Port {
            get {
                return ResourceManager.GetString("ServersVm_Column_Port", resourceCulture);
            }
        }
        
        public static string ServersVm_TotalObject {
            get {
                return ResourceManager.GetString("ServersVm_TotalObject", resourceCulture);
            }
        }
        
        public static string ServersWindowVm_ListOfObjects {
            get {
                return ResourceManager.GetString("ServersWindowVm_ListOfObjects", resourceCulture);
            }
        }
        
        public static string SettingsServerBaseVm_IpRequired {
            get {
                return ResourceManager.GetString("SettingsServerBaseVm_IpRequired", resourceCulture);
            }
        }
        
        public static string SettingsServerBaseVm_PortRequired {
            get {
                return ResourceManager.GetString("SettingsServerBaseVm_PortRequired", resourceCulture);
            }
        }
        
        public static string ShortPassword {
            get {
                return ResourceManager.GetString("ShortPassword", resourceCulture);
            }
        }
        
        public static string ShortUserName {
            get {
                return ResourceManager.GetString("ShortUserName", resourceCulture);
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
        
        public static string SnapshotControl_SnapShotSettings {
            get {
                return ResourceManager.GetString("SnapshotControl_SnapShotSettings", resourceCulture);
            }
        }
        
        public static string SnapshotDirCreateError {
            get {
                return ResourceManager.GetString("SnapshotDirCreateError", resourceCulture);
            }
        }
        
        public static string SnapshotDirNotAvailable {
            get {
                return ResourceManager.GetString("SnapshotDirNotAvailable", resourceCulture);
            }
        }
        
        public static string SpinEditMaxMinErrorMessageConverter_PacketSize {
            get {
                return ResourceManager.GetString("SpinEditMaxMinErrorMessageConverter_PacketSize", resourceCulture);
            }
        }
        
        public static string Starter_NoArgumentsGivenStartPlayer {
            get {
                return ResourceManager.GetString("Starter_NoArgumentsGivenStartPlayer", resourceCulture);
            }
        }
        
        public static string Starter_ServerNotFound {
            get {
                return ResourceManager.GetString("Starter_ServerNotFound", resourceCulture);
            }
        }
        
        public static string Starter_ServerSpecifiedAuthorizationNotFound {
            get {
                return ResourceManager.GetString("Starter_ServerSpecifiedAuthorizationNotFound", resourceCulture);
            }
        }
        
        public static string Starter_UserNameNotSpecified {
            get {
                return ResourceManager.GetString("Starter_UserNameNotSpecified", resourceCulture);
            }
        }
        
        public static string StartRecording {
            get {
                return ResourceManager.GetString("StartRecording", resourceCulture);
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
        
        public static string StopRecording {
            get {
                return ResourceManager.GetString("StopRecording", resourceCulture);
            }
        }
        
        public static string StreamTypeVm_ExtraStream1ShortTitle {
            get {
                return ResourceManager.GetString("StreamTypeVm_ExtraStream1ShortTitle", resourceCulture);
            }
        }
        
        public static string StreamTypeVm_ExtraStream1Title {
            get {
                return ResourceManager.GetString("StreamTypeVm_ExtraStream1Title", resourceCulture);
            }
        }
        
        public static string StreamTypeVm_ExtraStream2ShortTitle {
            get {
                return ResourceManager.GetString("StreamTypeVm_ExtraStream2ShortTitle", resourceCulture);
            }
        }
        
        public static string StreamTypeVm_ExtraStream2Title {
            get {
                return ResourceManager.GetString("StreamTypeVm_ExtraStream2Title", resourceCulture);
            }
        }
        
        public static string StreamTypeVm_ExtraStream3ShortTitle {
            get {
                return ResourceManager.GetString("StreamTypeVm_ExtraStream3ShortTitle", resourceCulture);
            }
        }
        
        public static string StreamTypeVm_ExtraStream3Title {
            get {
                return ResourceManager.GetString("StreamTypeVm_ExtraStream3Title", resourceCulture);
            }
        }
        
        public static string StreamTypeVm_JpgSnapshotShortTitle {
            get {
                return ResourceManager.GetString("StreamTypeVm_JpgSnapshotShortTitle", resourceCulture);
            }
        }
        
        public static string StreamTypeVm_JpgSnapshotTitle {
            get {
                return ResourceManager.GetString("StreamTypeVm_JpgSnapshotTitle", resourceCulture);
            }
        }
        
        public static string StreamTypeVm_MainStreamShortTitle {
            get {
                return ResourceManager.GetString("StreamTypeVm_MainStreamShortTitle", resourceCulture);
            }
        }
        
        public static string StreamTypeVm_MainStreamTitle {
            get {
                return ResourceManager.GetString("StreamTypeVm_MainStreamTitle", resourceCulture);
            }
        }
        
        public static string SurvCell_PlayerMessage_AttemptToFetchVideo {
            get {
                return ResourceManager.GetString("SurvCell_PlayerMessage_AttemptToFetchVideo", resourceCulture);
            }
        }
        
        public static string SurvCell_PlayerMessage_ChannelUnavailable {
            get {
                return ResourceManager.GetString("SurvCell_PlayerMessage_ChannelUnavailable", resourceCulture);
            }
        }
        
        public static string SurvCell_PlayerMessage_NoConnection {
            get {
                return ResourceManager.GetString("SurvCell_PlayerMessage_NoConnection", resourceCulture);
            }
        }
        
        public static string SurvCell_PlayerMessage_TryConnecting {
            get {
                return ResourceManager.GetString("SurvCell_PlayerMessage_TryConnecting", resourceCulture);
            }
        }
        
        public static string SurvCell_PlayerMessage_VideoUnavailable {
            get {
                return ResourceManager.GetString("SurvCell_PlayerMessage_VideoUnavailable", resourceCulture);
            }
        }
        
        public static string SurvCellViewModel_AnyToggleToolTip {
            get {
                return ResourceManager.GetString("SurvCellViewModel_AnyToggleToolTip", resourceCulture);
            }
        }
        
        public static string SurvCellViewModel_AnyToggleToolTipNotRecord {
            get {
                return ResourceManager.GetString("SurvCellViewModel_AnyToggleToolTipNotRecord", resourceCulture);
            }
        }
        
        public static string SurveillanceViewModel_ClearCellForAdd {
            get {
                return ResourceManager.GetString("SurveillanceViewModel_ClearCellForAdd", resourceCulture);
            }
        }
        
        public static string SyncResultServerListVm_Column_Access {
            get {
                return ResourceManager.GetString("SyncResultServerListVm_Column_Access", resourceCulture);
            }
        }
        
        public static string SyncResultServerListVm_Column_Error {
            get {
                return ResourceManager.GetString("SyncResultServerListVm_Column_Error", resourceCulture);
            }
        }
        
        public static string SyncResultServerListVm_Column_LastDateUpdate {
            get {
                return ResourceManager.GetString("SyncResultServerListVm_Column_LastDateUpdate", resourceCulture);
            }
        }
        
        public static string SyncResultServerListVm_Column_StatusSync {
            get {
                return ResourceManager.GetString("SyncResultServerListVm_Column_StatusSync", resourceCulture);
            }
        }
        
        public static string SyncResultServerVm_IsActive {
            get {
                return ResourceManager.GetString("SyncResultServerVm_IsActive", resourceCulture);
            }
        }
        
        public static string SyncResultServerVm_IsNotActive {
            get {
                return ResourceManager.GetString("SyncResultServerVm_IsNotActive", resourceCulture);
            }
        }
        
        public static string SyncResultServerVm_IsNotSync {
            get {
                return ResourceManager.GetString("SyncResultServerVm_IsNotSync", resourceCulture);
            }
        }
        
        public static string SyncResultServerVm_IsSync {
            get {
                return ResourceManager.GetString("SyncResultServerVm_IsSync", resourceCulture);
            }
        }
        
        public static string SystemLogSettingVm_Settings {
            get {
                return ResourceManager.GetString("SystemLogSettingVm_Settings", resourceCulture);
            }
        }
        
        public static string SystemLogVm_Channel {
            get {
                return ResourceManager.GetString("SystemLogVm_Channel", resourceCulture);
            }
        }
        
        public static string SystemLogVm_date {
            get {
                return ResourceManager.GetString("SystemLogVm_date", resourceCulture);
            }
        }
        
        public static string SystemLogVm_Device {
            get {
                return ResourceManager.GetString("SystemLogVm_Device", resourceCulture);
            }
        }
        
        public static string SystemLogVm_EventMessage {
            get {
                return ResourceManager.GetString("SystemLogVm_EventMessage", resourceCulture);
            }
        }
        
        public static string SystemLogVm_EventName {
            get {
                return ResourceManager.GetString("SystemLogVm_EventName", resourceCulture);
            }
        }
        
        public static string SystemLogVm_EventSubtype {
            get {
                return ResourceManager.GetString("SystemLogVm_EventSubtype", resourceCulture);
            }
        }
        
        public static string SystemLogVm_EventType {
            get {
                return ResourceManager.GetString("SystemLogVm_EventType", resourceCulture);
            }
        }
        
        public static string SystemLogVm_SystemLog {
            get {
                return ResourceManager.GetString("SystemLogVm_SystemLog", resourceCulture);
            }
        }
        
        public static string SystemLogVm_Time {
            get {
                return ResourceManager.GetString("SystemLogVm_Time", resourceCulture);
            }
        }
        
        public static string SystemLogVm_User {
            get {
                return ResourceManager.GetString("SystemLogVm_User", resourceCulture);
            }
        }
        
        public static string StreamTypeViewModel_MainStreamTitle {
            get {
                return ResourceManager.GetString("StreamTypeViewModel_MainStreamTitle", resourceCulture);
            }
        }
        
        public static string StreamTypeViewModel_ExtraStream1Title {
            get {
                return ResourceManager.GetString("StreamTypeViewModel_ExtraStream1Title", resourceCulture);
            }
        }
        
        public static string StreamTypeViewModel_ExtraStream2Title {
            get {
                return ResourceManager.GetString("StreamTypeViewModel_ExtraStream2Title", resourceCulture);
            }
        }
        
        public static string StreamTypeViewModel_ExtraStream3Title {
            get {
                return ResourceManager.GetString("StreamTypeViewModel_ExtraStream3Title", resourceCulture);
            }
        }
        
        public static string StreamTypeViewModel_JpgSnapshotTitle {
            get {
                return ResourceManager.GetString("StreamTypeViewModel_JpgSnapshotTitle", resourceCulture);
            }
        }
        
        public static string TemplateApplicator_RequestFailed {
            get {
                return ResourceManager.GetString("TemplateApplicator_RequestFailed", resourceCulture);
            }
        }
        
        public static string TemplateApplicator_ServerDidNotReturnResult {
            get {
                return ResourceManager.GetString("TemplateApplicator_ServerDidNotReturnResult", resourceCulture);
            }
        }
        
        public static string TemplateVm_MessageBoxTwiceSource_Parameter {
            get {
                return ResourceManager.GetString("TemplateVm_MessageBoxTwiceSource_Parameter", resourceCulture);
            }
        }
        
        public static string TemplateVm_MessageBoxTwiceSource_Replace {
            get {
                return ResourceManager.GetString("TemplateVm_MessageBoxTwiceSource_Replace", resourceCulture);
            }
        }
        
        public static string TemplateVm_MessageBoxTwiceSource_Source {
            get {
                return ResourceManager.GetString("TemplateVm_MessageBoxTwiceSource_Source", resourceCulture);
            }
        }
        
        public static string TemplateVm_MessageBoxTwiceSource_Trigger {
            get {
                return ResourceManager.GetString("TemplateVm_MessageBoxTwiceSource_Trigger", resourceCulture);
            }
        }
        
        public static string TimeSettings {
            get {
                return ResourceManager.GetString("TimeSettings", resourceCulture);
            }
        }
        
        public static string TreeController_ErrorUpdatingMessageTree {
            get {
                return ResourceManager.GetString("TreeController_ErrorUpdatingMessageTree", resourceCulture);
            }
        }
        
        public static string TreeController_ExpandNodeError {
            get {
                return ResourceManager.GetString("TreeController_ExpandNodeError", resourceCulture);
            }
        }
        
        public static string TreeController_FailedUpdateStackTraceTree {
            get {
                return ResourceManager.GetString("TreeController_FailedUpdateStackTraceTree", resourceCulture);
            }
        }
        
        public static string TreeSettingsDialog_RecordsGapValidationError {
            get {
                return ResourceManager.GetString("TreeSettingsDialog_RecordsGapValidationError", resourceCulture);
            }
        }
        
        public static string TreeViewControlBaseVm_ListCanNotBeEmpty {
            get {
                return ResourceManager.GetString("TreeViewControlBaseVm_ListCanNotBeEmpty", resourceCulture);
            }
        }
        
        public static string TreeViewModel_DeviceNode_DeviceReconnected {
            get {
                return ResourceManager.GetString("TreeViewModel_DeviceNode_DeviceReconnected", resourceCulture);
            }
        }
        
        public static string TreeViewModel_NodeViewBase_Collapse {
            get {
                return ResourceManager.GetString("TreeViewModel_NodeViewBase_Collapse", resourceCulture);
            }
        }
        
        public static string TreeViewModel_NodeViewBase_Expand {
            get {
                return ResourceManager.GetString("TreeViewModel_NodeViewBase_Expand", resourceCulture);
            }
        }
        
        public static string TreeViewModel_NodeViewDataFakeLoad_Caption {
            get {
                return ResourceManager.GetString("TreeViewModel_NodeViewDataFakeLoad_Caption", resourceCulture);
            }
        }
        
        public static string TreeViewModel_NodeViewDataFakeLoad_Hint {
            get {
                return ResourceManager.GetString("TreeViewModel_NodeViewDataFakeLoad_Hint", resourceCulture);
            }
        }
        
        public static string TreeViewModel_OpenConfigDevicesCommand {
            get {
                return ResourceManager.GetString("TreeViewModel_OpenConfigDevicesCommand", resourceCulture);
            }
        }
        
        public static string TreeViewModel_ReconnectChannelCommand {
            get {
                return ResourceManager.GetString("TreeViewModel_ReconnectChannelCommand", resourceCulture);
            }
        }
        
        public static string Trigger_AlarmChannel {
            get {
                return ResourceManager.GetString("Trigger_AlarmChannel", resourceCulture);
            }
        }
        
        public static string Trigger_OpenWindow {
            get {
                return ResourceManager.GetString("Trigger_OpenWindow", resourceCulture);
            }
        }
        
        public static string Trigger_PlaySound {
            get {
                return ResourceManager.GetString("Trigger_PlaySound", resourceCulture);
            }
        }
        
        public static string Trigger_PresetTransfer {
            get {
                return ResourceManager.GetString("Trigger_PresetTransfer", resourceCulture);
            }
        }
        
        public static string Trigger_RecordChannel {
            get {
                return ResourceManager.GetString("Trigger_RecordChannel", resourceCulture);
            }
        }
        
        public static string Trigger_WhatWillBeDone {
            get {
                return ResourceManager.GetString("Trigger_WhatWillBeDone", resourceCulture);
            }
        }
        
        public static string TriggerGridViewVm_Number {
            get {
                return ResourceManager.GetString("TriggerGridViewVm_Number", resourceCulture);
            }
        }
        
        public static string TriggerGridViewVm_Parameter {
            get {
                return ResourceManager.GetString("TriggerGridViewVm_Parameter", resourceCulture);
            }
        }
        
        public static string TriggerGridViewVm_Source {
            get {
                return ResourceManager.GetString("TriggerGridViewVm_Source", resourceCulture);
            }
        }
        
        public static string TriggerGridViewVm_TriggerType {
            get {
                return ResourceManager.GetString("TriggerGridViewVm_TriggerType", resourceCulture);
            }
        }
        
        public static string TriggerVm_AlarmWindow_ChannelEvent {
            get {
                return ResourceManager.GetString("TriggerVm_AlarmWindow_ChannelEvent", resourceCulture);
            }
        }
        
        public static string TriggerVm_AlarmWindowType {
            get {
                return ResourceManager.GetString("TriggerVm_AlarmWindowType", resourceCulture);
            }
        }
        
        public static string TriggerVm_OnClientParameters {
            get {
                return ResourceManager.GetString("TriggerVm_OnClientParameters", resourceCulture);
            }
        }
        
        public static string TriggerVm_OnClientParameters_IsAllLogin {
            get {
                return ResourceManager.GetString("TriggerVm_OnClientParameters_IsAllLogin", resourceCulture);
            }
        }
        
        public static string TriggerVm_OpenWindowParameters {
            get {
                return ResourceManager.GetString("TriggerVm_OpenWindowParameters", resourceCulture);
            }
        }
        
        public static string TriggerVm_OpenWindowSource {
            get {
                return ResourceManager.GetString("TriggerVm_OpenWindowSource", resourceCulture);
            }
        }
        
        public static string TriggerVm_OpenWindowType {
            get {
                return ResourceManager.GetString("TriggerVm_OpenWindowType", resourceCulture);
            }
        }
        
        public static string TriggerVm_PlaySoundParameters {
            get {
                return ResourceManager.GetString("TriggerVm_PlaySoundParameters", resourceCulture);
            }
        }
        
        public static string TriggerVm_PlaySoundSource {
            get {
                return ResourceManager.GetString("TriggerVm_PlaySoundSource", resourceCulture);
            }
        }
        
        public static string TriggerVm_PlaySoundType {
            get {
                return ResourceManager.GetString("TriggerVm_PlaySoundType", resourceCulture);
            }
        }
        
        public static string TriggerVm_PresetTransferNum {
            get {
                return ResourceManager.GetString("TriggerVm_PresetTransferNum", resourceCulture);
            }
        }
        
        public static string TriggerVm_PresetTransferType {
            get {
                return ResourceManager.GetString("TriggerVm_PresetTransferType", resourceCulture);
            }
        }
        
        public static string TriggerVm_RecordChannel_ChannelEvent {
            get {
                return ResourceManager.GetString("TriggerVm_RecordChannel_ChannelEvent", resourceCulture);
            }
        }
        
        public static string TriggerVm_RecordChannel_PostRecord {
            get {
                return ResourceManager.GetString("TriggerVm_RecordChannel_PostRecord", resourceCulture);
            }
        }
        
        public static string TriggerVm_RecordChannelType {
            get {
                return ResourceManager.GetString("TriggerVm_RecordChannelType", resourceCulture);
            }
        }
        
        public static string TriggerVm_Source {
            get {
                return ResourceManager.GetString("TriggerVm_Source", resourceCulture);
            }
        }
        
        public static string TriggerVm_Source_Tooltip {
            get {
                return ResourceManager.GetString("TriggerVm_Source_Tooltip", resourceCulture);
            }
        }
        
        public static string TwiceAlarmRuleControlVm_Header {
            get {
                return ResourceManager.GetString("TwiceAlarmRuleControlVm_Header", resourceCulture);
            }
        }
        
        public static string TwiceConfigWindowControlVm_Header {
            get {
                return ResourceManager.GetString("TwiceConfigWindowControlVm_Header", resourceCulture);
            }
        }
        
        public static string TwiceRecordControlBaseVm_NewRecord {
            get {
                return ResourceManager.GetString("TwiceRecordControlBaseVm_NewRecord", resourceCulture);
            }
        }
        
        public static string TwiceRecordControlBaseVm_OldRecord {
            get {
                return ResourceManager.GetString("TwiceRecordControlBaseVm_OldRecord", resourceCulture);
            }
        }
        
        public static string TwiceRecordControlBaseVm_Title {
            get {
                return ResourceManager.GetString("TwiceRecordControlBaseVm_Title", resourceCulture);
            }
        }
        
        public static string TwiceTriggerControlVm_Header {
            get {
                return ResourceManager.GetString("TwiceTriggerControlVm_Header", resourceCulture);
            }
        }
        
        public static string UpdateDeviceListTooltip {
            get {
                return ResourceManager.GetString("UpdateDeviceListTooltip", resourceCulture);
            }
        }
        
        public static string User_AllChannelsAllowed {
            get {
                return ResourceManager.GetString("User_AllChannelsAllowed", resourceCulture);
            }
        }
        
        public static string User_AllowedChannelsCount {
            get {
                return ResourceManager.GetString("User_AllowedChannelsCount", resourceCulture);
            }
        }
        
        public static string UserEditViewModel_LabelLeftTreeChannels {
            get {
                return ResourceManager.GetString("UserEditViewModel_LabelLeftTreeChannels", resourceCulture);
            }
        }
        
        public static string UserEditViewModel_LabelLeftTreeRoles {
            get {
                return ResourceManager.GetString("UserEditViewModel_LabelLeftTreeRoles", resourceCulture);
            }
        }
        
        public static string UserEditViewModel_LabelRightTreeChannels {
            get {
                return ResourceManager.GetString("UserEditViewModel_LabelRightTreeChannels", resourceCulture);
            }
        }
        
        public static string UserEditViewModel_LabelRightTreeRoles {
            get {
                return ResourceManager.GetString("UserEditViewModel_LabelRightTreeRoles", resourceCulture);
            }
        }
        
        public static string UserNameContainsForbiddenSymbols {
            get {
                return ResourceManager.GetString("UserNameContainsForbiddenSymbols", resourceCulture);
            }
        }
        
        public static string UserNameDefault {
            get {
                return ResourceManager.GetString("UserNameDefault", resourceCulture);
            }
        }
        
        public static string UserNameIsRequired {
            get {
                return ResourceManager.GetString("UserNameIsRequired", resourceCulture);
            }
        }
        
        public static string UsersViewModel_TitleGrid {
            get {
                return ResourceManager.GetString("UsersViewModel_TitleGrid", resourceCulture);
            }
        }
        
        public static string UserViewModel_DeleteConfirm {
            get {
                return ResourceManager.GetString("UserViewModel_DeleteConfirm", resourceCulture);
            }
        }
        
        public static string UserViewModel_HeaderWindowAdd {
            get {
                return ResourceManager.GetString("UserViewModel_HeaderWindowAdd", resourceCulture);
            }
        }
        
        public static string UserViewModel_HeaderWindowEdit {
            get {
                return ResourceManager.GetString("UserViewModel_HeaderWindowEdit", resourceCulture);
            }
        }
        
        public static string UserViewModel_Table_Comment {
            get {
                return ResourceManager.GetString("UserViewModel_Table_Comment", resourceCulture);
            }
        }
        
        public static string UserViewModel_Table_Name {
            get {
                return ResourceManager.GetString("UserViewModel_Table_Name", resourceCulture);
            }
        }
        
        public static string UserViewModel_Table_NewPassword {
            get {
                return ResourceManager.GetString("UserViewModel_Table_NewPassword", resourceCulture);
            }
        }
        
        public static string UserViewModel_Table_Password {
            get {
                return ResourceManager.GetString("UserViewModel_Table_Password", resourceCulture);
            }
        }
        
        public static string ValidationErrorIncorrectDomainName {
            get {
                return ResourceManager.GetString("ValidationErrorIncorrectDomainName", resourceCulture);
            }
        }
        
        public static string ValidationErrorIncorrectRange {
            get {
                return ResourceManager.GetString("ValidationErrorIncorrectRange", resourceCulture);
            }
        }
        
        public static string ValidationErrorIncorrectRangeBitrate {
            get {
                return ResourceManager.GetString("ValidationErrorIncorrectRangeBitrate", resourceCulture);
            }
        }
        
        public static string ValidationErrorIncorrectRangeDuration {
            get {
                return ResourceManager.GetString("ValidationErrorIncorrectRangeDuration", resourceCulture);
            }
        }
        
        public static string ValidationErrorNotEmpty {
            get {
                return ResourceManager.GetString("ValidationErrorNotEmpty", resourceCulture);
            }
        }
        
        public static string ValidationErrorPattern {
            get {
                return ResourceManager.GetString("ValidationErrorPattern", resourceCulture);
            }
        }
        
        public static string VideoArchiveCatalogsVm_ArchiveSpaceInGb {
            get {
                return ResourceManager.GetString("VideoArchiveCatalogsVm_ArchiveSpaceInGb", resourceCulture);
            }
        }
        
        public static string VideoArchiveCatalogsVm_FreeArchiveSpaceInGb {
            get {
                return ResourceManager.GetString("VideoArchiveCatalogsVm_FreeArchiveSpaceInGb", resourceCulture);
            }
        }
        
        public static string VideoArchiveCatalogsVm_Path {
            get {
                return ResourceManager.GetString("VideoArchiveCatalogsVm_Path", resourceCulture);
            }
        }
        
        public static string VideoArchiveCatalogsVm_TotalDriveSpaceInGb {
            get {
                return ResourceManager.GetString("VideoArchiveCatalogsVm_TotalDriveSpaceInGb", resourceCulture);
            }
        }
        
        public static string VideoArchiveCatalogsVm_UsedDriveSpaceInGb {
            get {
                return ResourceManager.GetString("VideoArchiveCatalogsVm_UsedDriveSpaceInGb", resourceCulture);
            }
        }
        
        public static string VideoArchiveVm_UpdateSettingsFailed {
            get {
                return ResourceManager.GetString("VideoArchiveVm_UpdateSettingsFailed", resourceCulture);
            }
        }
        
        public static string WisardAlarmModeStepBaseVm_DisplayName {
            get {
                return ResourceManager.GetString("WisardAlarmModeStepBaseVm_DisplayName", resourceCulture);
            }
        }
        
        public static string WisardAlarmSourceStepBaseVm_DisplayName {
            get {
                return ResourceManager.GetString("WisardAlarmSourceStepBaseVm_DisplayName", resourceCulture);
            }
        }
        
        public static string WisardAlarmTemplateStepBaseVm_DisplayName {
            get {
                return ResourceManager.GetString("WisardAlarmTemplateStepBaseVm_DisplayName", resourceCulture);
            }
        }
        
        public static string WisardAlarmTypeStepBaseVm_DisplayName {
            get {
                return ResourceManager.GetString("WisardAlarmTypeStepBaseVm_DisplayName", resourceCulture);
            }
        }
        
        public static string WisardTriggerTypeStep_AlarmWindow {
            get {
                return ResourceManager.GetString("WisardTriggerTypeStep_AlarmWindow", resourceCulture);
            }
        }
        
        public static string WisardTriggerTypeStep_Header {
            get {
                return ResourceManager.GetString("WisardTriggerTypeStep_Header", resourceCulture);
            }
        }
        
        public static string WisardTriggerTypeStep_OpenWindow {
            get {
                return ResourceManager.GetString("WisardTriggerTypeStep_OpenWindow", resourceCulture);
            }
        }
        
        public static string WisardTriggerTypeStep_Parametrs {
            get {
                return ResourceManager.GetString("WisardTriggerTypeStep_Parametrs", resourceCulture);
            }
        }
        
        public static string WisardTriggerTypeStep_PlaySound {
            get {
                return ResourceManager.GetString("WisardTriggerTypeStep_PlaySound", resourceCulture);
            }
        }
        
        public static string WisardTriggerTypeStep_PresetTransfer {
            get {
                return ResourceManager.GetString("WisardTriggerTypeStep_PresetTransfer", resourceCulture);
            }
        }
        
        public static string WisardTriggerTypeStep_RecordChannel {
            get {
                return ResourceManager.GetString("WisardTriggerTypeStep_RecordChannel", resourceCulture);
            }
        }
        
        public static string WisardTriggerTypeStep_Source {
            get {
                return ResourceManager.GetString("WisardTriggerTypeStep_Source", resourceCulture);
            }
        }
        
        public static string WizardAlarmTemplateStepBaseVm_AddTableColumnName {
            get {
                return ResourceManager.GetString("WizardAlarmTemplateStepBaseVm_AddTableColumnName", resourceCulture);
            }
        }
        
        public static string WizardAlarmTemplateStepBaseVm_DeleteTemplateConfirm {
            get {
                return ResourceManager.GetString("WizardAlarmTemplateStepBaseVm_DeleteTemplateConfirm", resourceCulture);
            }
        }
        
        public static string WizardAlarmTemplateStepVm_Detection {
            get {
                return ResourceManager.GetString("WizardAlarmTemplateStepVm_Detection", resourceCulture);
            }
        }
        
        public static string WizardAlarmTemplateStepVm_External {
            get {
                return ResourceManager.GetString("WizardAlarmTemplateStepVm_External", resourceCulture);
            }
        }
        
        public static string WizardAlarmTemplateStepVm_Input {
            get {
                return ResourceManager.GetString("WizardAlarmTemplateStepVm_Input", resourceCulture);
            }
        }
        
        public static string WizardParameterStepBase_SourceIsNull {
            get {
                return ResourceManager.GetString("WizardParameterStepBase_SourceIsNull", resourceCulture);
            }
        }
    }
}
