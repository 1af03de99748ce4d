/*
 * Holds server-wide tuning values for archive cleaning, recording and logging, plus the shared
 * CommonSystemParameters object. Plain fields carry built-in defaults. Properties backed by
 * AppSettings read the configuration on each access, except RecordService_Timeout and
 * RecordService_IsLogger, which cache the first value read. ReadConfiguration fills
 * CommonParameters with fixed identifiers and limits and parses the remaining AppSettings keys,
 * falling back to defaults when a value is missing or not a number. It must be called before
 * CommonParameters' fields are relied on and before MinimumValidRecordFileSize is read, which
 * stays 0 until then.
 */
using System;
using System.CodeDom.Compiler;
using System.Configuration;
using GARVOLIX.MarshalObjects.Marshal.SystemParameters;
using GARVOLIX.TaskServer.Core.MultiNodes.Configuration;

namespace GARVOLIX.TaskServer.Core.MultiNodes
{
    /// <summary>
    /// Параметры серверов
    /// </summary>
    [Serializable]
	public class CommonServerParameters
	{
        /// <summary>
        /// Created once with the instance and filled in place by ReadConfiguration; the getter
        /// hands out this same object.
        /// </summary>
        private readonly CommonSystemParameters _commonParameters = new CommonSystemParameters();

        public CommonSystemParameters CommonParameters
        {
            get { return _commonParameters; }
        }
        
        #region Archive Api
        public int ArchiveCleanerFoldersManagment_IntervalCleaning = 30;
        public int ArchiveCleanerStrategy_CleanByRing = 3600;
        public int ArchiveCleanerQueueManager_IntervalCleaning = 60;
        public int ArchiveCleanerQueueManager_CountDeleting = 3;
        /// <summary>
        /// Read from AppSettings on every access with no default, so a missing key yields null.
        /// </summary>
        public string RecordService_CurrentArchiveCleanerStrategy { get { return ConfigurationManager.AppSettings["CurrentArchiveCleanerStrategy"]; } }
        #endregion

        #region RecordService
        public int ArchiveScheduler_ControlRecordInterval = 10;
        public int RecordService_ControlRecordingInterval = 10;

        /// <summary>
        /// Reads RecordBufferSize, in megabytes, on every access, clamps it to 1..10 and returns
        /// bytes. A missing or non-numeric value parses as 0 and becomes 1, giving 1048576; "25" is
        /// clamped to 10, giving 10485760.
        /// </summary>
        public int RecordService_RecordThread_RecordBufferSize
        {
            get
            {
                int size;
                int.TryParse(ConfigurationManager.AppSettings["RecordBufferSize"], out size);
                if (size < MIN_RecordBufferSize)
                    size = MIN_RecordBufferSize;
                if (size > MAX_RecordBufferSize)
                    size = MAX_RecordBufferSize;
                return size * Megabyte;
            }
        }
        /// <summary>
        /// 2^20 bytes; ReadConfiguration also copies it into CommonParameters.Megabyte.
        /// </summary>
        public const int Megabyte = 1048576;
        private const int MIN_RecordBufferSize = 1; //1mb
		private const int MAX_RecordBufferSize = 10; //10mb
        /// <summary>
        /// Like the other AppSettings-backed strings, this is read on each access and is null when
        /// the key is absent.
        /// </summary>
        public string RecordService_CurrentRecordingStrategyType { get { return ConfigurationManager.AppSettings["CurrentRecordingStrategyType"]; } }
        public int RecordingQueueEventsManagment_IntervalSave = 5;
        public int RecordService_RecordThread_CountSave = 3;

        /// <summary>
        /// Cache for RecordService_Timeout, filled on first read and kept for the life of this
        /// instance.
        /// </summary>
        private int? _recordService_Timeout;
        /// <summary>
        /// таймаут обработки RecordService 
        /// </summary>
        public int RecordService_Timeout
        {
            get
            {
                // Only 1..59 is accepted. Zero, negatives, 60 and above, or an unparsable value
                // all fall back to 1, so "45" gives 45 and "90" gives 1.
                if (!_recordService_Timeout.HasValue)
                {
                    int timeout;
                    int.TryParse(ConfigurationManager.AppSettings["RecordServiceTimeout"], out timeout);
                    if (timeout > 0 && timeout < 60)
                        _recordService_Timeout = timeout;
                    else
                        _recordService_Timeout = 1;
                }
                return _recordService_Timeout.Value;
            }
        }

