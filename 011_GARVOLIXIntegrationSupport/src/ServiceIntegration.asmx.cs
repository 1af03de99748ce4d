using GARVOLIX.IntegrationInterface;
using GARVOLIX.IntegrationInterface.XmlSchemas;
using GARVOLIX.IntegrationInterface.XmlSchemas.Alarm;
using GARVOLIX.IntegrationInterface.XmlSchemas.Operator;
using GARVOLIX.IntegrationInterface.XmlSchemas.Perimeter;
using GARVOLIX.IntegrationInterface.XmlSchemas.RecordFile;
using GARVOLIX.IntegrationInterface.XmlSchemas.Video;
using GARVOLIX.IntegrationSupport.Implementation;

namespace GARVOLIX.IntegrationSupport
{
    /// <summary>
    /// ServiceIntegration implements communication with Integration module.
    /// </summary>
    public class ServiceIntegration : IServiceIntegration
    {
        /// <summary>
        /// Each facade instance creates its own implementation objects, and they live as long as
        /// the facade. Every public method below only forwards to one of them.
        /// </summary>
        private readonly PerimeterImp _perimeterImp = new PerimeterImp();
        private readonly VideoRecordingImp _videoRecordingImp = new VideoRecordingImp();
        private readonly PtzImp _ptzImp = new PtzImp();
        private readonly AlarmRulesImp _alarmRulesImp = new AlarmRulesImp();
        private readonly VideoChannelStreamingImp _channelStreamingImp = new VideoChannelStreamingImp();
        private readonly OperatorImp _operatorImp = new OperatorImp();
        private readonly ExportImp _exportImp = new ExportImp();
        private readonly RecordFilesImp _recordFilesImp = new RecordFilesImp();
        #region IServiceIntegration Members

        /// <summary>
        /// Returns list of available local servers with their paramaters.
        /// </summary>
        /// <param name="documentIn"></param>
        /// <param name="documentOut"></param>
        public ServerListOut GetServerList(ServerListIn documentIn, ServerListOut documentOut)
        {
            return _perimeterImp.GetServerList(documentIn, documentOut);
        }

        /// <summary>
        /// Checks if ServerObjectVersion have been changed after previous ServerListIn request 
        /// and if so, returns to client updated serversInfo.
        /// </summary>
        /// <param name="documentIn">Contains ServerObjectVersion of objects that client already knows.</param>
        /// <param name="documentOut"></param>
        public ServerPollOut ServerPoll(ServerPollIn documentIn, ServerPollOut documentOut)
        {
            return _perimeterImp.ServerPoll(documentIn, documentOut);
        }

        /// <summary>
        /// Returns current server's (to which is the request sent) perimeter.
        /// </summary>
        /// <param name="documentIn"></param>
        /// <param name="documentOut"></param>
        public PerimeterOut GetPerimeter(PerimeterIn documentIn, PerimeterOut documentOut)
        {
            return _perimeterImp.GetPerimeter(documentIn, documentOut);
        }

        #endregion
        #region IServiceIntegrationVideo Members

        /// <summary>
        /// Starts recording in DataBase.
        /// </summary>
        /// <param name="documentIn"></param>
        /// <param name="documentOut"></param>
        /// <returns></returns>
        public VideoRecordStartOut VideoRecordStart(VideoRecordStartIn documentIn, VideoRecordStartOut documentOut)
        {
            // Forwards to the recording implementation; any exception it throws reaches the caller
            // unchanged.
            return _videoRecordingImp.Start(documentIn, documentOut);
        }

