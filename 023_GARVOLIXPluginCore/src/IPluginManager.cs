/*
 * Declares a manager contract that mirrors IBaseVendorImp operation for operation, with the same
 * info, callback, observer and result types. The one signature difference is the cancellation
 * argument: every call here takes a CrossDomainCancelToken from the Domains namespace instead of a
 * CancellationToken. IPluginManager does not inherit IBaseVendorImp, so an implementation of one
 * cannot be used where the other is expected. Only one method name differs: export start is
 * DeviceExportRecordStartAsync here and DeviceRecordExportStartAsync in IBaseVendorImp. Disposal
 * of the manager itself comes through IDisposable.
 */
using System;
using System.Threading.Tasks;
using GARVOLIX.PluginCore.Base.VendorPartImp;
using GARVOLIX.PluginCore.Domains;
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

namespace GARVOLIX.PluginCore
{
    /// <summary>
    /// PluginManger default interface
    /// </summary>
    public interface IPluginManager : IDisposable
    {
        /// <summary>
        /// Parameterless and returns nothing, so an initialization failure can surface only as an
        /// exception.
        /// </summary>
        void Initialization();
        #region Methods

        #region IBaseVendorImpDeviceAlarm

        /// <summary>
        /// Alarm listen device 
        /// </summary>
        Task<StartDeviceAlarmListenResult> StartDeviceAlarmListen(StartDeviceAlarmListenInfo startInfo, CrossDomainCancelToken token);

        /// <summary>
        /// Alarm listen device Disconnect
        /// </summary>
        Task<StopDeviceAlarmListenResult> StopDeviceAlarmListen(StopDeviceAlarmListenInfo stopInfo, CrossDomainCancelToken token);

        /// <summary>
        /// Subscribe Alarm event listen devices
        /// </summary>
        Task<SubscribeAlarmListenResult> SubscribeAlarmListen(Action<EventDeviceAlarm> alarmAction, Action<EventDeviceError> alarmError, CrossDomainCancelToken token);
        #endregion

        #region IBaseVendorImpDeviceSearch

        /// <summary>
        /// Search device
        /// </summary>
        Task<StartDeviceSearchResult> StartDeviceSearchs(StartDeviceSearchInfo startInfo, Action<IDeviceSearchResult> findDeviceAction, TimeSpan timeout, CrossDomainCancelToken token);

        #endregion

        #region IBaseVendorImpDeviceConnect

        /// <summary>
        /// Connect to Device
        /// </summary>
        Task<ConnectToDeviceResult> ConnectToDeviceAsync(ConnectToDeviceInfo connectInfo, CrossDomainCancelToken token);

        /// <summary>
        /// Synchronous twin of ConnectToDeviceAsync. ConnectToDeviceResult comes back as the return
        /// value, and the token type is the same CrossDomainCancelToken as in the async form.
        /// </summary>
        ConnectToDeviceResult ConnectToDevice(ConnectToDeviceInfo connectInfo, CrossDomainCancelToken token);

        /// <summary>
        /// Connect to Stream
        /// </summary>
        Task<ConnectToStreamResult> ConnectToStreamAsync(ConnectToStreamInfo connectInfo, CrossDomainCancelToken token);

        /// <summary>
        /// Device disconnect
        /// </summary>
        Task<DisconnectFromDeviceResult> DisconnectFromDeviceAsync(DisconnectFromDeviceInfo disconnectInfo, CrossDomainCancelToken token);

        /// <summary>
        /// Stream disconnect
        /// </summary>
        Task<DisconnectFromStreamResult> DisconnectFromStreamAsync(DisconnectFromStreamInfo disconnectInfo, CrossDomainCancelToken token);

        /// <summary>
        /// Reconnect to device client
        /// </summary>
        Task<bool> ReconnectDeviceAsync(ConnectToDeviceInfo reconnectInfo, CrossDomainCancelToken token);

        /// <summary>
        /// Reconnect to stream client
        /// </summary>
        Task<bool> ReconnectStreamAsync(ReconnectToStreamInfo reconnectInfo, CrossDomainCancelToken token);

        /// <summary>
        /// Get device information
        /// </summary>
        Task<DeviceInformationResult> GetDeviceInformationAsync(DeviceInformationInfo informationInfo, CrossDomainCancelToken token);

        /// <summary>
        /// Acts on one device described by DisposeDeviceInfo and reports a DisposeDeviceResult.
        /// This is separate from Dispose, which releases the manager itself and takes no device.
        /// </summary>
        Task<DisposeDeviceResult> DisposeDeviceAsync(DisposeDeviceInfo disposeInfo, CrossDomainCancelToken token);
        #endregion

        #region IBaseVendorImpDeviceStreamHolders

        /// <summary>
        /// Runs video stream
        /// </summary>
        Task<StartStreamResult> StartStreamAsync(StartStreamInfo streamInfo, IStreamObserver streamObserver, CrossDomainCancelToken token);

        /// <summary>
        /// Synchronous twin of StartStreamAsync with the same StartStreamInfo, IStreamObserver and
        /// token.
        /// </summary>
        StartStreamResult StartStream(StartStreamInfo streamInfo, IStreamObserver streamObserver, CrossDomainCancelToken token);

        /// <summary>
        /// Stops video stream
        /// </summary>
        Task<StopStreamResult> StopStreamAsync(StopStreamInfo streamInfo, IStreamObserver streamObserver, CrossDomainCancelToken token);

