using System;

namespace GARVOLIX.MarshalObjects.Marshal.SystemParameters
{
    /// <summary>
    /// Общие параметры системы, которые сервер заполняет при чтении конфигурации и отдает
    /// клиентам (IServerParamImp.GetParameters): идентификаторы встроенных ролей, пользователей,
    /// конфигураций и настроек, размеры и имена каталогов архива по умолчанию.
    /// </summary>
    [Serializable]
    public class CommonSystemParameters
    {
        public Guid RoleAdmin;
        public Guid UserAdmin;
        public Guid ExternalRoleGuid;
        public Guid StrazhGuid;
        public Guid SecurityTemplateGuid;

        /// <summary>
        /// Интервал (секунды) процесса добавления устройств.
        /// </summary>
        public int AddProcessIntervalSec;

        public long BytesInGb;
        public int Megabyte;
        public bool EnableIntegration;

        /// <summary>
        /// Минимальное место (ГБ) для каталога видеоархива по умолчанию.
        /// </summary>
        public int VideoDefaultDirectorySpace;
        public string VideoDefaultNameDirectory;
        public string SnapshotDefaultNameDirectory;

        public int RecordMode_Channel_MinPackageSize;
        public int RecordMode_Channel_DefaultPackageSize;
        public int RecordMode_Channel_MaxPackageSize;

        public Guid DefaultConfigSystem;
        public Guid DefaultConfigLastWindow;
        public Guid DefaultConfigWindow;
        public Guid DefaultConfigWindowMonitor;
        public Guid DefaultSchedule;

        public Guid ArchiveTreeSetting_ChannelNameFormat;
        public Guid[] ArchiveTreeSetting_ChannelNameFormat_Options;
        public Guid ArchiveTreeSetting_TreeBuildingScenario;
        public Guid ArchiveTreeSetting_RecordsMinimumGapValue;
        public Guid ArchiveTreeSetting_RtspAcceleratedPlayback;

        public int MaximumGapBetweenRecordFilesInSequence;
        public int EventIntersectionExpirationInterval;
        public string ExportFileExtension;

        public Guid GroupConfig_StreamSettingsTypeGuid;
        public Guid GroupConfig_CodecSettingsTypeGuid;
        public Guid GroupConfig_AccountSettingsTypeGuid;
        public Guid GroupConfig_TimeSettingsTypeGuid;
        public Guid GroupConfig_MaintenanceSettingsTypeGuid;
    }
}