        /// <summary>
        /// Static, so the first value read is shared by every instance in the process and later
        /// AppSettings changes are not seen.
        /// </summary>
        private static bool? _recordServiceIsLogger;
        /// <summary>
        /// Является ли сервер системным логгером
        /// </summary>
        public bool RecordService_IsLogger
        {
            get
            {
                if (!_recordServiceIsLogger.HasValue)
                {
                    bool isLogger;
                    // A missing or unparsable value leaves isLogger false, and that false is then
                    // cached.
                    bool.TryParse(ConfigurationManager.AppSettings["RecordServiceIsLogger"], out isLogger);
                    _recordServiceIsLogger = isLogger;
                }
                return _recordServiceIsLogger.Value;
            }
        }

        /// <summary>
        /// Тип логгера для отдельно запущенных потоков.
        /// </summary>
        public string RecordService_CurrentThreadLogger { get { return ConfigurationManager.AppSettings["CurrentThreadLoggerType"]; } }
        #endregion

        #region Log Service
        public int LogQueueEventsManagment_IntervalSave = 5;
        #endregion

	    /// <summary>
	    /// Stays 0 until ReadConfiguration sets it from MinimumValidRecordFileSizeKb.
	    /// </summary>
	    private int _minimumValidRecordFileSize;

        /// <summary>
        /// Минимальный размер валидного файла записи в байтах
        /// </summary>
	    public int MinimumValidRecordFileSize
	    {
	        get { return _minimumValidRecordFileSize; }
	    }

	    /// <summary>
	    /// Each call overwrites all the values it assigns, so calling it again re-reads the
	    /// AppSettings-backed ones.
	    /// </summary>
	    public void ReadConfiguration()
		{
			_commonParameters.RoleAdmin = new Guid("99e5a918-1d5b-4356-b1e1-0ec1e9307d70");
            _commonParameters.UserAdmin = new Guid("42ab16ef-9b62-4ab6-b9d0-24bf79a56aad");
            _commonParameters.AddProcessIntervalSec = 60;
			// An exact power of two, 1073741824; Math.Pow returns a double, hence the cast.
			_commonParameters.BytesInGb = (long)Math.Pow(2, 30);
			_commonParameters.EnableIntegration = true;
			_commonParameters.ExternalRoleGuid = new Guid("C1175E34-0098-4BC7-8FF0-280A47A2FFFA");
            _commonParameters.StrazhGuid = new Guid("101C9430-E03C-4A5C-8444-A49544E3B2B4");
            _commonParameters.VideoDefaultDirectorySpace = 1;
            _commonParameters.VideoDefaultNameDirectory = "VideoFiles";
            _commonParameters.SnapshotDefaultNameDirectory = "SnapshotFiles";
			_commonParameters.SecurityTemplateGuid = new Guid("237EEBDD-6E77-4ED7-9224-1A48E05E1CEA");
            _commonParameters.RecordMode_Channel_MinPackageSize = 10;
            _commonParameters.RecordMode_Channel_DefaultPackageSize = 100;
            _commonParameters.RecordMode_Channel_MaxPackageSize = 1024;
            _commonParameters.Megabyte = Megabyte;
            _commonParameters.DefaultConfigSystem = new Guid("b6f4729f-1958-4253-8938-9eed2ae099a2");
            _commonParameters.DefaultConfigLastWindow = new Guid("3B653697-7AFD-4DC9-AB7F-73FB624DA568");
            _commonParameters.DefaultConfigWindow = new Guid("ed04e748-6f4b-440b-82b4-606c9e17baab");
            _commonParameters.DefaultConfigWindowMonitor = new Guid("75103961-30C9-4F79-8A0E-CE692424A28C");
            _commonParameters.DefaultSchedule = new Guid("C4E1C220-9916-467E-9895-9D3D35C569E5");

            _commonParameters.ArchiveTreeSetting_ChannelNameFormat = new Guid("D96342DE-D9F7-471D-B1D9-CECC28ECA2E9");
            _commonParameters.ArchiveTreeSetting_ChannelNameFormat_Options = new Guid[]
            {
                new Guid("B33EBF67-493F-4090-9B02-2CEC5E58889F"), //Guid настройки названия каналов по умолчанию,
                new Guid("7585F599-B051-4478-B6CB-2BED61DBC33A"), //Guid настройки названия каналов по имени камеры,
                new Guid("34603E45-1B67-49FA-8270-C34C9C8563E7"), //Guid настройки названия каналов по расположению,
            };
            _commonParameters.ArchiveTreeSetting_TreeBuildingScenario = new Guid("B91E05F3-8F11-42AA-9713-0C18024B615C");
            _commonParameters.ArchiveTreeSetting_RecordsMinimumGapValue = new Guid("C91C965A-D41F-447D-A295-E59C5D117076");
            _commonParameters.ArchiveTreeSetting_RtspAcceleratedPlayback = new Guid("167E53A8-8EE1-4B53-9286-020FAFCBB3A8");

            // Parsed from AppSettings; a missing or non-numeric value gives 60 both here and for
            // EventIntersectionExpirationInterval.
            _commonParameters.MaximumGapBetweenRecordFilesInSequence = GetMaximumGapBetweenRecordFilesInSequence();
            _commonParameters.EventIntersectionExpirationInterval = GetEventIntersectionExpirationInterval();
            _commonParameters.ExportFileExtension = GetExportFileExtension();

            _commonParameters.GroupConfig_StreamSettingsTypeGuid = new Guid("45dcb0ee-a4b6-423b-8a89-0dda0f092dad");
            _commonParameters.GroupConfig_CodecSettingsTypeGuid = new Guid("82e710fa-e004-426c-b51f-b53722cccc25");
            _commonParameters.GroupConfig_AccountSettingsTypeGuid = new Guid("de985c27-d551-46dc-a4e7-caf8630427b7");
            _commonParameters.GroupConfig_TimeSettingsTypeGuid = new Guid("acdfdad0-9ab3-4545-9508-899d6a78d30f");
            _commonParameters.GroupConfig_MaintenanceSettingsTypeGuid = new Guid("67A7700A-3BDE-4E46-8C7D-DF50766907DA");
		    // The helper converts kilobytes to bytes, so this field holds bytes.
		    _minimumValidRecordFileSize = GetMinimumValidRecordFileSizeKb();
		}

