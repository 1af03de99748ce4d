namespace GARVOLIX.TaskClient.Core.CustomConfigFile.Constants
{
    /// <summary>
    /// Индексный перечень значений констант для создания конфигурационного файла App.config.
    /// </summary>
    public enum AppSettingConstants
    {
        /// <summary>
        /// Использовать добавленную конфигурацию.
        /// </summary>
        SystemConfig,

        /// <summary>
        /// ID выбранного сервера.
        /// </summary>
        SystemConfigServerId,

        /// <summary>
        /// Список серверов.
        /// </summary>
        SystemConfigServerList,

        /// <summary>
        /// Папка хранения снепшот.
        /// </summary>
        SnapShotFolder,

        /// <summary>
        /// Папка хранения для сохранения видео.
        /// </summary>
        FastExportFolder,

        /// <summary>
        /// Текущий IP клиента.
        /// </summary>
        CurrentIP,

        /// <summary>
        /// Включить вывод лога обработок ошибок в эемент статусной строки.
        /// </summary>
        IsEnableError,

        /// <summary>
        /// Порт использующийся для связи клиент-клиент (например, click to call).
        /// </summary>
        ClientPort,

        /// <summary>
        /// Keys with no summary below are used by name like the rest; their value formats are set
        /// where they are read.
        /// </summary>
        FastExportBaseOffset,

        WorkplaceName,

        /// <summary>
        /// Интервал неактивности пользователя (мс).
        /// </summary>
        UserInactivityInterval,

        /// <summary>
        /// Путь к директории для временного хранения локальных архивов
        /// </summary>
        LocalArchiveTempDirectoryPath,

        /// <summary>
        /// Максимальный размер локальной директории для временного хранения архивов
        /// </summary>
        LocalArchiveTempDirectoryMaxSize,

        ThemeName,

        IsHardwareRender,

        /// <summary>
        /// Значение используемого протокола соединения с видеопотоком.
        /// </summary>
        RtspConnectionProtocol,

        /// <summary>
        /// Значения клавиш для запуска записи выделенных ячеек. Хранятся в виде int (через символ разделения).
        /// </summary>
        HotKeysForRecord,

        /// <summary>
        /// Значения клавиш для создания снепшотов выделенных ячеек. Хранятся в виде int (через символ разделения).
        /// </summary>
        HotKeysForScreenshot,

        AlarmSound1,

        AlarmSound2,

        AlarmSound3,

        IsSoundFromAllCells,

        /// <summary>
        /// Stored as text like every other setting and converted to a number where it is read.
        /// </summary>
        FFmpegProbeSize,

        FFmpegAnalyzeDuration,

        SnapShotSecInterval,

        SnapShotCount,

        /// <summary>
        /// Both intervals are stored as plain numbers; their unit is fixed by the code that reads
        /// them.
        /// </summary>
        IntervalCheckAvailabityServer,

        IntervalFindServerInNetwork,

        /// <summary>
        /// Число ячеек для вывода видео в окне уведомлений.
        /// </summary>
        AlarmWindowSettingsCellsCount,

        /// <summary>
        /// Список видов событий для окна уведомлений в строковом виде (через разделитель).
        /// </summary>
        AlarmWindowSettingsStatusFinishEvents,

        /// <summary>
        /// Список видов событий для окна уведомлений в строковом виде (через разделитель).
        /// </summary>
        AlarmWindowSettingsStatusOnNewEvents,

        /// <summary>
        /// logical - закрывать поток в окне уведомлений при переходе события в статус Finish.
        /// </summary>
        AlarmWindowSettingsIsVideoCloseOnFinish,

        /// <summary>
        /// Список видов событий для окна уведомлений в строковом виде (через разделитель).
        /// </summary>
        AlarmWindowSettingsSecondFinishEvents,

        /// <summary>
        /// Список видов событий для окна уведомлений в строковом виде (через разделитель).
        /// </summary>
        AlarmWindowSettingsSecondOnNewEvents,

        /// <summary>
        /// logical - закрывать поток в окне уведомлений при переходе события в статус Finish.
        /// </summary>
        AlarmWindowSettingsSecondVideoCloseOnFinish,

        /// <summary>
        /// Горячая клавиша записи в видеоячейке.
        /// </summary>
        HotKeyForRecord,

        /// <summary>
        /// Горячая клавиша снимка экрана в видеоячейке.
        /// </summary>
        HotKeyForScreenshot
    }
}