        /// <summary>
        /// Start streaming GARVOLIX-protocol (FTYP-protocol).
        /// </summary>
        /// <param name="documentIn">
        /// DeviceGuid - guid device where to transfer video-stream;
        /// ChannelNumber - number channel where to transfer video-stream;
        /// StreamNumber - number stream where to transfer video-stream;
        /// </param>
        /// <param name="documentOut">
        /// EndPointAdress - IP-point dial for video-stream;
        /// EndPointPort - TCP-port for streaming;
        /// ChannelNumber - number channel where video-stream sending;
        /// DeviceGuid - guid device where video-stream sending;
        /// StreamNumber - number stream where video-stream sending.
        /// </param>
        /// <returns></returns>
        public ChannelStreamingStartOut StartStreaming(ChannelStreamingStartIn documentIn, ChannelStreamingStartOut documentOut)
        {
            // The implementation fills in documentOut and returns it. The return value is ignored
            // here and the same documentOut is returned, so the result depends on that object
            // being filled in place.
            _channelStreamingImp.VideoStreamingStart(documentIn, documentOut);
            return documentOut;
        }

        /// <summary>
        /// Requests RTSP transmiter for the RTSP-stream.
        /// </summary>
        /// <param name="documentIn"></param>
        /// <param name="documentOut"></param>
        /// <returns></returns>
        public ChannelRtspStreamingStartOut RtspStartStreaming(ChannelRtspStreamingStartIn documentIn, ChannelRtspStreamingStartOut documentOut)
        {
            // Unlike StartStreaming, this method returns whatever the implementation returns, not
            // the caller's documentOut object.
            return _channelStreamingImp.VideoRtspStartStreaming(documentIn, documentOut);
        }
        /// <summary>
        /// Stops recording in DataBase.
        /// </summary>
        /// <param name="documentIn"></param>
        /// <param name="documentOut"></param>
        /// <returns></returns>
        public VideoRecordStopOut VideoRecordStop(VideoRecordStopIn documentIn, VideoRecordStopOut documentOut)
        {
            // Recording start and stop share one implementation instance, so whatever state it
            // keeps between calls is shared by both.
            return _videoRecordingImp.Stop(documentIn, documentOut);
        }
        #endregion

        #region IServicesIntegrationPtz Members

        /// <summary>
        /// Sets PTZ preset for the specified channel. 
        /// </summary>
        /// <param name="documentIn"></param>
        /// <param name="documentOut"></param>
        /// <returns></returns>
        public PtzPresetOut SetPtzPreset(PtzPresetIn documentIn, PtzPresetOut documentOut)
        {
            // Setting a preset and starting or stopping a template bypass share one PTZ
            // implementation instance.
            return _ptzImp.SetPreset(documentIn, documentOut);
        }

        /// <summary>
        /// Позволяет начать дистанционное перемещение PTZ к пресету.
        /// </summary>
        /// <param name="documentIn"></param>
        /// <param name="documentOut"></param>
        /// <returns></returns>
        public PtzTemplateBypassStartOut PtzTemplateBypassStart(PtzTemplateBypassStartIn documentIn,
                                                                PtzTemplateBypassStartOut documentOut)
        {
            // A bypass started here is ended through PtzTemplateBypassStop on the same PTZ
            // implementation.
            return _ptzImp.TemplateBypassStart(documentIn, documentOut);
        }

        /// <summary>
        /// Прмерывает перемещение позиции PTZ канала (остановка, либо создание нового положения, если был подан аргумент NewPresetName).
        /// </summary>
        /// <param name="documentIn"></param>
        /// <param name="documentOut"></param>
        /// <returns></returns>
        public PtzTemplateBypassStopOut PtzTemplateBypassStop(PtzTemplateBypassStopIn documentIn, PtzTemplateBypassStopOut documentOut)
        {
            // Whether the stop only halts movement or also saves a new preset is decided by the
            // implementation from the request contents.
            return _ptzImp.PtzTemplateBypassStop(documentIn, documentOut);
        }