        /// <summary>
        /// Synchronous twin of StopStreamAsync. As with starting, stopping takes an IStreamObserver
        /// besides the StopStreamInfo.
        /// </summary>
        StopStreamResult StopStream(StopStreamInfo streamInfo, IStreamObserver streamObserver, CrossDomainCancelToken token);

        /// <summary>
        /// Get current video streams
        /// </summary>
        Task<CurrentStreamResult> GetCurrentStreamInformation(CurrentStreamInfo streamInfo, CrossDomainCancelToken token);
        #endregion

        #region [Ptz]

        /// <summary>
        /// Get all device Ptz
        /// </summary>
        Task<PtzInformationResult> GetPtzInformationAsync(PtzInformationInfo ptzInfo, CrossDomainCancelToken token);

        /// <summary>
        /// Synchronizes preset
        /// </summary>
        Task<PtzPresetResult> SetPtzPresetAsync(PtzPresetInfo ptzInfo, CrossDomainCancelToken token);

        /// <summary>
        /// Synchronizes tour
        /// </summary>
        Task<PtzTourResult> SetPtzTourAsync(PtzTourInfo ptzInfo, CrossDomainCancelToken token);

        /// <summary>
        /// Synchronizes line scan
        /// </summary>
        Task<PtzLineScanResult> SetPtzLineScanAsync(PtzLineScanInfo ptzInfo, CrossDomainCancelToken token);

        /// <summary>
        /// Lock ptz control operation
        /// </summary>
        Task<PtzMoveOperationResult> SetMoveOperationAsync(PtzMoveOperationInfo ptzInfo, CrossDomainCancelToken token);

        /// <summary>
        /// Synchronous twin of SetMoveOperationAsync that returns PtzMoveOperationResult directly.
        /// It is the only PTZ call with a synchronous form.
        /// </summary>
        PtzMoveOperationResult SetMoveOperation(PtzMoveOperationInfo ptzInfo, CrossDomainCancelToken token);

        /// <summary>
        /// Synchronizes speed
        /// </summary>
        Task<PtzSpeedResult> SetPtzSpeedAsync(PtzSpeedInfo ptzInfo, CrossDomainCancelToken token);

        #endregion

        #region IBaseVendorImpSettings

        /// <summary>
        /// Returns all settings information
        /// </summary>
        Task<SettingsInformationResult> GetSettingsIformationAsync(SettingsInformationInfo settingsInfo, CrossDomainCancelToken token);
        
        /// <summary>
        /// Sets incoming values in encoding base
        /// </summary>
        Task<SetSettingsInformationResult> SetSettingsIformationAsync(SetSettingsInformationInfo enodingSetSettingsInfo, CrossDomainCancelToken token);
        #endregion

        #region IBaseVendorDevicePlayBack

        /// <summary>
        /// Returns a Task despite the missing Async suffix. RtspInformationInfo and
        /// RtspInformationResult come from Base.VendorPartImp, unlike the other info and result
        /// types.
        /// </summary>
        Task<RtspInformationResult> GetRtspStreamLink(RtspInformationInfo rtspInformationInfo, CrossDomainCancelToken token);

        /// <summary>
        /// Takes only FindRecordInfo and the token; unlike IBaseDeviceRecords, no session argument
        /// appears at this level.
        /// </summary>
        Task<FindRecordResult> FindDeviceRecordsAsync(FindRecordInfo findRecordInfo, CrossDomainCancelToken token);

        /// <summary>
        /// This name matches IBaseDeviceRecords, whereas IBaseVendorImp calls the matching
        /// operation DeviceRecordExportStartAsync. The export observer is passed alongside the
        /// start info.
        /// </summary>
        Task<StartDeviceExportRecordResult> DeviceExportRecordStartAsync(StartDeviceExportRecordInfo downloadedInfo, IExportRecordStreamObserver streamObserver, CrossDomainCancelToken token);
        
        /// <summary>
        /// Unlike export start, no observer is passed; the call returns only a RecordRePackResult.
        /// </summary>
        Task<RecordRePackResult> DeviceRePackRecordAsync(DeviceRecordExporterInfo exporterInfo,
            CrossDomainCancelToken token);
        /// <summary>
        /// Starts online record playback with an IOnlineRecordStreamObserver; the later stop and
        /// speed calls do not receive the observer again.
        /// </summary>
        Task<StartDeviceOnlineRecordResult> DeviceOnlineRecordAsync(StartDeviceOnlineRecordInfo onlineInfo,
            IOnlineRecordStreamObserver streamObserver, CrossDomainCancelToken token);
        /// <summary>
        /// Stops online playback using only StopDeviceOnlineRecordInfo and the token.
        /// </summary>
        Task<StopDeviceOnlineRecordResult> DeviceOnlineRecordStopAsync(StopDeviceOnlineRecordInfo stopInfo,
            CrossDomainCancelToken token);
        /// <summary>
        /// Adjusts online playback speed from SpeedDeviceOnlineRecordInfo and returns a
        /// SpeedDeviceOnlineRecordResult.
        /// </summary>
        Task<SpeedDeviceOnlineRecordResult> DeviceOnlineRecordSpeedAsync(SpeedDeviceOnlineRecordInfo speedInfo,
            CrossDomainCancelToken token);
        #endregion
        #endregion
    }
}
