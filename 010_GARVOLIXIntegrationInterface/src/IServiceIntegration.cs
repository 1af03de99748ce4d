using System.ServiceModel;
using GARVOLIX.IntegrationInterface.XmlSchemas.Perimeter;
using GARVOLIX.IntegrationInterface.XmlSchemas;
using GARVOLIX.IntegrationInterface.XmlSchemas.Video;
using GARVOLIX.IntegrationInterface.XmlSchemas.Alarm;
using GARVOLIX.IntegrationInterface.XmlSchemas.Operator;
using GARVOLIX.IntegrationInterface.XmlSchemas.RecordFile;

namespace GARVOLIX.IntegrationInterface
{
  /// <summary>
  /// Интерфейс сервиса интеграции.
  /// </summary>
  public interface IServiceIntegration
  {
    /// <summary>
    /// Запрос на адреса серверов в перметре.
    /// </summary>
    ServerListOut GetServerList(ServerListIn documentIn, ServerListOut documentOut);

    /// <summary>
    /// Посылка от клиента запрос на AutoPoll
    /// </summary>
    ServerPollOut ServerPoll(ServerPollIn documentIn, ServerPollOut documentOut);

    /// <summary>
    /// Запрос информации о периметре.
    /// </summary>
    PerimeterOut GetPerimeter(PerimeterIn documentIn, PerimeterOut documentOut);

    /// <summary>
    /// Запрос на начало записи в архив сервера.
    /// </summary>
    VideoRecordStartOut VideoRecordStart(VideoRecordStartIn documentIn, VideoRecordStartOut documentOut);

    /// <summary>
    /// Запрос на адреса серверов стриминга.
    /// </summary>
    ChannelStreamingStartOut StartStreaming(ChannelStreamingStartIn documentIn, ChannelStreamingStartOut documentOut);

    /// <summary>
    /// Запрос на адреса серверов стриминга RTSP.
    /// </summary>
    ChannelRtspStreamingStartOut RtspStartStreaming(ChannelRtspStreamingStartIn documentIn, ChannelRtspStreamingStartOut documentOut);

    /// <summary>
    /// Запрос на окончание записи в архив сервера.
    /// </summary>
    VideoRecordStopOut VideoRecordStop(VideoRecordStopIn documentIn, VideoRecordStopOut documentOut);

    /// <summary>
    /// Запрос на установку позиции PTZ в пресет.
    /// </summary>
    PtzPresetOut SetPtzPreset(PtzPresetIn documentIn, PtzPresetOut documentOut);

    /// <summary>
    /// Запрос на запуск  шаблона обхода PTZ.
    /// </summary>
    PtzTemplateBypassStartOut PtzTemplateBypassStart(PtzTemplateBypassStartIn documentIn, PtzTemplateBypassStartOut documentOut);

    /// <summary>
    /// Запрос на останов шаблона обхода PTZ.
    /// </summary>
    PtzTemplateBypassStopOut PtzTemplateBypassStop(PtzTemplateBypassStopIn documentIn, PtzTemplateBypassStopOut documentOut);

    /// <summary>
    /// Запрос видеофайла. Загружать сегментами.
    /// </summary>
    VideoFileOut GetVideoFile(VideoFileIn videoFileIn, VideoFileOut videoFileOut);

    /// <summary>
    /// Метод запроса потоковой GET передачи видеофайла по идентификацирующим параметрам.
    /// </summary>
    /// <param name="videoFileStreamingIn">Структура входящего сообщения.</param>
    /// <returns>Структура исходящего сообщения.</returns>
    VideoFileStreamingOut GetVideoFileStreaming(VideoFileStreamingIn videoFileStreamingIn, VideoFileStreamingOut videoFileStreamingOut);

    /// <summary>
    /// Метод запроса потоковой GET передачи видеофайла по GUID события.
    /// </summary>
    /// <param name="videoFileStreamingIn">Структура входящего сообщения.</param>
    /// <returns>Структура исходящего сообщения.</returns>
    VideoFileStreamingByEventOut GetVideoFileStreaming(VideoFileStreamingByEventIn videoFileStreamingIn, VideoFileStreamingByEventOut videoFileStreamingOut);

    /// <summary>
    /// Запрос на выдачу списка установленных правил для тревожного события
    /// </summary>
    AlarmRulesOut GetAlarmRules(AlarmRulesIn documentIn, AlarmRulesOut documentOut);

    /// <summary>
    /// Запрос на выполнение правила для тревожного события
    /// </summary>
    AlarmRuleExecuteOut AlarmRuleExecute(AlarmRuleExecuteIn documentIn, AlarmRuleExecuteOut documentOut);

    /// <summary>
    /// Запрос на выполнение правила для тревожного события с таймаутом
    /// </summary>
    AlarmRuleExecuteWithTimeoutOut AlarmRuleExecuteWithTimeout(AlarmRuleExecuteWithTimeoutIn documentIn, AlarmRuleExecuteWithTimeoutOut documentOut);