        #endregion
        #region IServicesIntegrationExportChannelVideo Members
        /// <summary>
        /// Экспортирует из локального архива видео-фрагмент по четырём условиям - DeviceGuid устройства, ChannelNumber канала устройства, Begin NotEnd два времени начала и конца видеофрагмента.
        /// </summary>
        /// <param name="documentIn"></param>
        /// <param name="documentOut"></param>
        /// <returns></returns>
        public ChannelVideoFragmentFromLocalArchiveOut GetChannelVideoFragmentFromLocalArchive(
            ChannelVideoFragmentFromLocalArchiveIn documentIn, ChannelVideoFragmentFromLocalArchiveOut documentOut)
        {
            // Local-archive and device-archive exports take different request types but use the
            // same export implementation.
            return _exportImp.GetChannelVideoFragmentFromLocalArchive(documentIn, documentOut);
        }
        /// <summary>
        /// Экспортирует из архива устройства видео-фрагмент по четырём условиям - DeviceGuid устройства, ChannelNumber канала устройства, Begin NotEnd два времени начала и конца видеофрагмента.
        /// </summary>
        /// <param name="documentIn"></param>
        /// <param name="documentOut"></param>
        /// <returns></returns>
        public ChannelVideoFragmentFromDeviceArchiveOut GetChannelVideoFragmentFromDeviceArchive(ChannelVideoFragmentFromDeviceArchiveIn documentIn, ChannelVideoFragmentFromDeviceArchiveOut documentOut)
        {
            // The fragment is taken from the device's own archive, not from the server's local
            // archive.
            return _exportImp.GetChannelVideoFragmentFromDeviceArchive(documentIn, documentOut);
        }  
        /// <summary>
        /// Экспортирует видеофайл - сегмент записи с локального архива.
        /// </summary>
        /// <param name="documentIn"></param>
        /// <param name="documentOut"></param>
        /// <returns></returns>
        public ChannelVideoFragmentStreamingFromLocalArchiveOut GetChannelVideoFragmentStreamingFromLocalArchive(ChannelVideoFragmentStreamingFromLocalArchiveIn documentIn, ChannelVideoFragmentStreamingFromLocalArchiveOut documentOut)
        {
            // Returns a record segment file from the local archive; the device-archive variant
            // below mirrors it.
            return _exportImp.GetChannelVideoFragmentStreamingFromLocalArchive(documentIn, documentOut);
        }
        /// <summary>
        /// Экспортирует видеофайл - сегмент записи с архива устройства
        /// </summary>
        /// <param name="documentIn"></param>
        /// <param name="documentOut"></param>
        /// <returns></returns>
        public ChannelVideoFragmentStreamingFromDeviceArchiveOut GetChannelVideoFragmentStreamingFromDeviceArchive(ChannelVideoFragmentStreamingFromDeviceArchiveIn documentIn, ChannelVideoFragmentStreamingFromDeviceArchiveOut documentOut)
        {
            // Same as above but reads from the device archive, so the device must be reachable.
            return _exportImp.GetChannelVideoFragmentStreamingFromDeviceArchive(documentIn, documentOut);
        }    
        #endregion

        #region IServiceIntegrationAlarm Members
        /// <summary>
        /// Получение списка доступных правил тревоги для клиента
        /// </summary>
        /// <param name="documentIn"></param>
        /// <param name="documentOut"></param>
        /// <returns></returns>
        public AlarmRulesOut GetAlarmRules(AlarmRulesIn documentIn, AlarmRulesOut documentOut)
        {
            // Which rules are listed for the client is decided by the alarm implementation.
            return _alarmRulesImp.GetAlarmRules(documentIn, documentOut);
        }

        /// <summary>
        /// Запуск задачи правила тревоги
        /// </summary>
        /// <param name="documentIn"></param>
        /// <param name="documentOut"></param>
        /// <returns></returns>
        public AlarmRuleExecuteOut AlarmRuleExecute(AlarmRuleExecuteIn documentIn, AlarmRuleExecuteOut documentOut)
        {
            // Executing, timed executing, stopping and checking rules all go through one alarm
            // implementation instance, so rules started by one call can be stopped or checked by
            // another.
            return _alarmRulesImp.AlarmRuleExecute(documentIn, documentOut);
        }

