/*
 * Declares the full operation set of one vendor implementation: alarm listening, device search,
 * device and stream connection, live streams, PTZ, settings and recorded media. Most operations
 * take an info object describing the request plus a CancellationToken and return a typed result
 * through a Task. ConnectToDevice, StartStream, StopStream and SetMoveOperation also have
 * synchronous forms. Unlike the per-feature interfaces such as IBaseDevicePtz and
 * IBaseDeviceRecords, no method here takes an ISessionStartResult. IPluginManager declares the
 * same operations with a CrossDomainCancelToken in place of the CancellationToken.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace GARVOLIX.PluginCore
{
    /// <summary>
    /// IVendorImp single element default interface
    /// </summary>
    public interface IBaseVendorImp : IDisposable
    {
        /// <summary>
        /// Takes no arguments and returns nothing, so a failure can only surface as an exception.
        /// </summary>
        void Initialization();

        #region IBaseVendorImpDeviceAlarm

        /// <summary>
        /// Alarm listen devices
        /// </summary>
        Task<Results.Alarm.StartDeviceAlarmListenResult> StartDeviceAlarmListen(
            Info.Alarm.StartDeviceAlarmListenInfo startInfo, CancellationToken token);

        /// <summary>
        /// Alarm listen devices disconnect
        /// </summary>
        Task<Results.Alarm.StopDeviceAlarmListenResult> StopDeviceAlarmListen(
            Info.Alarm.StopDeviceAlarmListenInfo stopInfo, CancellationToken token);

        /// <summary>
        /// Subscribe Alarm event listen devices
        /// </summary>
        Task<Results.Alarm.SubscribeAlarmListenResult> SubscribeAlarmListen(
            Action<Results.Alarm.Actions.EventDeviceAlarm> alarmAction,
            Action<Results.Alarm.Actions.EventDeviceError> alarmError,
            CancellationToken token);

        #endregion

        #region IBaseVendorImpDeviceSearch

        /// <summary>
        /// Search devices
        /// </summary>
        Task<Results.DeviceSearch.StartDeviceSearchResult> StartDeviceSearchs(Info.DeviceSearch.StartDeviceSearchInfo startInfo,
            Action<Results.DeviceSearch.IDeviceSearchResult> findDeviceAction,
            TimeSpan timeout, CancellationToken token);
        #endregion

        #region IBaseVendorImpDeviceConnect

        /// <summary>
        /// Connect to device
        /// </summary>
        Task<Results.Connect.ConnectToDeviceResult> ConnectToDeviceAsync(Info.Connect.ConnectToDeviceInfo connectInfo,
            CancellationToken token);

        /// <summary>
        /// Connect to Device
        /// </summary>
        Results.Connect.ConnectToDeviceResult ConnectToDevice(Info.Connect.ConnectToDeviceInfo connectInfo,
            CancellationToken token);

        /// <summary>
        /// Connect to Stream
        /// </summary>
        Task<Results.Connect.ConnectToStreamResult> ConnectToStreamAsync(Info.Connect.ConnectToStreamInfo connectInfo,
            CancellationToken token);

        /// <summary>
        /// Device disconnect
        /// </summary>
        Task<Results.Connect.DisconnectFromDeviceResult> DisconnectFromDeviceAsync(
            Info.Connect.DisconnectFromDeviceInfo disconnectInfo, CancellationToken token);

        /// <summary>
        /// Stream disconnect
        /// </summary>
        Task<Results.Connect.DisconnectFromStreamResult> DisconnectFromStreamAsync(
            Info.Connect.DisconnectFromStreamInfo disconnectInfo, CancellationToken token);

        /// <summary>
        /// Reconnect to device 
        /// </summary>
        Task<bool> ReconnectDeviceAsync(Info.Connect.ConnectToDeviceInfo reconnectInfo,
            CancellationToken token);

        /// <summary>
        /// Reconnect to stream
        /// </summary>
        Task<bool> ReconnectStreamAsync(Info.Connect.ReconnectToStreamInfo reconnectInfo,
            CancellationToken token);

        /// <summary>
        /// Get device information
        /// </summary>
        Task<Results.DeviceInformation.DeviceInformationResult> GetDeviceInformationAsync(
            Info.Settings.DeviceInformationInfo informationInfo, CancellationToken token);

        /// <summary>
        /// Acts on one device described by DisposeDeviceInfo and reports a DisposeDeviceResult.
        /// IBaseDeviceAlarm.DisposeDeviceAsync takes the same info type but reports only a bool.
        /// This call is separate from the Dispose inherited through IDisposable, which takes no
        /// device.
        /// </summary>
        Task<Results.DisposeDeviceResult> DisposeDeviceAsync(Info.Connect.DisposeDeviceInfo disposeInfo,
            CancellationToken token);

        #endregion

        #region IBaseVendorImpDeviceStreamHolders

        /// <summary>
        /// Runs video stream
        /// </summary>
        Task<Results.Streams.StartStreamResult> StartStreamAsync(Info.Streams.StartStreamInfo streamInfo,
            Info.Streams.Observers.IStreamObserver streamObserver, CancellationToken token);
        /// <summary>
        /// Synchronous form of StartStreamAsync with identical parameters. The caller gets the
        /// StartStreamResult as the return value rather than through a Task.
        /// </summary>
        Results.Streams.StartStreamResult StartStream(Info.Streams.StartStreamInfo streamInfo,
            Info.Streams.Observers.IStreamObserver streamObserver, CancellationToken token);

        /// <summary>
        /// Stops video stream
        /// </summary>
        Task<Results.Streams.StopStreamResult> StopStreamAsync(Info.Streams.StopStreamInfo streamInfo,
            Info.Streams.Observers.IStreamObserver streamObserver, CancellationToken token);
        /// <summary>
        /// Synchronous form of StopStreamAsync. Like both start calls, both stop calls take an
        /// IStreamObserver alongside the StopStreamInfo.
        /// </summary>
        Results.Streams.StopStreamResult StopStream(Info.Streams.StopStreamInfo streamInfo,
            Info.Streams.Observers.IStreamObserver streamObserver, CancellationToken token);

        /// <summary>
        /// Get current video streams
        /// </summary>
        Task<Results.Streams.CurrentStreamResult> GetCurrentStreamInformation(Info.Streams.CurrentStreamInfo streamInfo, CancellationToken token);

        #endregion

        #region IBaseVendorDevicePtz

        /// <summary>
        /// Get all device Ptz
        /// </summary>
        Task<Results.Ptz.PtzInformationResult> GetPtzInformationAsync(Info.Ptz.PtzInformationInfo ptzInfo,
            CancellationToken token);

        /// <summary>
        /// Synchronizes preset
        /// </summary>
        Task<Results.Ptz.PtzPresetResult> SetPtzPresetAsync(Info.Ptz.PtzPresetInfo ptzInfo, CancellationToken token);

        /// <summary>
        /// Synchronizes tour
        /// </summary>
        Task<Results.Ptz.PtzTourResult> SetPtzTourAsync(Info.Ptz.PtzTourInfo ptzInfo, CancellationToken token);

        /// <summary>
        /// Synchronizes line scan
        /// </summary>
        Task<Results.Ptz.PtzLineScanResult> SetPtzLineScanAsync(Info.Ptz.PtzLineScanInfo ptzInfo, CancellationToken token);

        /// <summary>
        /// Lock ptz control operation
        /// </summary>
        Task<Results.Ptz.PtzMoveOperationResult> SetMoveOperationAsync(Info.Ptz.PtzMoveOperationInfo ptzInfo,
            CancellationToken token);
        /// <summary>
        /// Synchronous form of SetMoveOperationAsync that returns PtzMoveOperationResult directly.
        /// IBaseDevicePtz declares the same pair, but with an ISessionStartResult&lt;TSID&gt; as
        /// the first argument.
        /// </summary>
        Results.Ptz.PtzMoveOperationResult SetMoveOperation(Info.Ptz.PtzMoveOperationInfo ptzInfo,
            CancellationToken token);
        /// <summary>
        /// Synchronizes speed
        /// </summary>
        Task<Results.Ptz.PtzSpeedResult> SetPtzSpeedAsync(Info.Ptz.PtzSpeedInfo ptzInfo, CancellationToken token);
        #endregion

        #region IBaseVendorImpSettings

        /// <summary>
        /// Returns all encoding information
        /// </summary>
        Task<Results.Settings.SettingsInformationResult> GetSettingsIformationAsync(Info.Settings.SettingsInformationInfo settingsInfo, CancellationToken token);
        
        /// <summary>
        /// Sets incoming values in encoding base 
        /// </summary>
        Task<Results.Settings.SetSettingsInformationResult> SetSettingsIformationAsync(Info.Settings.SetSettingsInformationInfo enodingSetSettingsInfo, CancellationToken token);
        #endregion

        #region IBaseVendorDeviceRecords

        /// <summary>
        /// Returns a Task despite the missing Async suffix. Its info and result types come from
        /// Base.VendorPartImp rather than from the Info and Results namespaces used elsewhere.
        /// </summary>
        Task<Base.VendorPartImp.RtspInformationResult> GetRtspStreamLink(Base.VendorPartImp.RtspInformationInfo rtspInformationInfo, CancellationToken token);

        /// <summary>
        /// Counterpart of IBaseDeviceRecords.FindDeviceRecordsAsync without the session argument,
        /// so FindRecordInfo alone carries the search request.
        /// </summary>
        Task<Results.DeviceRecords.FindRecordResult> FindDeviceRecordsAsync(Info.DeviceRecords.FindRecordInfo findRecordInfo, CancellationToken token);

        /// <summary>
        /// Named DeviceRecordExportStartAsync here, but DeviceExportRecordStartAsync in
        /// IPluginManager and IBaseDeviceRecords, so a search by one name misses the other.
        /// </summary>
        Task<Results.DeviceRecords.StartDeviceExportRecordResult> DeviceRecordExportStartAsync(
            Info.DeviceRecords.StartDeviceExportRecordInfo downloadedInfo, Results.DeviceRecords.Observers.IExportRecordStreamObserver streamObserver, CancellationToken token);

        /// <summary>
        /// Takes only DeviceRecordExporterInfo, with no session or observer, and returns a
        /// RecordRePackResult. IBaseDeviceRecords names the matching call RecordRePackRecordAsync.
        /// </summary>
        Task<Results.DeviceRecords.RecordRePackResult> DeviceRePackRecordAsync(
            Info.DeviceRecords.DeviceRecordExporterInfo exporterInfo, CancellationToken token);
        /// <summary>
        /// Starts online record playback; the matching IBaseDeviceRecords call is
        /// DeviceOnlineRecordStartAsync. The IOnlineRecordStreamObserver given here is not passed
        /// to the stop or speed calls.
        /// </summary>
        Task<Results.DeviceRecords.StartDeviceOnlineRecordResult> DeviceOnlineRecordAsync(
            Info.DeviceRecords.StartDeviceOnlineRecordInfo onlineInfo, Results.DeviceRecords.Observers.IOnlineRecordStreamObserver streamObserver, CancellationToken token);

        /// <summary>
        /// StopDeviceOnlineRecordInfo is the only argument that identifies what to stop.
        /// </summary>
        Task<Results.DeviceRecords.StopDeviceOnlineRecordResult> DeviceOnlineRecordStopAsync(
            Info.DeviceRecords.StopDeviceOnlineRecordInfo stopInfo, CancellationToken token);

        /// <summary>
        /// Like stop, takes neither an observer nor a session, only SpeedDeviceOnlineRecordInfo and
        /// the token.
        /// </summary>
        Task<Results.DeviceRecords.SpeedDeviceOnlineRecordResult> DeviceOnlineRecordSpeedAsync(
            Info.DeviceRecords.SpeedDeviceOnlineRecordInfo speedInfo, CancellationToken token);
        #endregion
    }
}
