using System.ServiceModel;
using GARVOLIX.Integration.Holders;
using GARVOLIX.IntegrationInterface.XmlSchemas;
using GARVOLIX.IntegrationInterface.XmlSchemas.Alarm;
using GARVOLIX.IntegrationInterface.XmlSchemas.Operator;
using GARVOLIX.IntegrationInterface.XmlSchemas.Perimeter;
using GARVOLIX.IntegrationInterface.XmlSchemas.RecordFile;
using GARVOLIX.IntegrationInterface.XmlSchemas.Video;
namespace GARVOLIX.Integration
{
    /// <summary>
    /// Main buffered contract for external systems. Every operation takes a single In document and
    /// returns a matching Out document, so adding an operation means adding both schema types.
    /// </summary>
    [ServiceContract]
    public interface IIntegration
    {
        #region Сессия

        /// <summary>
        /// Инициализация сессии
        /// </summary>
        [OperationContract]
        SessionInitialiazationOut SessionInitialiazation(SessionInitialiazationIn document);

        /// <summary>
        /// Подтверждение жизнедеятельности сессии
        /// </summary>
        [OperationContract]
        SessionKeepAliveOut SessionKeepAlive(SessionKeepAliveIn document);

        /// <summary>
        /// Закрытие сессии
        /// </summary>
        [OperationContract]
        SessionCloseOut SessionClose(SessionCloseIn document);

        #endregion

        #region Периметр

        /// <summary>
        /// Запрос списка серверов из мультисерверных конфигураций, который включает в мультисерверные конфигурации данный сервер
        /// </summary>
        [OperationContract]
        ServerListOut GetServerList(ServerListIn document);

        /// <summary>
        /// Запрос статуса указанного в конфигурации сервера из мультисерверных конфигураций, который был получен в ответе метода getServerList
        /// </summary>
        [OperationContract]
        ServerPollOut ServerPoll(ServerPollIn document);

        /// <summary>
        /// Запрос информации о составе контроллера конфигурации
        /// </summary>
        [OperationContract]
        PerimeterOut GetPerimeter(PerimeterIn document);

        /// <summary>
        /// Состояние публикации событий изменений конфигурации на шину
        /// </summary>
        [OperationContract]
        SubscribePerimeterChangedOut SubscribePerimeterChanged(SubscribePerimeterChangedIn document);

        /// <summary>
        /// Состояние отписки от событий конфигурации на шину
        /// </summary>
        [OperationContract]
        UnsubscribePerimeterChangedOut UnsubscribePerimeterChanged(UnsubscribePerimeterChangedIn document);

        #endregion

        #region Видеозапись

        /// <summary>
        /// Команда на начало записи видеопотока с камеры
        /// </summary>
        [OperationContract]
        VideoRecordStartOut VideoRecordStart(VideoRecordStartIn document);

        /// <summary>
        /// Команда на остановку записи видеопотока с камеры
        /// </summary>
        [OperationContract]
        VideoRecordStopOut VideoRecordStop(VideoRecordStopIn document);

        /// <summary>
        /// Получение файла на основе видеозаписи записанной с помощью метода StartVideoRecord
        /// </summary>
        [OperationContract]
        VideoFileOut GetVideoFile(VideoFileIn document);

        #endregion

        #region PTZ
        /// <summary>
        /// Установка пресет позиции камеры
        /// </summary>
        [OperationContract]
        PtzPresetOut SetPtzPreset(PtzPresetIn document);
        /// <summary>
        /// Установка связи между текущей позицией камеры и исполнением шаблонного события по выходу за границы этой зоны наблюдения
        /// </summary>
        [OperationContract]
        PtzTemplateBypassStartOut PtzTemplateBypassStart(PtzTemplateBypassStartIn document);
        /// <summary>
        /// Прекращение установленной связи между текущей позицией камеры и исполнением шаблонного события по выходу за границы этой зоны наблюдения
        /// </summary>
        [OperationContract]
        PtzTemplateBypassStopOut PtzTemplateBypassStop(PtzTemplateBypassStopIn document);
        #endregion

        #region Снапшот
        /// <summary>
        /// Сделать снимок исполнительного устройства видеонаблюдения на текущий момент
        /// </summary>
        [OperationContract]
        SnapshotDoOut SnapshotDo(SnapshotDoIn document);

        /// <summary>
        /// Извлечение снимка (кадра), записанного в микшере
        /// </summary>
        [OperationContract]
        SnapshotImageOut GetSnapshotImage(SnapshotImageIn document);
        #endregion

        #region Тревоги