        /// <summary>
        /// Запуск задачи правила с ограничением по времени
        /// </summary>
        /// <param name="documentIn"></param>
        /// <param name="documentOut"></param>
        /// <returns></returns>
        public AlarmRuleExecuteWithTimeoutOut AlarmRuleExecuteWithTimeout(AlarmRuleExecuteWithTimeoutIn documentIn, AlarmRuleExecuteWithTimeoutOut documentOut)
        {
            // The time limit comes in the request and is applied by the implementation, not here.
            return _alarmRulesImp.AlarmRuleExecuteWithTimeout(documentIn, documentOut);
        }

        /// <summary>
        /// Остановка задачи правила 
        /// </summary>
        /// <param name="documentIn"></param>
        /// <param name="documentOut"></param>
        /// <returns></returns>
        public AlarmRuleStopExecutionOut AlarmRuleStopExecution(AlarmRuleStopExecutionIn documentIn, AlarmRuleStopExecutionOut documentOut)
        {
            // Stops rule execution through the same instance that started it.
            return _alarmRulesImp.AlarmRuleStopExecution(documentIn, documentOut);
        }

        /// <summary>
        /// Проверка наличия запущенных правил
        /// </summary>
        /// <param name="documentIn"></param>
        /// <param name="documentOut"></param>
        /// <returns></returns>
        public AlarmRuleCheckExistOut AlarmRuleCheckExist(AlarmRuleCheckExistIn documentIn, AlarmRuleCheckExistOut documentOut)
        {
            // Reports whether rules are running, based on the same alarm implementation instance.
            return _alarmRulesImp.AlarmRuleCheckExist(documentIn, documentOut);
        }
        
        /// <summary>
        /// Открыть канал на окне в рабочем месте оператора
        /// </summary>
        /// <param name="documentIn"></param>
        /// <param name="documentOut"></param>
        public AlarmSetChannelOut AlarmSetChannel(AlarmSetChannelIn documentIn, AlarmSetChannelOut documentOut)
        {
            // Opening a channel in an operator window is handled by the alarm implementation, not
            // the operator implementation.
            return _alarmRulesImp.AlarmSetChannel(documentIn, documentOut);
        }

        /// <summary>
        /// Закрыть канал
        /// </summary>
        /// <param name="documentIn"></param>
        /// <param name="documentOut"></param>
        public AlarmDisableChannelOut AlarmDisableChannel(AlarmDisableChannelIn documentIn, AlarmDisableChannelOut documentOut)
        {
            // Closes a channel opened through AlarmSetChannel; both use the alarm implementation.
            return _alarmRulesImp.AlarmDisableChannel(documentIn, documentOut);
        }
        
         /// <summary>
        /// Запуск правила тревоги с именем в параметрах 
        /// </summary>
        /// <param name="documentIn"></param>
        /// <param name="documentOut"></param>
        /// <returns></returns>
        public AlarmRuleSetActiveOut AlarmRuleSetActive(AlarmRuleSetActiveIn documentIn, AlarmRuleSetActiveOut documentOut)
        {
            // The rule to activate is chosen by the name given in the request.
            return _alarmRulesImp.AlarmRuleSetActive(documentIn, documentOut);
        }

        #endregion
        #region IServiceIntegrationOperator Members

        /// <summary>
        /// Получить список клиентов
        /// </summary>
        /// <param name="documentIn"></param>
        /// <param name="documentOut"></param>
        /// <returns></returns>
        public ClientListOut GetClientList(ClientListIn documentIn, ClientListOut documentOut)
        {
            // Lists clients; sessions and windows are listed by the methods below.
            return _operatorImp.GetClientList(documentIn, documentOut);
        }

        /// <summary>
        /// Получить список сессий
        /// </summary>
        /// <param name="documentIn"></param>
        /// <param name="documentOut"></param>
        /// <returns></returns>
        public LoginListOut GetLoginList(LoginListIn documentIn, LoginListOut documentOut)
        {
            // Lists sessions through the same operator implementation.
            return _operatorImp.GetLoginList(documentIn, documentOut);
        }