    /// <summary>
    /// Запрос на остановку выполнения правила для тревожного события
    /// </summary>
    AlarmRuleStopExecutionOut AlarmRuleStopExecution(AlarmRuleStopExecutionIn documentIn, AlarmRuleStopExecutionOut documentOut);

    /// <summary>
    /// Запрос на проверку выполенения правила для тревожного события с таймаутом
    /// </summary>
    AlarmRuleCheckExistOut AlarmRuleCheckExist(AlarmRuleCheckExistIn documentIn, AlarmRuleCheckExistOut documentOut);

    /// <summary>
    /// Запрос на установку каналов
    /// </summary>
    AlarmSetChannelOut AlarmSetChannel(AlarmSetChannelIn documentIn, AlarmSetChannelOut documentOut);

    /// <summary>
    /// Запрос на отключение каналов
    /// </summary>
    AlarmDisableChannelOut AlarmDisableChannel(AlarmDisableChannelIn documentIn, AlarmDisableChannelOut documentOut);

    /// <summary>
    /// Запрос на выдачу списка доступных рабочих клиентов.
    /// </summary>
    ClientListOut GetClientList(ClientListIn documentIn, ClientListOut documentOut);

    /// <summary>
    /// Запрос на выдачу списка зарегистрированных клиентов.
    /// </summary>
    LoginListOut GetLoginList(LoginListIn documentIn, LoginListOut documentOut);

    /// <summary>
    /// Запрос на выдачу списка открытых окон.
    /// </summary>
    WindowListOut GetWindowList(WindowListIn documentIn, WindowListOut documentOut);

    /// <summary>
    /// Запрос на открытие окна у клиента.
    /// </summary>
    OpenWindowOut OpenWindow(OpenWindowIn documentIn, OpenWindowOut documentOut);

    /// <summary>
    /// Запрос на выдачу фрагмента видеопотока с локального архива по времени
    /// </summary>
    ChannelVideoFragmentFromLocalArchiveOut GetChannelVideoFragmentFromLocalArchive(ChannelVideoFragmentFromLocalArchiveIn documentIn, ChannelVideoFragmentFromLocalArchiveOut documentOut);

    /// <summary>
    /// Запрос на выдачу фрагмента видеопотока с архива устройства по времени
    /// </summary>
    ChannelVideoFragmentFromDeviceArchiveOut GetChannelVideoFragmentFromDeviceArchive(ChannelVideoFragmentFromDeviceArchiveIn documentIn, ChannelVideoFragmentFromDeviceArchiveOut documentOut);

    /// <summary>
    /// Запрос на выдачу фрагмента видеопотока с локального архива по времени
    /// </summary>
    ChannelVideoFragmentStreamingFromLocalArchiveOut GetChannelVideoFragmentStreamingFromLocalArchive(ChannelVideoFragmentStreamingFromLocalArchiveIn documentIn, ChannelVideoFragmentStreamingFromLocalArchiveOut documentOut);

    /// <summary>
    /// Запрос на выдачу фрагмента видеопотока с архива устройства по времени
    /// </summary>
    ChannelVideoFragmentStreamingFromDeviceArchiveOut GetChannelVideoFragmentStreamingFromDeviceArchive(ChannelVideoFragmentStreamingFromDeviceArchiveIn documentIn, ChannelVideoFragmentStreamingFromDeviceArchiveOut documentOut);

    /// <summary>
    /// Запрос на установку активности правила по совместительству интеграции
    /// </summary>
    AlarmRuleSetActiveOut AlarmRuleSetActive(AlarmRuleSetActiveIn documentIn, AlarmRuleSetActiveOut documentOut);

    /// <summary>
    /// Запрос списка записей на сервере с интересующих устройств и каналов на заданный интервал суток. Список может быть оконечен, 
    /// тем самым делаем фильтрацию по обычным/событийным/срочным. У каждого файла присутсвует битовая маска обычный/событийный/срочный.
    /// </summary>
    RecordFilesFromLocalArchiveOut GetRecordFilesFromLocalArchive(RecordFilesFromLocalArchiveIn documentIn, RecordFilesFromLocalArchiveOut documentOut);

    /// <summary>
    /// Запрос списка записей на устройстве с интересующих устройств и каналов на заданный интервал суток. 
    /// Список может быть оконечен, тем самым делаем фильтрацию по обычным/событийным/срочным.
    /// У каждого файла присутсвует битовая маска обычный/событийный/срочный.
    /// </summary>
    RecordFilesFromDeviceArchiveOut GetRecordFilesFromDeviceArchive(RecordFilesFromDeviceArchiveIn documentIn, RecordFilesFromDeviceArchiveOut documentOut);
  }
}