        /// <summary>
        /// Получение списка правил тревог
        /// </summary>
        [OperationContract]
        AlarmRulesOut GetAlarmRules(AlarmRulesIn document);

        /// <summary>
        /// Запуск указанного правила тревоги
        /// </summary>
        [OperationContract]
        AlarmRuleExecuteOut AlarmRuleExecute(AlarmRuleExecuteIn document);

        /// <summary>
        /// Запуск указанного правила тревоги с указанием таймаута ожидания результатов
        /// </summary>
        [OperationContract]
        AlarmRuleExecuteWithTimeoutOut AlarmRuleExecuteWithTimeout(AlarmRuleExecuteWithTimeoutIn document);

        /// <summary>
        /// Остановка перманентного правила
        /// </summary>
        [OperationContract]
        AlarmRuleStopExecutionOut AlarmRuleStopExecution(AlarmRuleStopExecutionIn document);

        /// <summary>
        /// Проверка существования правила тревоги
        /// </summary>
        [OperationContract]
        AlarmRuleCheckExistOut AlarmRuleCheckExist(AlarmRuleCheckExistIn document);

        #endregion

        #region Потоковая передача видео
        /// <summary>
        /// Команда на начало потоковой передачи видеоданных по указанному IP-адресу через встроенный механизм WCF
        /// </summary>
        [OperationContract]
        ChannelStreamingStartOut VideoStreamingStart(ChannelStreamingStartIn streamingStartIn);

        /// <summary>
        /// Команда на начало потоковой передачи видеоданных по указанному IP-адресу через протокол RTSP
        /// </summary>
        [OperationContract]
        ChannelRtspStreamingStartOut VideoRtspStreamingStart(ChannelRtspStreamingStartIn streamingStartIn);

        #endregion

        #region Каналы устройств тревог
        /// <summary>
        /// Sets a channel of an alarm device. This has no summary, unlike the other operations, and
        /// its effect is not shown here.
        /// </summary>
        [OperationContract]
        AlarmSetChannelOut AlarmSetChannel(AlarmSetChannelIn document);

        /// <summary>
        /// Disables a channel of an alarm device. It is the counterpart of AlarmSetChannel.
        /// </summary>
        [OperationContract]
        AlarmDisableChannelOut AlarmDisableChannel(AlarmDisableChannelIn document);
        #endregion
        #region Оператор
        /// <summary>
        /// Получение списка клиентской СПО системы Aimetis
        /// </summary>
        [OperationContract]
        ClientListOut GetClientList(ClientListIn document);
        /// <summary>
        /// Получение списка логинов системы Aimetis
        /// </summary>
        [OperationContract]
        LoginListOut GetLoginList(LoginListIn document);
        
        /// <summary>
        /// Получение списка окон всех отображающих клиентов
        /// </summary>
        [OperationContract]
        WindowListOut GetWindowList(WindowListIn document);

        /// <summary>
        /// Открытие анимационных окон для просмотра события на матричном мониторе
        /// </summary>
        [OperationContract]
        OpenWindowOut OpenWindow(OpenWindowIn document);
        #endregion

        #region GetChannelVideoFragment
        /// <summary>
        /// Получение сформированного фрагмента из локального архива
        /// </summary>
        [OperationContract]
        ChannelVideoFragmentFromLocalArchiveOut GetChannelVideoFragmentFromLocalArchive(ChannelVideoFragmentFromLocalArchiveIn  document);

        /// <summary>
        /// Получение сформированного фрагмента из выгруженных данных во временный файл на файл-сервере
        /// </summary>
        [OperationContract]
        ChannelVideoFragmentFromDeviceArchiveOut GetChannelVideoFragmentFromDeviceArchive(ChannelVideoFragmentFromDeviceArchiveIn document);
        #endregion
        /// <summary>
        /// Активизация правила тревоги
        /// </summary>
        [OperationContract]
        AlarmRuleSetActiveOut AlarmRuleSetActive(AlarmRuleSetActiveIn document);

        #region Получение списка записей из архива
        /// <summary>
        /// Получение списка записей из локального архива
        /// </summary>
        [OperationContract]
        RecordFilesFromLocalArchiveOut GetRecordFilesFromLocalArchive(RecordFilesFromLocalArchiveIn document);
        /// <summary>
        /// Получение списка записей из удаленного архива
        /// </summary>
        [OperationContract]
        RecordFilesFromDeviceArchiveOut GetRecordFilesFromDeviceArchive(RecordFilesFromDeviceArchiveIn document);
        #endregion //Получение списка записей из архива
    }
}