        /// <summary>
        /// Получить список окон рабочего места оператора
        /// </summary>
        /// <param name="documentIn"></param>
        /// <param name="documentOut"></param>
        /// <returns></returns>
        public WindowListOut GetWindowList(WindowListIn documentIn, WindowListOut documentOut)
        {
            // The window list a client gets here identifies the windows that OpenWindow acts on.
            return _operatorImp.GetWindowList(documentIn, documentOut);
        }

        /// <summary>
        /// Открыть окно в рабочем месте оператора
        /// </summary>
        /// <param name="documentIn"></param>
        /// <param name="documentOut"></param>
        /// <returns></returns>
        public OpenWindowOut OpenWindow(OpenWindowIn documentIn, OpenWindowOut documentOut)
        {
            // Opens a window at an operator workstation through the operator implementation.
            return _operatorImp.OpenWindow(documentIn, documentOut);
        }

        #endregion

	    #region IServicesIntegrationRecordFiles Members
        /// <summary>
        /// Получить список файлов сегментов записи с локального архива по диапозону датам и времени записи.
        /// </summary>
        /// <param name="documentIn"></param>
        /// <param name="documentOut"></param>
        /// <returns></returns>
        public RecordFilesFromLocalArchiveOut GetRecordFilesFromLocalArchive(RecordFilesFromLocalArchiveIn documentIn, RecordFilesFromLocalArchiveOut documentOut)
        {
            // The archive is searched by a recording date and time range given in the request.
            return _recordFilesImp.GetRecordFilesFromLocalArchive(documentIn, documentOut);
        }
        /// <summary>
        /// Получить список файлов сегментов записи с архива устройства по диапозону датам и времени записи.
        /// </summary>
        /// <param name="documentIn"></param>
        /// <param name="documentOut"></param>
        /// <returns></returns>
        public RecordFilesFromDeviceArchiveOut GetRecordFilesFromDeviceArchive(RecordFilesFromDeviceArchiveIn documentIn, RecordFilesFromDeviceArchiveOut documentOut)
        {
            // Same range search, but against the device's archive.
            return _recordFilesImp.GetRecordFilesFromDeviceArchive(documentIn, documentOut);
        }
	    #endregion	      

        #region IServicesIntegrationStreamingByEvent Members

        /// <summary>
        /// Экспортирует видеофайл - сегмент записи с архива локального сервера по идентификатору события.
        /// </summary>
        /// <param name="videoFileStreamingIn"></param>
        /// <param name="videoFileStreamingOut"></param>
        /// <returns></returns>
        public VideoFileStreamingByEventOut GetVideoFileStreaming(VideoFileStreamingByEventIn videoFileStreamingIn, VideoFileStreamingByEventOut videoFileStreamingOut)
        {
            // This overload locates the segment by event identifier; the overload below takes a
            // different request type. Which one runs is chosen by the parameter types.
            return _videoRecordingImp.GetVideoFileStreaming(videoFileStreamingIn, videoFileStreamingOut);
        }

        /// <summary>
        /// Экспортирует видеофайл - сегмент записи с архива локального сервера.
        /// </summary>
        /// <param name="videoFileStreamingIn"></param>
        /// <param name="videoFileStreamingOut"></param>
        /// <returns></returns>
        public VideoFileStreamingOut GetVideoFileStreaming(VideoFileStreamingIn videoFileStreamingIn, VideoFileStreamingOut videoFileStreamingOut)
        {
            // Overload of the method above that takes a VideoFileStreamingIn request.
            return _videoRecordingImp.GetVideoFileStreaming(videoFileStreamingIn, videoFileStreamingOut);
        }

        /// <summary>
        /// Returns a video file through the recording implementation, alongside the two streaming
        /// variants above.
        /// </summary>
        public VideoFileOut GetVideoFile(VideoFileIn videoFileIn, VideoFileOut videoFileOut)
        {
            return _videoRecordingImp.GetVideoFile(videoFileIn, videoFileOut);
        }   
        #endregion
    }
}
