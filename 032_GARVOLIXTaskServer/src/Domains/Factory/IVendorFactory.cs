/*
 * Declares plugin operations on devices, nearly all addressed by an integer vendor id. They cover
 * device search, device and stream connection and disconnection, alarm listening, stream start and
 * stop, PTZ control, and reading and writing settings. They also cover RTSP link lookup and record
 * search, export, repacking and online playback. Each operation takes a Plugin Core info object
 * and returns a matching result type, mostly wrapped in a Task. Most methods take a
 * CancellationTokenSource and many an optional timeout, but the PTZ setters and the RTSP lookup
 * take neither. A few methods have a synchronous twin with the same core arguments.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.PluginCore.Base.VendorPartImp;
using GARVOLIX.PluginCore.Info.Alarm;
using GARVOLIX.PluginCore.Info.Connect;
using GARVOLIX.PluginCore.Info.DeviceRecords;
using GARVOLIX.PluginCore.Info.DeviceSearch;
using GARVOLIX.PluginCore.Info.Ptz;
using GARVOLIX.PluginCore.Info.Settings;
using GARVOLIX.PluginCore.Info.Streams;
using GARVOLIX.PluginCore.Info.Streams.Observers;
using GARVOLIX.PluginCore.Results;
using GARVOLIX.PluginCore.Results.Alarm;
using GARVOLIX.PluginCore.Results.Alarm.Actions;
using GARVOLIX.PluginCore.Results.Connect;
using GARVOLIX.PluginCore.Results.DeviceInformation;
using GARVOLIX.PluginCore.Results.DeviceRecords;
using GARVOLIX.PluginCore.Results.DeviceRecords.Observers;
using GARVOLIX.PluginCore.Results.DeviceSearch;
using GARVOLIX.PluginCore.Results.Ptz;
using GARVOLIX.PluginCore.Results.Settings;
using GARVOLIX.PluginCore.Results.Streams;

namespace GARVOLIX.TaskServer.Domains.Factory
{
    /// <summary>
    /// Every member except StartDeviceSearch and SubscribeAlarmListen takes vendorId as its first
    /// argument. Those two take no vendor id at all.
    /// </summary>
    public interface IVendorFactory : IDisposable
    {
        /// <summary>
        /// Takes no vendor id; isUseSdkProtocol and isUseOnvifProtocol choose which discovery
        /// protocols are used. findDeviceAction is the callback handed each IDeviceSearchResult,
        /// and the timeout here is required, unlike the optional timeouts elsewhere.
        /// </summary>
        Task<StartDeviceSearchResult> StartDeviceSearch(StartDeviceSearchInfo startInfo,
                                                               Action<IDeviceSearchResult> findDeviceAction,
                                                               TimeSpan timeout,
                                                               bool isUseSdkProtocol,
                                                               bool isUseOnvifProtocol,
                                                               CancellationTokenSource tokenSource);

        /// <summary>
        /// Pairs with StopDeviceAlarmListen below, which takes the same vendor id and its own stop
        /// info; neither method has a timeout parameter.
        /// </summary>
        Task<StartDeviceAlarmListenResult> StartDeviceAlarmListen(int vendorId,
                                                                         StartDeviceAlarmListenInfo startInfo,
                                                                         CancellationTokenSource tokenSource);


        /// <summary>
        /// Counterpart of StartDeviceAlarmListen for the same vendor id; the token source is
        /// required.
        /// </summary>
        Task<StopDeviceAlarmListenResult> StopDeviceAlarmListen(int vendorId,
                                                                       StopDeviceAlarmListenInfo stopInfo,
                                                                       CancellationTokenSource tokenSource);


        /// <summary>
        /// Registers two callbacks, one for EventDeviceAlarm and one for EventDeviceError. It has
        /// no vendor id, so nothing in the signature ties the subscription to one vendor.
        /// </summary>
        Task<SubscribeAlarmListenResult> SubscribeAlarmListen(Action<EventDeviceAlarm> alarmAction,
                                                                     Action<EventDeviceError> alarmError,
                                                                     CancellationTokenSource tokenSource);


        /// <summary>
        /// A caller may omit the timeout, and useOnlySdkVendors defaults to false. The synchronous
        /// ConnectToDevice below offers neither option, only the vendor id, connect info and token
        /// source.
        /// </summary>
        Task<ConnectToDeviceResult> ConnectToDeviceAsync(
            int vendorId,
            ConnectToDeviceInfo connectInfo,
            CancellationTokenSource tokenSource,
            TimeSpan? timeout = null,
            bool useOnlySdkVendors = false);

        /// <summary>
        /// Синхронная реализация метода
        /// </summary>
        /// <param name="vendorId"></param>
        /// <param name="connectInfo"></param>
        /// <param name="tokenSource"></param>
        /// <returns></returns>
        ConnectToDeviceResult ConnectToDevice(int vendorId,
                                                     ConnectToDeviceInfo connectInfo,
                                                     CancellationTokenSource tokenSource);


        /// <summary>
        /// Stream-level counterpart of ConnectToDeviceAsync: connecting a device and connecting one
        /// of its streams are separate calls with separate info objects. Disconnection mirrors this
        /// with DisconnectFromStreamAsync and DisconnectFromDeviceAsync.
        /// </summary>
        Task<ConnectToStreamResult> ConnectToStreamAsync(int vendorId,
                                                                ConnectToStreamInfo connectInfo,
                                                                CancellationTokenSource tokenSource,
                                                                TimeSpan? timeout = null);


        /// <summary>
        /// Both the token source and the timeout are optional here, so a disconnect can be issued
        /// with only a vendor id and disconnect info.
        /// </summary>
        Task<DisconnectFromDeviceResult> DisconnectFromDeviceAsync(int vendorId,
                                                                          DisconnectFromDeviceInfo disconnectInfo,
                                                                          CancellationTokenSource tokenSource = null,
                                                                          TimeSpan? timeout = null);


        /// <summary>
        /// Unlike DisconnectFromDeviceAsync, the token source is required here; only the timeout is
        /// optional.
        /// </summary>
        Task<DisconnectFromStreamResult> DisconnectFromStreamAsync(int vendorId,
                                                                          DisconnectFromStreamInfo disconnectInfo,
                                                                          CancellationTokenSource tokenSource,
                                                                          TimeSpan? timeout = null);


        /// <summary>
        /// Reuses ConnectToDeviceInfo as its input and returns a plain bool rather than a result
        /// object, so a caller gets no detail beyond the bool. The token source is optional.
        /// </summary>
        Task<bool> ReconnectDeviceAsync(int vendorId,
                                               ConnectToDeviceInfo reconnectInfo,
                                               CancellationTokenSource tokenSource = null);


        /// <summary>
        /// Unlike the device case, takes its own ReconnectToStreamInfo instead of the connect info.
        /// It likewise returns only a bool and has an optional token source.
        /// </summary>
        Task<bool> ReconnectStreamAsync(int vendorId,
                                               ReconnectToStreamInfo reconnectInfo,
                                               CancellationTokenSource tokenSource = null);


        /// <summary>
        /// Reads device information into a DeviceInformationResult; the token source is required
        /// and the timeout optional.
        /// </summary>
        Task<DeviceInformationResult> GetDeviceInformationAsync(int vendorId,
                                                                       DeviceInformationInfo informationInfo,
                                                                       CancellationTokenSource tokenSource,
                                                                       TimeSpan? timeout = null);


        /// <summary>
        /// Works on one device through the vendor and is separate from this factory's own Dispose
        /// from IDisposable; it takes no timeout.
        /// </summary>
        Task<DisposeDeviceResult> DisposeDeviceAsync(int vendorId,
                                                            DisposeDeviceInfo disposeInfo,
                                                            CancellationTokenSource tokenSource);

        #region StartStreamAsync

        /// <summary>
        /// Старт потока (Асинхронная реализация метода)
        /// </summary>
        /// <param name="vendorId">идентификатор вендора</param>
        /// <param name="streamInfo">входная информация</param>
        /// <param name="streamObserver">выходная информация для записи в поток</param>
        /// <param name="tokenSource">токен отмены операции</param>
        /// <param name="timeout">таймаут операции</param>
        /// <returns>Результат выполнения</returns>
        Task<StartStreamResult> StartStreamAsync(int vendorId,
                                                        StartStreamInfo streamInfo,
                                                        IStreamObserver streamObserver,
                                                        CancellationTokenSource tokenSource,
                                                        TimeSpan? timeout = null);

        /// <summary>
        /// Старт потока (Синхронная реализация метода)
        /// </summary>
        /// <param name="vendorId">идентификатор вендора</param>
        /// <param name="streamInfo">входная информация</param>
        /// <param name="streamObserver">выходная информация для записи в поток</param>
        /// <param name="tokenSource">токен отмены операции</param>
        /// <returns>Результат выполнения</returns>
        StartStreamResult StartStream(int vendorId,
                                             StartStreamInfo streamInfo,
                                             IStreamObserver streamObserver,
                                             CancellationTokenSource tokenSource);
        #endregion

        #region StopStreamAsync

        /// <summary>
        /// Стоп потока (Асинхронная реализация метода)
        /// </summary>
        /// <param name="vendorId">идентификатор вендора</param>
        /// <param name="streamInfo">входная информация</param>
        /// <param name="streamObserver">выходная информация для записи в поток</param>
        /// <param name="tokenSource">токен отмены операции</param>
        /// <returns>Результат выполнения</returns>
        Task<StopStreamResult> StopStreamAsync(int vendorId,
                                                      StopStreamInfo streamInfo,
                                                      IStreamObserver streamObserver,
                                                      CancellationTokenSource tokenSource);

        /// <summary>
        /// Стоп потока (Синхронная реализация метода)
        /// </summary>
        /// <param name="vendorId">идентификатор вендора</param>
        /// <param name="streamInfo">входная информация</param>
        /// <param name="streamObserver">выходная информация для записи в поток</param>
        /// <param name="tokenSource">токен отмены операции</param>
        /// <returns>Результат выполнения</returns>
        StopStreamResult StopStream(int vendorId,
                                           StopStreamInfo streamInfo,
                                           IStreamObserver streamObserver,
                                           CancellationTokenSource tokenSource);
        #endregion

        /// <summary>
        /// Возвращает информацию о текущем потоке
        /// </summary>
        /// <param name="vendorId">id вендора</param>
        /// <param name="streamInfo">информация для получения</param>
        /// <param name="tokenSource">Токен отмены операции.</param>
        /// <returns>Информация о текущем потоке</returns>
        Task<CurrentStreamResult> GetCurrentStreamInformation(int vendorId,
                                                                     CurrentStreamInfo streamInfo,
                                                                     CancellationTokenSource tokenSource = null);


        /// <summary>
        /// The only PTZ method here with a token source and a timeout. The PTZ setters below take
        /// just the vendor id and an info object, so they cannot be cancelled through this
        /// interface.
        /// </summary>
        Task<PtzInformationResult> GetPtzInformationAsync(int vendorId,
                                                                 PtzInformationInfo ptzInfo,
                                                                 CancellationTokenSource tokenSource,
                                                                 TimeSpan? timeout = null);


        /// <summary>
        /// Preset, tour, line scan, move and speed each use their own info type and result type.
        /// </summary>
        Task<PtzPresetResult> SetPtzPresetAsync(int vendorId,
                                                       PtzPresetInfo ptzInfo);


        Task<PtzTourResult> SetPtzTourAsync(int vendorId,
                                                   PtzTourInfo ptzInfo);


        Task<PtzLineScanResult> SetPtzLineScanAsync(int vendorId,
                                                           PtzLineScanInfo ptzInfo);


        /// <summary>
        /// Move is the one PTZ setter with a synchronous twin, SetMoveOperation, which takes the
        /// same two arguments.
        /// </summary>
        Task<PtzMoveOperationResult> SetMoveOperationAsync(int vendorId,
                                                                  PtzMoveOperationInfo ptzInfo);

        /// <summary>
        /// Синхронная реализация метода
        /// </summary>
        /// <param name="vendorId"></param>
        /// <param name="ptzInfo"></param>
        /// <returns></returns>
        PtzMoveOperationResult SetMoveOperation(int vendorId,
                                                       PtzMoveOperationInfo ptzInfo);


        /// <summary>
        /// Speed is set by a call separate from the move operation, with its own PtzSpeedInfo.
        /// </summary>
        Task<PtzSpeedResult> SetPtzSpeedAsync(int vendorId,
                                                     PtzSpeedInfo ptzInfo);

        /// <summary>
        /// Получить информацию о настройках
        /// </summary>
        /// <param name="vendorId">id вендора</param>
        /// <param name="settingsInfo">информация для получения</param>
        /// <param name="tokenSource">токен</param>
        /// <param name="timeout">таймаут операции</param>
        /// <returns>результат</returns>
        Task<SettingsInformationResult> GetSettingsIformationAsync(int vendorId, SettingsInformationInfo settingsInfo, CancellationTokenSource tokenSource, TimeSpan? timeout = null);

        /// <summary>
        /// Получить случае изменения в настройках
        /// </summary>
        /// <param name="vendorId">id вендора</param>
        /// <param name="setSettingsInfo">информация для установки</param>
        /// <param name="tokenSource">токен</param>
        /// <param name="timeout">таймаут операции</param>
        /// <returns>результат</returns>
        Task<SetSettingsInformationResult> SetSettingsIformationAsync(int vendorId, SetSettingsInformationInfo setSettingsInfo, CancellationTokenSource tokenSource, TimeSpan? timeout = null);

        /// <summary>
        /// Returns a Task despite having no Async suffix. It takes neither a token source nor a
        /// timeout, and the link comes back inside an RtspInformationResult.
        /// </summary>
        Task<RtspInformationResult> GetStreamRtspLink(int vendorId, RtspInformationInfo rtspRequestInfo);

        /// <summary>
        /// Searches records through the vendor and returns a FindRecordResult. Exporting and online
        /// playback of records are started by the separate calls below.
        /// </summary>
        Task<FindRecordResult> FindDeviceRecordsAsync(int vendorId,
                                                             FindRecordInfo findRecordInfo,
                                                             CancellationTokenSource tokenSource,
                                                             TimeSpan? timeout = null);

        /// <summary>
        /// Exported data goes to the IExportRecordStreamObserver, while the Task yields only a
        /// StartDeviceExportRecordResult; the timeout is optional.
        /// </summary>
        Task<StartDeviceExportRecordResult> DeviceExportRecordStartAsync(int vendorId,
                                                                                StartDeviceExportRecordInfo downloadedInfo,
                                                                                IExportRecordStreamObserver streamObserver,
                                                                                CancellationTokenSource tokenSource,
                                                                                TimeSpan? timeout = null);
        /// <summary>
        /// Takes a DeviceRecordExporterInfo and returns a RecordRePackResult; there is no timeout
        /// parameter, and the token source is required.
        /// </summary>
        Task<RecordRePackResult> DeviceRePackRecordAsync(int vendorId, 
            DeviceRecordExporterInfo exporterInfo, CancellationTokenSource tokenSource);


        /// <summary>
        /// Online playback data goes to the IOnlineRecordStreamObserver. The session is stopped by
        /// DeviceOnlineRecordStopAsync and its speed changed by DeviceOnlineRecordSpeedAsync, both
        /// addressed by vendor id.
        /// </summary>
        Task<StartDeviceOnlineRecordResult> DeviceOnlineRecordAsync(int vendorId,
                                                                           StartDeviceOnlineRecordInfo onlineInfo,
                                                                           IOnlineRecordStreamObserver streamObserver,
                                                                           CancellationTokenSource tokenSource,
                                                                           TimeSpan? timeout = null);

        /// <summary>
        /// Ends playback started by DeviceOnlineRecordAsync; unlike the start call, it takes no
        /// observer and no timeout.
        /// </summary>
        Task<StopDeviceOnlineRecordResult> DeviceOnlineRecordStopAsync(int vendorId,
                                                                              StopDeviceOnlineRecordInfo stopInfo,
                                                                              CancellationTokenSource tokenSource);

        /// <summary>
        /// Changes the speed of online record playback using SpeedDeviceOnlineRecordInfo; there is
        /// no timeout parameter.
        /// </summary>
        Task<SpeedDeviceOnlineRecordResult> DeviceOnlineRecordSpeedAsync(int vendorId,
                                                                                SpeedDeviceOnlineRecordInfo speedInfo,
                                                                                CancellationTokenSource tokenSource);
    }
}
