using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using GARVOLIX.MarshalObjects.Wcf;
using GARVOLIX.TaskClient.Core.AutoLoginConfiguration;
using GARVOLIX.TaskClient.Core.CustomConfigFile;
using GARVOLIX.TaskClient.Core.CustomConfigFile.Constants;
using GARVOLIX.TaskClient.Core.Security;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.TaskClient.Core.Utils;
using GARVOLIX.TaskClient.Core.Wcf;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.TaskClient.Core{
    /// <summary>
    /// Параметры клиентского приложения.
    /// </summary>
    public class ClientParameters {

        #region statics

        /// <summary>
        /// Протокол по умолчанию
        /// </summary>
        public static string Protocol = "net.tcp";

        /// <summary>
        /// Контекст пользователя.
        /// </summary>
        private static UserContextBase _userContext;

        /// <summary>
        /// IP-адрес рабочего места. 
        /// </summary>
        /// <remarks>Вычисляется автоматически. </remarks>
        public static string IP = IPAddressExtensions.LocalIp;

        /// <summary>
        /// Порт TCP для подключения.
        /// </summary>
        public static UInt16 Port = WcfHelper.FindAvailablePort();

        /// <summary>
        /// Время запуска приложения
        /// </summary>
        public static DateTime StartDateApplication;

        /// <summary>
        /// Идентификатор роли "Администратор".
        /// </summary>
        public static Guid RoleAdmin { get; private set; }

        /// <summary>
        /// Идентификатор пользователя "Администратор".
        /// </summary>
        public static Guid UserAdmin { get; private set; }

        /// <summary>
        /// Идентификатор роли user для всех внешних пользователей.
        /// </summary>
        public static Guid ExternalRole { get; private set; }

        /// <summary>
        /// Интервал добавления процессов (в секундах)
        /// </summary>
        public static int AddProcessIntervalSec { get; private set; }

        public static UserContextBase UserContext {
            get {
                return _userContext;
            }
        }
        
        /// <summary>
        /// байтов в одном гигабайте
        /// </summary>
        public static long BytesInGb { get; private set; }

        /// <summary>
        /// разрешить интеграцию
        /// </summary>
        public static bool EnableIntegration { get; private set; }

        /// <summary>
        /// Маска файла экспорта
        /// </summary>
        public static string ExportFileMask { get; private set; }
        
        /// <summary>
        /// Путь к папке где хранятся снапшоты
        /// </summary>
        public static string SnapShotFolder { get; private set; }

        /// <summary>
        /// Путь к папке для сохранения архивов при быстром экпорте
        /// </summary>
        public static string FastExportFolder { get; private set; }

        /// <summary>
        /// Базовое смещение для быстрого экспорта
        /// </summary>
        public static int FastExportBaseOffset { get; private set; }

        /// <summary>
        /// Переодичность проверки пользователя на неактивность в системе (в мс)
        /// </summary>
        public static int UserInactivityIntervalMs { get; private set; }

        /// <summary>
        /// Звук со всех ячеек
        /// </summary>
        public static bool IsSoundFromAllCells { get; private set; }

        /// <summary>
        /// ID сервера конфигурации
        /// </summary>
        public static string ConfigurationServerId {
            // Unlike the server list, this is not cached. Each access reads the config file again.
            get {
                return GetServerId();
            }
        }

        /// <summary>
        /// Лист ID серверов конфигурации
        /// </summary>
        public static List<string> ConfigurationServerList {
            get {
                // The list is built on first access and then cached. RegisterConfigSystemInternal
                // clears the cache, so the next read rebuilds the list from the config file.
                return _configurationServerList ?? (_configurationServerList = GetServerList());
            }
        }
        private static List<string> _configurationServerList;

        /// <summary>
        /// Включено/отключено логгирование ошибок
        /// </summary>
        /// <remarks>true - включено</remarks>
        public static bool IsEnableError { get; private set; }

        /// <summary>
        /// Свободное место в директории хранения видео по умоанию
        /// </summary>
        /// <remarks>Используется для подсчета использованного места в директории</remarks>
        public static int VideoDefaultDirectorySpace { get; private set; }

        /// <summary>
        /// Минимальный допустимый размер архива
        /// </summary>
        public static long RecordMode_Channel_MinPackageSize { get; private set; }

        /// <summary>
        /// Настройка по умолчанию для размера архива
        /// </summary>
        public static long RecordMode_Channel_DefaultPackageSize { get; private set; }
        /// <summary>
        /// Максимальный разрешенный для архива размер
        /// </summary>
        public static long RecordMode_Channel_MaxPackageSize { get; private set; }

        /// <summary>
        /// Мегабайт
        /// </summary>
        public static long Megabyte { get; private set; }

        /// <summary>
        /// ID конфигурационной системы по умолчанию
        /// </summary>
        public static Guid DefaultConfigSystem { get; private set; }

        /// <summary>
        /// ID конфигурационной системы с которой осуществляется работа на клиентской машине
        /// (фактически ID конфигурационной системы, которая была зарегистрирована на клиентской машине)
        /// </summary>
        public static Guid CurrentConfigSystem { get; private set; }

        /// <summary>
        /// Конфигурация по умолчанию последнего активного окна
        /// </summary>
        public static Guid DefaultConfigLastWindow { get; private set; }

        /// <summary>
        /// Конфигурация для окна наблюдения по умолчанию
        /// </summary>
        public static Guid DefaultConfigWindow { get; private set; }

        /// <summary>
        /// Нормативные настройки конфигурации монитора
        /// </summary>
        public static Guid DefaultConfigWindowMonitor { get; private set; }

        /// <summary>
        /// Идентификатор расписания по умолчанию
        /// </summary>
        public static Guid DefaultSchedule { get; private set; }

        /// <summary>
        /// Ширина окна наблюдения
        /// </summary>
        public static double DefaultSurveillanceWindowWidth { get; private set; }

        /// <summary>
        /// Высота окна наблюдения
        /// </summary>
        public static double DefaultSurveillanceWindowHeight { get; private set; }

        /// <summary>
        /// Имя рабочего места
        /// </summary>
        public static string WorkplaceName { get; private set; }

        /// <summary>
        /// Идентификатор клиента
        /// </summary>
        public static string GetClientId() {
            // The workplace name identifies the client. When it is blank or whitespace, the local
            // IP is used instead.
            return !String.IsNullOrWhiteSpace(WorkplaceName) ? WorkplaceName : IP;
        }

        /// <summary>
        /// Имя темы
        /// </summary>
        public static string ThemeName { get; private set; }

        /// <summary>
        /// Путь к временной папке локального архива на клиенте.
        /// </summary>
        public static string LocalArchive_TempDirectoryPath { get; private set; }

        /// <summary>
        /// Максимальный размер временной папки локального архива на клиенте в байтах.
        /// </summary>
        public static ulong LocalArchive_TempDirectoryMaxSize { get; private set; }

        /// <summary>
        /// Режим рендера видео, 0 или 1
        /// 0 - отключен
        /// 1 - Включен
        /// </summary>
        public static int IsHardwareRender { get; private set; }

        /// <summary>
        /// Протокол соединения с rtsp сервером
        /// </summary>
        public static ProtocolType RtspConnectionProtocol { get; private set; }

        /// <summary>
        /// Формат имени канала будет в заголовке каждого окошка с видео
        /// </summary>
        public static Guid ArchiveTreeSetting_ChannelNameFormat { get; private set; }

        /// <summary>
        /// Массив строк со всеми возможными вариантами выбора значения для параметра
        /// "Формат имени канала"
        /// </summary>
        public static Guid[] ArchiveTreeSetting_ChannelNameFormat_Options { get; private set; }

        /// <summary>
        /// Настройка в которой хранится сценарий построения дерева архива
        /// </summary>
        public static Guid ArchiveTreeSetting_TreeBuildingScenario { get; private set; }

        /// <summary>
        /// Настройка в которой храниться минимальный зазор между записями
        /// При интерполяции записей будет создан искусственный перерыв если в какой-то момент
        /// медиапоток не будет содержать записей более чем на указанное здесь значение
        /// </summary>
        public static Guid ArchiveTreeSetting_RecordsMinimumGapValue { get; private set; }

        /// <summary>
        /// Настройка в которой храниться значение ускорения при RTSP запросе
        /// </summary>
        public static Guid ArchiveTreeSetting_RtspAcceleratedPlayback { get; private set; }

        /// <summary>
        /// Максимальный зазор между файлами записей при добавлении в видео последовательность
        /// </summary>
        public static int MaximumGapBetweenRecordFilesInSequence { get; private set; }

        /// <summary>
        /// Расширение файла экспорта
        /// </summary>
        public static string ExportFileExtension { get; private set; }

        /// <summary>
        /// Интервал подбора устройств для собатют при отработке события.
        /// </summary>
        public static int EventIntersectionExpirationInterval { get; private set; }

        /// <summary>
        /// Пктройка в которой хранится интервал между стопкадрами
        /// </summary>
        public static int SnapShotSecInterval { get; private set; }

        /// <summary>
        /// Настройка в которой хранится количество стопкадров
        /// </summary>
        public static int SnapShotCount { get; private set; }

        /// <summary>
        /// Количество ячеек Alarm Window
        /// </summary>
        public static int AlarmWindowSettingsCellsCount { get; private set; }

        /// <summary>
        /// Статус Alarm Window при отработанных событиях
        /// </summary>
        public static string AlarmWindowSettingsStatusFinishEvents { get; private set; }

        /// <summary>
        /// Статус Alarm Window при поступлении новых событий
        /// </summary>
        public static string AlarmWindowSettingsStatusOnNewEvents { get; private set; }

        /// <summary>
        /// Закрывать ячейку видео при отработке события
        /// </summary>
        public static bool AlarmWindowSettingsIsVideoCloseOnFinish { get; private set; }

        /// <summary>
        /// Время в секундах для скрытия Alarm Window при отработанных событиях
        /// </summary>
        public static int AlarmWindowSettingsSecondFinishEvents { get; private set; }
        /// <summary>
        /// Время в секундах для показа Alarm Window при поступлении новых событий
        /// </summary>
        public static int AlarmWindowSettingsSecondOnNewEvents { get; private set; }
        /// <summary>
        /// Время в секундах закрытия ячейки видео после отработки события
        /// </summary>
        public static int AlarmWindowSettingsSecondVideoCloseOnFinish { get; private set; }

        /// <summary>
        /// Тип настроек для потоков в групповой настройке параметров камеры
        /// </summary>
        public static Guid GroupConfig_StreamSettingsTypeGuid { get; private set; }

        /// <summary>
        /// Тип настроек для кодеков в групповой настройке параметров камеры
        /// </summary>
        public static Guid GroupConfig_CodecSettingsTypeGuid { get; private set; }

        /// <summary>
        /// Тип настроек для аккаунтов в групповой настройке параметров камеры
        /// </summary>
        public static Guid GroupConfig_AccountSettingsTypeGuid { get; private set; }

        /// <summary>
        /// Тип настроек для времени в групповой настройке параметров камеры
        /// </summary>
        public static Guid GroupConfig_TimeSettingsTypeGuid { get; private set; }

        /// <summary>
        /// Тип настроек для обслуживания в групповой настройке параметров камеры
        /// </summary>
        public static Guid GroupConfig_MaintenanceSettingsTypeGuid { get; private set; }

        /// <summary>
        /// Для звуков тревоги
        /// </summary>
        public static string[] PathsToSounds { get; private set; }

        /// <summary>
        /// Размер буфера ffmpeg
        /// </summary>
        public static int FFmpegProbeSize { get; private set; }

        /// <summary>
        /// Длительность анализа потока ffmpeg
        /// </summary>
        public static int FFmpegAnalyzeDuration { get; private set; }

        /// <summary>
        /// Интервал проверки доступности сервера (в мс)
        /// </summary>
        public static int IntervalCheckAvailabityServer { get; private set; }

        /// <summary>
        /// Интервал поиска сервера в сети (в мс)
        /// </summary>
        public static int IntervalFindServerInNetwork { get; private set; }

        #endregion

        /// <summary>
        /// Настроечные параметры приложения
        /// </summary>
        static ClientParameters() {
            
            // This value holds only until a login. Initialize overwrites DefaultConfigSystem with
            // the one the server returns.
            DefaultConfigSystem = Guid.Parse("b6f4729f-1958-4253-8938-9eed2ae099a2");

            // Reads the registered configuration system once, when the type is first used. An
            // empty or unparsable stored value yields Guid.Empty.
            CurrentConfigSystem = ReadRegisterConfigSistemInternal();

            WorkplaceName = ConfigFileDispatcher.Instance.ConfigFile.GetAppSetting(AppSettingConstants.WorkplaceName);
            PathsToSounds = new[] { "alarm.wav" };

            // The server check intervals are computed once, at type initialization. Later edits to
            // the config file take effect only after a restart.
            IntervalCheckAvailabityServer = GetIntervalCheckAvailabityServer();
            IntervalFindServerInNetwork = GetIntervalFindServerInNetwork();
        }

        /// <summary>
        /// An instance method that fills static properties. The values are shared by every
        /// ClientParameters instance.
        /// </summary>
        public void InitializeFromConfigFile () {
            ReadConfiguration();
        }


        /// <summary>
        /// Чтение настроек
        /// </summary>
        private void ReadConfiguration() {

            // The snapshot and alarm window readers persist their defaults to the config file
            // while reading.
            FillSnapShotSettings();

            FillAlarmWindowSettings();



            // FastExport
            //настраиваем хранилище для быстрого экспорта
            FastExportFolder = ConfigFileDispatcher.Instance.ConfigFile.GetAppSetting(AppSettingConstants.FastExportFolder);
            // Falls back to the user's documents folder for both a missing and an empty setting.
            if (string.IsNullOrEmpty(FastExportFolder)) {
                FastExportFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
            FastExportBaseOffset = ConfigFileDispatcher.Instance.ConfigFile.GetAppSettingAsInt(AppSettingConstants.FastExportBaseOffset, 300);

            IsEnableError = ConfigFileDispatcher.Instance.ConfigFile.GetAppSettingAsBool(AppSettingConstants.IsEnableError, true);
            // The file stores seconds and the property holds milliseconds, e.g. 60 becomes 60000.
            UserInactivityIntervalMs = ConfigFileDispatcher.Instance.ConfigFile.GetAppSettingAsInt(AppSettingConstants.UserInactivityInterval, 60) *
                                       1000; //Настройка хранится в конфиг файле в секундах

            LocalArchive_TempDirectoryPath = GetLocalArchiveTempDirectoryPath();
            LocalArchive_TempDirectoryMaxSize = GetLocalArchiveTempDirectoryMaxSize();

            RtspConnectionProtocol = GetRtspConnectionProtocol();

            //настройки HardwareDecoding
            IsHardwareRender = GetIsHardwareRender();

            FFmpegProbeSize = ConfigFileDispatcher.Instance.ConfigFile.GetAppSettingAsInt(AppSettingConstants.FFmpegProbeSize, 65536);
            FFmpegAnalyzeDuration = ConfigFileDispatcher.Instance.ConfigFile.GetAppSettingAsInt(AppSettingConstants.FFmpegAnalyzeDuration, 5000);

            FillPathsToSounds();
            IsSoundFromAllCells = ConfigFileDispatcher.Instance.ConfigFile.GetAppSettingAsBool(AppSettingConstants.IsSoundFromAllCells, false);
        }

        private void FillPathsToSounds() {

            // A three-element array must be in place before the checks below. SetPathToSound
            // validates against PathsToSounds.Length, which is only 1 after the static
            // constructor.
            PathsToSounds = new [] {
                ConfigFileDispatcher.Instance.ConfigFile.GetAppSetting(AppSettingConstants.AlarmSound1),
                ConfigFileDispatcher.Instance.ConfigFile.GetAppSetting(AppSettingConstants.AlarmSound2),
                ConfigFileDispatcher.Instance.ConfigFile.GetAppSetting(AppSettingConstants.AlarmSound3),
            };

            // File.Exists is false for a null or empty path, so a missing setting and a missing
            // file are both replaced by the default name. The default is also persisted.
            if (!File.Exists(PathsToSounds[0])) {
                SetPathToSound(1, "alarm1.wav");
            }

            if (!File.Exists(PathsToSounds[1])) {
                SetPathToSound(2, "alarm2.wav");
            }

            if (!File.Exists(PathsToSounds[2])) {
                SetPathToSound(3, "alarm3.wav");
            }
        }

        /// <summary>
        /// Задает звук в определенной ячейки
        /// </summary>
        /// <param name="presetNumber">Номер ячейки</param>
        /// <param name="path">Путь к файлу</param>
        public static void SetPathToSound(int presetNumber, string path) {

            // Valid presets run from 1 to PathsToSounds.Length. Before ReadConfiguration runs, the
            // array has one element, so only preset 1 is accepted.
            if ((presetNumber <= 0) || (presetNumber > PathsToSounds.Length)) {
                throw new ArgumentOutOfRangeException();
            }
            
            // The config file is written before the in-memory path, for each of the three presets.
            switch (presetNumber) {
                case 1:
                    ConfigFileDispatcher.Instance.ConfigFile.SetAppSetting(AppSettingConstants.AlarmSound1, path);
                    PathsToSounds[0] = path;
                    break;
                case 2:
                    ConfigFileDispatcher.Instance.ConfigFile.SetAppSetting(AppSettingConstants.AlarmSound2, path);
                    PathsToSounds[1] = path;
                    break;
                case 3:
                    ConfigFileDispatcher.Instance.ConfigFile.SetAppSetting(AppSettingConstants.AlarmSound3, path);
                    PathsToSounds[2] = path;
                    break;
            }
        }

        /// <summary>
        /// Задает контекст пользователя.
        /// </summary>
        public static void SetUserContext(UserContextBase userContext, ServerMetadata server) {

            // Both arguments are checked before any state changes, so a null argument leaves the
            // previous context in place.
            GARVOLIX.Utils.Helpers.ExceptionHelper.ThrowIfArgumentIsNull(userContext, "");
            GARVOLIX.Utils.Helpers.ExceptionHelper.ThrowIfArgumentIsNull(server, "");
            _userContext = userContext;
            // The context is stored before the server parameters are requested. If that request
            // throws, the new context remains set while the server-wide values keep their previous
            // contents.
            Initialize (server);
        }

        /// <summary>
        /// Зарегистрировать конфигурационную систему на данном компьютере
        /// </summary>
        /// <param name="configSystemGuid">Идентификатор конфигурационной системы</param>
        /// <param name="serverId">Идентификатор сервера конфигурации</param>
        /// <param name="urlServers">Список серверов ID={ConfigSystemServerID} .../ConfigurationService/ConfigurationServiceService.svc</param>
        public static void RegisterConfigSystem(Guid configSystemGuid, List<string> urlServers, string serverId) {
            RegisterConfigSystemInternal(configSystemGuid, urlServers, serverId);
        }

        /// <summary>
        /// Регистрация настроек авторизации
        /// </summary>
        /// <param name="isAutoRun">Включить автоматический вход в систему после перезагрузки ПК</param>
        /// <param name="isAutoEnter">Включить вход в систему после запуска ПО</param>
        /// <param name="login">Логин</param>
        /// <param name="protocol">Протокол подключения</param>
        /// <param name="ip">IP-адрес сервера конфигурации</param>
        /// <param name="port">Порт сервера конфигурации</param>
        /// <param name="serverId">Идентификатор сервера конфигурации</param>
        public static void RegisterAutoLoginConfig(bool isAutoRun, bool isAutoEnter, string login, string protocol, string ip, ushort port, string serverId) {

            var configFile = ConfigFileDispatcher.Instance.GetConfigFile<OperatorConfigFile>();
            var autoLoginData = configFile.GetSection<AutoLoginConfigurationSection>("autoLoginConfiguration");

            // If the section is absent, nothing is changed or saved, and no error is raised.
            if (autoLoginData != null) {
                autoLoginData.AutoRun.Enable = isAutoRun;
                autoLoginData.AutoEnter.Enable = isAutoEnter;
                autoLoginData.AutoEnter.Server.Ip = ip;
                autoLoginData.AutoEnter.Server.Port = port;
                autoLoginData.AutoEnter.Server.Protocol = protocol;
                autoLoginData.AutoEnter.Server.ServerId = serverId;
                autoLoginData.AutoEnter.AutoLogin.Login = login;
                configFile.Save(autoLoginData, "autoLoginConfiguration");
            }
        }

        #region private

        /// <summary>
        /// Начальная инициализация 
        /// </summary>
        /// <param name="server">Метаданные сервера</param>
        private static void Initialize(ServerMetadata server) {

            // Every server-wide value below comes from this single call. Nothing is read from the
            // local config file here.
            var result = ProcessManager.GetServerParams(server).GetParameters();

            RoleAdmin = result.RoleAdmin;
            UserAdmin = result.UserAdmin;
            ExternalRole = result.ExternalRoleGuid;
            AddProcessIntervalSec = result.AddProcessIntervalSec;
            BytesInGb = result.BytesInGb;
            EnableIntegration = result.EnableIntegration;
            VideoDefaultDirectorySpace = result.VideoDefaultDirectorySpace;
            RecordMode_Channel_MinPackageSize = result.RecordMode_Channel_MinPackageSize;
            RecordMode_Channel_DefaultPackageSize = result.RecordMode_Channel_DefaultPackageSize;
            RecordMode_Channel_MaxPackageSize = result.RecordMode_Channel_MaxPackageSize;
            Megabyte = result.Megabyte;
            DefaultConfigSystem = result.DefaultConfigSystem;
            DefaultConfigLastWindow = result.DefaultConfigLastWindow;
            DefaultConfigWindow = result.DefaultConfigWindow;
            DefaultConfigWindowMonitor = result.DefaultConfigWindowMonitor;
            DefaultSchedule = result.DefaultSchedule;
            // The surveillance window size is fixed at 1024x768 rather than taken from the server.
            DefaultSurveillanceWindowWidth = 1024;
            DefaultSurveillanceWindowHeight = 768;


            //Формат имени канала будет в заголовке каждого окошка с видео
            ArchiveTreeSetting_ChannelNameFormat = result.ArchiveTreeSetting_ChannelNameFormat;
            //Массив строк со всеми возможными вариантами выбора значения для параметра
            //"Формат имени канала"
            ArchiveTreeSetting_ChannelNameFormat_Options = result.ArchiveTreeSetting_ChannelNameFormat_Options;

            //Настройка в которой хранится сценарий построения дерева архива
            ArchiveTreeSetting_TreeBuildingScenario = result.ArchiveTreeSetting_TreeBuildingScenario;

            //Настройка в которой храниться минимальный зазор между записями
            //При интерполяции записей будет создан искусственный перерыв если в какой-то момент
            //медиапоток не будет содержать записей более чем на указанное здесь значение
            ArchiveTreeSetting_RecordsMinimumGapValue = result.ArchiveTreeSetting_RecordsMinimumGapValue;

            //Настройка в которой храниться значение ускорения при RTSP запросе
            ArchiveTreeSetting_RtspAcceleratedPlayback = result.ArchiveTreeSetting_RtspAcceleratedPlayback;

            //Максимальный зазор между файлами записей при добавлении в видео последовательность
            MaximumGapBetweenRecordFilesInSequence = result.MaximumGapBetweenRecordFilesInSequence;

            EventIntersectionExpirationInterval = result.EventIntersectionExpirationInterval;

            ExportFileExtension = result.ExportFileExtension;

            // Настройки для потоков
            GroupConfig_StreamSettingsTypeGuid = result.GroupConfig_StreamSettingsTypeGuid;

            // Настройки для кодеков
            GroupConfig_CodecSettingsTypeGuid = result.GroupConfig_CodecSettingsTypeGuid;

            // Настройки для аккаунтов
            GroupConfig_AccountSettingsTypeGuid = result.GroupConfig_AccountSettingsTypeGuid;

            // Настройки для времени
            GroupConfig_TimeSettingsTypeGuid = result.GroupConfig_TimeSettingsTypeGuid;

            // Настройки для обслуживания
            GroupConfig_MaintenanceSettingsTypeGuid = result.GroupConfig_MaintenanceSettingsTypeGuid;
        }

        /// <summary>
        /// Получить GUID сервера конфигурации
        /// </summary>
        /// <returns>Guid сервера конфигурации</returns>
        private static string GetServerId() {
            var serverId = ConfigFileDispatcher.Instance.ConfigFile.GetAppSetting(AppSettingConstants.SystemConfigServerId); 

            return serverId;
        }

        /// <summary>
        /// Получить список ServerId серверов конфигурации
        /// </summary>
        /// <returns>список</returns>
        private static List<string> GetServerList() {
            var serverList = new List<string>();
            try {
                string serverListString = ConfigFileDispatcher.Instance.ConfigFile.GetAppSetting(AppSettingConstants.SystemConfigServerList); 
                // A missing setting gives an empty list. Any exception while reading or splitting
                // is swallowed and also yields an empty list, or the entries added so far.
                if (serverListString == null) {
                    return serverList;
                }

                if (!String.IsNullOrEmpty(serverListString)) {
                    // Empty segments are removed, so "a;;b;" gives two servers.
                    string[] difUrlsServer = serverListString.Split(new [] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                    serverList.AddRange(difUrlsServer);
                }
            } catch (Exception) { }

            return serverList;
        }

        /// <summary>
        /// Зарегистрировать конфигурационную систему на данном компьютере
        /// </summary>
        /// <param name="configSystemGuid">ID конфигурационной системы</param>
        /// <param name="serverId">ID сервера конфигурации</param>
        /// <param name="urlServers">Список серверов вида ID={ConfigSystemServerID} .../ConfigurationService/ConfigurationServiceService.svc</param>
        private static void RegisterConfigSystemInternal(Guid configSystemGuid, List<string> urlServers, string serverId) {

            // Joins the entries with a trailing separator, e.g. ["a", "b"] becomes "a;b;". An
            // empty list becomes an empty string. GetServerList splits with RemoveEmptyEntries, so
            // the trailing ';' and any empty entries are dropped on read.
            string urlsServer = urlServers.Aggregate(
                string.Empty,
                (current, urlServer) => current + urlServer + ";");
            var configFile = ConfigFileDispatcher.Instance.ConfigFile;
            // The same three values are written to the operator, player and web config files so
            // that all of them point at one configuration system.
            configFile.SetAppSetting(AppSettingConstants.SystemConfig, configSystemGuid);
            configFile.SetAppSetting(AppSettingConstants.SystemConfigServerId, serverId); 
            configFile.SetAppSetting(AppSettingConstants.SystemConfigServerList, urlsServer); 

            var playerConfigFile = new PlayerConfigFile("");
            playerConfigFile.SetAppSetting(AppSettingConstants.SystemConfig, configSystemGuid);
            playerConfigFile.SetAppSetting(AppSettingConstants.SystemConfigServerId, serverId);
            playerConfigFile.SetAppSetting(AppSettingConstants.SystemConfigServerList, urlsServer);

            var webConfigFile = new WebSettingsConfigFile("");
            webConfigFile.SetAppSetting(AppSettingConstants.SystemConfig, configSystemGuid);
            webConfigFile.SetAppSetting(AppSettingConstants.SystemConfigServerId, serverId);
            webConfigFile.SetAppSetting(AppSettingConstants.SystemConfigServerList, urlsServer);

            CurrentConfigSystem = configSystemGuid;
            // Clears the cached server list so ConfigurationServerList reparses the list that was
            // just written. Without this, callers would keep the list from before registration.
            _configurationServerList = null;
        }

        private static Guid ReadRegisterConfigSistemInternal() {

            var sCurrenConfigSystem = ConfigFileDispatcher.Instance.ConfigFile.GetAppSetting(AppSettingConstants.SystemConfig);
            if (!String.IsNullOrEmpty(sCurrenConfigSystem)) {
                Guid result;
                // On a parse failure, TryParse leaves result as Guid.Empty. A malformed value is
                // treated like no registration.
                Guid.TryParse(sCurrenConfigSystem, out result);

                return result;
            } else {
                return Guid.Empty;
            }
        }

        public static void FillSnapShotSettings() {
            // стопкадры
            SnapShotFolder = ConfigFileDispatcher.Instance.ConfigFile.GetAppSetting(AppSettingConstants.SnapShotFolder) ?? Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            //интервал между стопкадрами
            SnapShotSecInterval = ConfigFileDispatcher.Instance.ConfigFile.GetAppSettingAsInt(AppSettingConstants.SnapShotSecInterval, 0);
            // A missing value or an explicit 0 is replaced by 1 and written back, so the file
            // holds a value after the first run. Negative values are kept as they are.
            if (SnapShotSecInterval == 0) {
                SnapShotSecInterval = 1;
                SetSnapShotSecInterval(1);
            }

	        //количество стопкадров
	        SnapShotCount = ConfigFileDispatcher.Instance.ConfigFile.GetAppSettingAsInt(AppSettingConstants.SnapShotCount, 0);
	        // As with the interval, a missing value or 0 becomes 3 and is persisted. Negative
	        // counts are not corrected.
	        if (SnapShotCount == 0) {
		        SnapShotCount = 3;
		        SetSnapShotCount(3);
	        }
        }

        /// <summary>
        /// Устанавливает интервал между стоп кадрами
        /// </summary>
        /// <param name="snapShotSecInterval">Секунда</param>
        public static void SetSnapShotSecInterval(int snapShotSecInterval) {
            // Each setter writes the config file first and then updates the in-memory value. If
            // the write throws, the property keeps its old value.
            ConfigFileDispatcher.Instance.ConfigFile.SetAppSetting(AppSettingConstants.SnapShotSecInterval, snapShotSecInterval);
            SnapShotSecInterval = snapShotSecInterval;
        }

        /// <summary>
        /// Устанавливает количество стопкадров
        /// </summary>
        /// <param name="snapShotCount">Количество стоп кадров</param>
        public static void SetSnapShotCount(int snapShotCount) {
            ConfigFileDispatcher.Instance.ConfigFile.SetAppSetting(AppSettingConstants.SnapShotCount, snapShotCount);
            SnapShotCount = snapShotCount;
        }

        
       
        /// <summary>
        /// Устанавливает имя рабочего места
        /// </summary>
        /// <param name="workplaceName">Имя рабочего места</param>
        public static void SetWorkplaceName(string workplaceName) {
            ConfigFileDispatcher.Instance.ConfigFile.SetAppSetting(AppSettingConstants.WorkplaceName, workplaceName);
            WorkplaceName = workplaceName;
        }


        /// <summary>
        /// Устанавливает имя темы
        /// </summary>
        /// <param name="themeName">Имя темы</param>
        public static void SetThemeName(string themeName) {
            ConfigFileDispatcher.Instance.ConfigFile.SetAppSetting(AppSettingConstants.ThemeName, themeName);
            ThemeName = themeName;
        }

        /// <summary>
        /// Устанавливает путь к стоп кадрам
        /// </summary>
        /// <param name="path">Путь</param>
        public static void SetSnapShotFolder(string path) {
            ConfigFileDispatcher.Instance.ConfigFile.SetAppSetting(AppSettingConstants.SnapShotFolder, path);
            SnapShotFolder = path;
        }

        /// <summary>
        /// Устанавливает путь быстрого экпорта
        /// </summary>
        /// <param name="path">Путь</param>
        public static void SetFastExportFolder(string path) {
            ConfigFileDispatcher.Instance.ConfigFile.SetAppSetting(AppSettingConstants.FastExportFolder, path);
            FastExportFolder = path;
        }

        public static void SetUserInactivityIntervalMs(int interval) {
            // Integer division truncates, e.g. 1500 ms is stored as "1" and reads back as 1000 ms.
            // Values under 1000 are stored as "0".
            ConfigFileDispatcher.Instance.ConfigFile.SetAppSetting(AppSettingConstants.UserInactivityInterval, (interval/1000).ToString()); //Настройки мы храним в милисекундах, а показываем в секундах
            UserInactivityIntervalMs = interval;
        }

        public static void SetIsSoundFromAllCells(bool isSoundFromAllCells) {
            ConfigFileDispatcher.Instance.ConfigFile.SetAppSetting(AppSettingConstants.IsSoundFromAllCells, isSoundFromAllCells);
            IsSoundFromAllCells = isSoundFromAllCells;
        }

        private string GetLocalArchiveTempDirectoryPath() {
            var path = ConfigFileDispatcher.Instance.ConfigFile.GetAppSetting(AppSettingConstants.LocalArchiveTempDirectoryPath);

            // Falls back when the setting is blank or names a directory that does not exist. The
            // fallback is a folder under CommonApplicationData.
            if (!String.IsNullOrWhiteSpace(path) && Directory.Exists(path)) {
                return path;
            } else {
                string applicationData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                return Path.Combine(applicationData, @"GARVOLIX VMS\GARVOLIX VMS Client\Temp");
            }
        }

        private ulong GetLocalArchiveTempDirectoryMaxSize() {
            var sizeSetting = ConfigFileDispatcher.Instance.ConfigFile.GetAppSetting(AppSettingConstants.LocalArchiveTempDirectoryMaxSize); 

            ulong result;
            // The setting is in gigabytes, e.g. 2 becomes 2 * 1024^3 = 2147483648 bytes.
            if (ulong.TryParse(sizeSetting, out result)) {
                return result * 1024ul * 1024ul * 1024ul;
            } else {
                // For a missing or non-numeric setting, 5 GB is used, that is 5 * 1024^3 =
                // 5368709120 bytes.
                return 5368709120ul;
            }
        }

        //режим рендера видео, 0 или 1
        private int GetIsHardwareRender() {
            var isHardwareRenderAppSetting = ConfigFileDispatcher.Instance.ConfigFile.GetAppSetting(AppSettingConstants.IsHardwareRender);

            // Stays 0 (disabled) when the setting is missing.
            var result = 0;

            if (!string.IsNullOrEmpty(isHardwareRenderAppSetting)) {
                // On a parse failure, TryParse sets result to 0. Any positive number maps to 1,
                // and zero or a negative number maps to 0.
                if (int.TryParse(isHardwareRenderAppSetting, out result)) {
                    result = result > 0 ? 1 : 0; //на всякий случай, чтобы не сломалось из-за случайной ошибки
                }
            }


            return result;
        }

        private ProtocolType GetRtspConnectionProtocol() {

            var protocolAppSetting = ConfigFileDispatcher.Instance.ConfigFile.GetAppSetting(AppSettingConstants.RtspConnectionProtocol);


            // TCP is used when the setting is missing or empty.
            ProtocolType result = ProtocolType.Tcp;

            if (!string.IsNullOrEmpty(protocolAppSetting)) {
                // The match is case-sensitive. Any non-empty value without a lowercase "tcp",
                // including "TCP", selects UDP.
                result = protocolAppSetting.Contains("tcp") ? ProtocolType.Tcp : ProtocolType.Udp;
            }

            return result;
        }

        /// <summary>
        /// Server availability check interval in milliseconds, kept in the range 250 to 60000. An
        /// unset value (0) gives 1000, and any read error also gives 1000.
        /// </summary>
        private static int GetIntervalCheckAvailabityServer() {

            const int minValue = 250;
            const int defaultValue = 1000;
            const int maxValue = 60 * 1000;

            try {
                var appSetting = ConfigFileDispatcher.Instance.ConfigFile.GetAppSettingAsInt(AppSettingConstants.IntervalCheckAvailabityServer, 0);

                var result = appSetting;

                result = GetValue(result, defaultValue, minValue, maxValue);
                return result;
            } catch {
                return defaultValue;
            }
        }

        /// <summary>
        /// Network server search interval in milliseconds, kept in the range 250 to 600000. An
        /// unset value (0) gives 30000, and any read error also gives 30000.
        /// </summary>
        private static int GetIntervalFindServerInNetwork() {

            const int minValue = 250;
            const int defaultValue = 30 * 1000;
            const int maxValue = 10 * 60 * 1000;

            try {
                var appSetting = ConfigFileDispatcher.Instance.ConfigFile.GetAppSettingAsInt(AppSettingConstants.IntervalFindServerInNetwork, 0);
                var result = appSetting;

                result = GetValue(result, defaultValue, minValue, maxValue);
                return result;
            } catch {
                return defaultValue;
            }
        }

        /// <summary>
        /// 0 means "not set" and maps to the default. Other values are clamped, e.g. with limits
        /// 250..60000, an input of 100 becomes 250 and 90000 becomes 60000. Negative values are
        /// raised to the minimum.
        /// </summary>
        private static int GetValue(int result, int defaultValue, int minValue, int maxValue) {
            if (result == 0) {
                result = defaultValue;
            } else if (result < minValue) {
                result = minValue;
            } else if (result > maxValue) {
                result = maxValue;
            }
            return result;
        }


        private void FillAlarmWindowSettings() {

            //Количество ячеек Alarm Window
            AlarmWindowSettingsCellsCount = ConfigFileDispatcher.Instance.ConfigFile.GetAppSettingAsInt(AppSettingConstants.AlarmWindowSettingsCellsCount, 4);

            //Статус Alarm Window при отработанных событиях
            AlarmWindowSettingsStatusFinishEvents = ConfigFileDispatcher.Instance.ConfigFile.GetAppSetting(AppSettingConstants.AlarmWindowSettingsStatusFinishEvents);
            // A missing or empty status is replaced by "Minimized" and written back to the config
            // file.
            if (string.IsNullOrEmpty(AlarmWindowSettingsStatusFinishEvents)) {
                AlarmWindowSettingsStatusFinishEvents = "Minimized";
                SetAlarmWindowSettingsStatusFinishEvents(AlarmWindowSettingsStatusFinishEvents);
            }

            //Статус Alarm Window при поступлении новых событий
            AlarmWindowSettingsStatusOnNewEvents = ConfigFileDispatcher.Instance.ConfigFile.GetAppSetting(AppSettingConstants.AlarmWindowSettingsStatusOnNewEvents);
            // A missing or empty status is replaced by "Show" and written back to the config file.
            if (string.IsNullOrEmpty(AlarmWindowSettingsStatusOnNewEvents)) {
                AlarmWindowSettingsStatusOnNewEvents = "Show";
                SetAlarmWindowSettingsStatusOnNewEvents(AlarmWindowSettingsStatusOnNewEvents);
            }

            //Закрывать ячейку видео при отработке события
            AlarmWindowSettingsIsVideoCloseOnFinish = ConfigFileDispatcher.Instance.ConfigFile.GetAppSettingAsBool(AppSettingConstants.AlarmWindowSettingsIsVideoCloseOnFinish, true);

            //Время в секундах для скрытия Alarm Window при отработанных событиях
            AlarmWindowSettingsSecondFinishEvents = ConfigFileDispatcher.Instance.ConfigFile.GetAppSettingAsInt(AppSettingConstants.AlarmWindowSettingsSecondFinishEvents, 10);

            //Время в секундах для показа Alarm Window при поступлении новых событий
            AlarmWindowSettingsSecondOnNewEvents = ConfigFileDispatcher.Instance.ConfigFile.GetAppSettingAsInt(AppSettingConstants.AlarmWindowSettingsSecondOnNewEvents, 10);

            //Время в секундах закрытия ячейки видео после отработки события
            AlarmWindowSettingsSecondVideoCloseOnFinish = ConfigFileDispatcher.Instance.ConfigFile.GetAppSettingAsInt(AppSettingConstants.AlarmWindowSettingsSecondVideoCloseOnFinish, 60);
        }

        public static void SetAlarmWindowSettingsCellsCount(int alarmWindowSettingsCellsCount) {
            ConfigFileDispatcher.Instance.ConfigFile.SetAppSetting(AppSettingConstants.AlarmWindowSettingsCellsCount, alarmWindowSettingsCellsCount);
            AlarmWindowSettingsCellsCount = alarmWindowSettingsCellsCount;
        }

        public static void SetAlarmWindowSettingsStatusFinishEvents(string alarmWindowSettingsStatusFinishEvents) {
            ConfigFileDispatcher.Instance.ConfigFile.SetAppSetting(AppSettingConstants.AlarmWindowSettingsStatusFinishEvents, alarmWindowSettingsStatusFinishEvents);
            AlarmWindowSettingsStatusFinishEvents = alarmWindowSettingsStatusFinishEvents;
        }

        public static void SetAlarmWindowSettingsStatusOnNewEvents(string alarmWindowSettingsStatusOnNewEvents) {
            ConfigFileDispatcher.Instance.ConfigFile.SetAppSetting(AppSettingConstants.AlarmWindowSettingsStatusOnNewEvents, alarmWindowSettingsStatusOnNewEvents);
            AlarmWindowSettingsStatusOnNewEvents = alarmWindowSettingsStatusOnNewEvents;
        }

        public static void SetAlarmWindowSettingsIsVideoCloseOnFinish(bool alarmWindowSettingsIsVideoCloseOnFinish) {
            ConfigFileDispatcher.Instance.ConfigFile.SetAppSetting(AppSettingConstants.AlarmWindowSettingsIsVideoCloseOnFinish, alarmWindowSettingsIsVideoCloseOnFinish);
            AlarmWindowSettingsIsVideoCloseOnFinish = alarmWindowSettingsIsVideoCloseOnFinish;
        }

        public static void SetAlarmWindowSettingsSecondFinishEvents(int alarmWindowSettingsSecondFinishEvents) {
            ConfigFileDispatcher.Instance.ConfigFile.SetAppSetting(AppSettingConstants.AlarmWindowSettingsSecondFinishEvents, alarmWindowSettingsSecondFinishEvents);
            AlarmWindowSettingsSecondFinishEvents = alarmWindowSettingsSecondFinishEvents;
        }

        public static void SetAlarmWindowSettingsSecondOnNewEvents(int alarmWindowSettingsSecondOnNewEvents) {
            ConfigFileDispatcher.Instance.ConfigFile.SetAppSetting(AppSettingConstants.AlarmWindowSettingsSecondOnNewEvents, alarmWindowSettingsSecondOnNewEvents);
            AlarmWindowSettingsSecondOnNewEvents = alarmWindowSettingsSecondOnNewEvents;
        }

        public static void SetAlarmWindowSettingsSecondVideoCloseOnFinish(int alarmWindowSettingsSecondVideoCloseOnFinish) {
            ConfigFileDispatcher.Instance.ConfigFile.SetAppSetting(AppSettingConstants.AlarmWindowSettingsSecondVideoCloseOnFinish, alarmWindowSettingsSecondVideoCloseOnFinish);
            AlarmWindowSettingsSecondVideoCloseOnFinish = alarmWindowSettingsSecondVideoCloseOnFinish;
        }

        #endregion
    }
}