        /// <summary>
        /// A TryParse failure, including a missing key, yields 60; any parsable integer, zero or
        /// negative included, is returned unchanged.
        /// </summary>
        private int GetMaximumGapBetweenRecordFilesInSequence()
        {
            string maximumGapBetweenRecordFilesInSequenceString = ConfigurationManager.AppSettings["MaximumGapBetweenRecordFilesInSequence"];
            int sizeKb;
            if (!Int32.TryParse(maximumGapBetweenRecordFilesInSequenceString, out sizeKb))
                sizeKb = 60;
            return sizeKb;
        }

        /// <summary>
        /// Same parsing as GetMaximumGapBetweenRecordFilesInSequence: missing or non-numeric gives
        /// 60, and anything parsable passes through unchanged.
        /// </summary>
        private int GetEventIntersectionExpirationInterval()
        {
            string eventIntersectionExpirationIntervalString = ConfigurationManager.AppSettings["EventIntersectionExpirationInterval"];
            int sizeKb;
            if (!Int32.TryParse(eventIntersectionExpirationIntervalString, out sizeKb))
                sizeKb = 60;
            return sizeKb;
        }

        /// <summary>
        /// Reads kilobytes and returns bytes: missing or non-numeric gives 200, i.e. 204800, and
        /// "512" gives 524288. Inputs above 2097151 wrap around in the multiplication under the
        /// default unchecked context.
        /// </summary>
        private int GetMinimumValidRecordFileSizeKb()
        {
            string sizeString = ConfigurationManager.AppSettings["MinimumValidRecordFileSizeKb"];
            int sizeKb;
            if (!Int32.TryParse(sizeString, out sizeKb))
                sizeKb = 200;
            return sizeKb * 1024;
        }

        /// <summary>
        /// Ensures a leading dot: a missing key gives ".mkv", "avi" gives ".avi" and ".mp4" is
        /// kept. A whitespace-only value is returned unchanged.
        /// </summary>
        private string GetExportFileExtension()
        {
            var extension = ConfigurationManager.AppSettings["ExportFileExtension"] ?? "mkv";
            if (!String.IsNullOrWhiteSpace(extension) && !extension.StartsWith("."))
                extension = "." + extension;
            return extension;
        }
	    
	}
}
