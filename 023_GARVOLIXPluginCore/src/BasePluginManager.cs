/*
 * Forwards every device, stream, PTZ, settings, alarm, search and record operation to a vendor
 * implementation resolved from an IoC container; only the cancellation token is changed on the
 * way. A static constructor loads an NLog configuration file found next to this assembly, and the
 * instance constructor hooks unhandled-exception logging and then builds the container through the
 * subclass's GetIoc. The container sits in the static IoCPluginCore.Instance, so it is shared by
 * the whole AppDomain, and VendorImp reads it again on each call. Deriving from MarshalByRefObject
 * with a null lifetime lease lets callers in another AppDomain use the manager through a proxy.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using NLog.Config;
using GARVOLIX.PluginCore.Base.VendorPartImp;
using GARVOLIX.PluginCore.Domains;
using GARVOLIX.PluginCore.Helpers;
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
    /// Base class for all plugins
    /// </summary>
    public abstract class BasePluginManager : MarshalByRefObject, IPluginManager, IDisposable
    {
        #region Logger
        /// <summary>
        /// One static logger is shared by every subclass and instance, and derived plugins log
        /// through it because it is protected.
        /// </summary>
        protected static Logger _logger = LogManager.GetCurrentClassLogger();

        static BasePluginManager()
        {
            // Finds the folder this assembly was loaded from, so the config file is looked up
            // beside the plugin DLL and not in the host's working directory.
            var assembly = Assembly.GetExecutingAssembly().Location;
            var dir = System.IO.Path.GetDirectoryName(assembly);
            var confFile = System.IO.Path.Combine(dir, "NLog.Release.config");

            // The file is applied only when no NLog configuration exists yet, so a configuration
            // already set by the host is kept. If the file is missing, nothing is configured here.
            if (!String.IsNullOrEmpty(confFile) && System.IO.File.Exists(confFile) && LogManager.Configuration == null)
                LogManager.Configuration = new XmlLoggingConfiguration(confFile);
        }
        #endregion

        protected BasePluginManager()
        {

            // Each constructed manager adds its own handler to the current AppDomain, so with two
            // instances an unhandled exception is logged twice.
            AppDomain.CurrentDomain.UnhandledException += Domain_UnhandledException;
            Initialization();
        }

        private void Domain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // The handler only logs the domain's friendly name and the exception text through a
            // resource format string; it does not mark the exception as handled or stop the
            // process from ending.
            var message = string.Format(PluginCoreResources.DomainUnhandledException, AppDomain.CurrentDomain.FriendlyName, e.ExceptionObject.ToString());
            _logger.Error(message);
        }

        #region Initializations

        /// <summary>
        /// Initialize injection container and vendor implementation
        /// </summary>
        public void Initialization()
        {
            // Order matters: the container must be stored and registered before
            // VendorImp.Initialization, because VendorImp resolves through IoCPluginCore.Instance.
            // Calling Initialization again, or constructing another manager, replaces the shared
            // container for the whole AppDomain.
            IoCPluginCore.Instance = GetIoc();
            IoCPluginCore.Instance.Register();
            // GetIoc runs from the base constructor, before any derived constructor body, so a
            // subclass's GetIoc can rely only on field initializers and static state.
            VendorImp.Initialization();
        }

        #endregion

        #region Preview

        public Task<StartDeviceAlarmListenResult> StartDeviceAlarmListen(StartDeviceAlarmListenInfo startInfo, CrossDomainCancelToken token)
        {
            // This method and every operation after it pass their arguments straight to the vendor
            // implementation, changing only the token through GetToken; results, tasks and
            // exceptions come unchanged from the vendor code.
            return VendorImp.StartDeviceAlarmListen(startInfo, GetToken(token));
        }

        public Task<StopDeviceAlarmListenResult> StopDeviceAlarmListen(StopDeviceAlarmListenInfo stopInfo, CrossDomainCancelToken token)
        {
            return VendorImp.StopDeviceAlarmListen(stopInfo, GetToken(token));
        }

        public Task<SubscribeAlarmListenResult> SubscribeAlarmListen(Action<EventDeviceAlarm> alarmAction, Action<EventDeviceError> alarmError, CrossDomainCancelToken token)
        {
            // The two callbacks are handed to the vendor, which decides when alarms and device
            // errors are reported through them.
            return VendorImp.SubscribeAlarmListen(alarmAction, alarmError, GetToken(token));
        }

        public Task<StartDeviceSearchResult> StartDeviceSearchs(StartDeviceSearchInfo startInfo, Action<IDeviceSearchResult> findDeviceAction, TimeSpan timeout, CrossDomainCancelToken token)
        {
            // The timeout and the per-device callback go to the vendor unchanged, so each found
            // device is reported through findDeviceAction as the vendor finds it.
            return VendorImp.StartDeviceSearchs(startInfo, findDeviceAction, timeout, GetToken(token));
        }

        #region Connect/Dispose

        public Task<ConnectToDeviceResult> ConnectToDeviceAsync(ConnectToDeviceInfo connectInfo, CrossDomainCancelToken token)
        {
            return VendorImp.ConnectToDeviceAsync(connectInfo, GetToken(token));
        }

        public ConnectToDeviceResult ConnectToDevice(ConnectToDeviceInfo connectInfo, CrossDomainCancelToken token)
        {
            // Synchronous counterpart of ConnectToDeviceAsync: the result is returned directly
            // instead of as a Task.
            return VendorImp.ConnectToDevice(connectInfo, GetToken(token));
        }

        public Task<ConnectToStreamResult> ConnectToStreamAsync(ConnectToStreamInfo connectInfo, CrossDomainCancelToken token)
        {
            return VendorImp.ConnectToStreamAsync(connectInfo, GetToken(token));
        }

        public Task<DisconnectFromDeviceResult> DisconnectFromDeviceAsync(DisconnectFromDeviceInfo disconnectInfo, CrossDomainCancelToken token)
        {
            return VendorImp.DisconnectFromDeviceAsync(disconnectInfo, GetToken(token));
        }

        public Task<DisconnectFromStreamResult> DisconnectFromStreamAsync(DisconnectFromStreamInfo disconnectInfo, CrossDomainCancelToken token)
        {
            return VendorImp.DisconnectFromStreamAsync(disconnectInfo, GetToken(token));
        }

        public Task<bool> ReconnectDeviceAsync(ConnectToDeviceInfo reconnectInfo, CrossDomainCancelToken token)
        {
            return VendorImp.ReconnectDeviceAsync(reconnectInfo, GetToken(token));
        }

        public Task<bool> ReconnectStreamAsync(ReconnectToStreamInfo reconnectInfo, CrossDomainCancelToken token)
        {
            return VendorImp.ReconnectStreamAsync(reconnectInfo, GetToken(token));
        }

        public Task<DeviceInformationResult> GetDeviceInformationAsync(DeviceInformationInfo informationInfo, CrossDomainCancelToken token)
        {
            return VendorImp.GetDeviceInformationAsync(informationInfo, GetToken(token));
        }

        public Task<DisposeDeviceResult> DisposeDeviceAsync(DisposeDeviceInfo disposeInfo, CrossDomainCancelToken token)
        {
            return VendorImp.DisposeDeviceAsync(disposeInfo, GetToken(token));
        }

        #endregion

        public Task<StartStreamResult> StartStreamAsync(StartStreamInfo streamInfo, IStreamObserver streamObserver, CrossDomainCancelToken token)
        {
            return VendorImp.StartStreamAsync(streamInfo, streamObserver, GetToken(token));
        }

        public StartStreamResult StartStream(StartStreamInfo streamInfo, IStreamObserver streamObserver, CrossDomainCancelToken token)
        {
            // Synchronous form of StartStreamAsync; the same observer is given to the vendor,
            // which uses it to deliver stream data.
            return VendorImp.StartStream(streamInfo, streamObserver, GetToken(token));
        }

        public Task<StopStreamResult> StopStreamAsync(StopStreamInfo streamInfo, IStreamObserver streamObserver, CrossDomainCancelToken token)
        {
            return VendorImp.StopStreamAsync(streamInfo, streamObserver, GetToken(token));
        }

        public StopStreamResult StopStream(StopStreamInfo streamInfo, IStreamObserver streamObserver, CrossDomainCancelToken token)
        {
            // Stopping takes the same observer object that was used to start the stream, so the
            // vendor can tell which subscription to end.
            return VendorImp.StopStream(streamInfo, streamObserver, GetToken(token));
        }

        public Task<CurrentStreamResult> GetCurrentStreamInformation(CurrentStreamInfo streamInfo, CrossDomainCancelToken token)
        {
            return VendorImp.GetCurrentStreamInformation(streamInfo, GetToken(token));
        }

        #endregion

        #region Work with PtzInformation

        public Task<PtzInformationResult> GetPtzInformationAsync(PtzInformationInfo ptzInfo, CrossDomainCancelToken token)
        {
            return VendorImp.GetPtzInformationAsync(ptzInfo, GetToken(token));
        }

        public Task<PtzPresetResult> SetPtzPresetAsync(PtzPresetInfo ptzInfo, CrossDomainCancelToken token)
        {
            return VendorImp.SetPtzPresetAsync(ptzInfo, GetToken(token));
        }

        public Task<PtzTourResult> SetPtzTourAsync(PtzTourInfo ptzInfo, CrossDomainCancelToken token)
        {
            return VendorImp.SetPtzTourAsync(ptzInfo, GetToken(token));
        }

        public Task<PtzLineScanResult> SetPtzLineScanAsync(PtzLineScanInfo ptzInfo, CrossDomainCancelToken token)
        {
            return VendorImp.SetPtzLineScanAsync(ptzInfo, GetToken(token));
        }

        public Task<PtzMoveOperationResult> SetMoveOperationAsync(PtzMoveOperationInfo ptzInfo, CrossDomainCancelToken token)
        {
            return VendorImp.SetMoveOperationAsync(ptzInfo, GetToken(token));
        }

        public PtzMoveOperationResult SetMoveOperation(PtzMoveOperationInfo ptzInfo, CrossDomainCancelToken token)
        {
            // Synchronous form of SetMoveOperationAsync, returning the vendor's result directly.
            return VendorImp.SetMoveOperation(ptzInfo, GetToken(token));
        }

        public Task<PtzSpeedResult> SetPtzSpeedAsync(PtzSpeedInfo ptzInfo, CrossDomainCancelToken token)
        {
            return VendorImp.SetPtzSpeedAsync(ptzInfo, GetToken(token));
        }

        public Task<RtspInformationResult> GetRtspStreamLink(RtspInformationInfo rtspInformationInfo, CrossDomainCancelToken token)
        {
            return VendorImp.GetRtspStreamLink(rtspInformationInfo, GetToken(token));
        }
        #endregion

        #region Device Settings

        public Task<SettingsInformationResult> GetSettingsIformationAsync(SettingsInformationInfo settingsInfo, CrossDomainCancelToken token)
        {
            return VendorImp.GetSettingsIformationAsync(settingsInfo, GetToken(token));
        }

        public Task<SetSettingsInformationResult> SetSettingsIformationAsync(SetSettingsInformationInfo enodingSetSettingsInfo, CrossDomainCancelToken token)
        {
            // The parameter name is kept as it stands; it carries the settings to write to the
            // device.
            return VendorImp.SetSettingsIformationAsync(enodingSetSettingsInfo, GetToken(token));
        }

        #endregion

        #region Records

        public Task<FindRecordResult> FindDeviceRecordsAsync(FindRecordInfo findRecordInfo, CrossDomainCancelToken token)
        {
            return VendorImp.FindDeviceRecordsAsync(findRecordInfo, GetToken(token));
        }

        public Task<StartDeviceExportRecordResult> DeviceExportRecordStartAsync(StartDeviceExportRecordInfo downloadedInfo, IExportRecordStreamObserver streamObserver, CrossDomainCancelToken token)
        {
            // The public name DeviceExportRecordStartAsync maps to the vendor member
            // DeviceRecordExportStartAsync, with the words in a different order.
            return VendorImp.DeviceRecordExportStartAsync(downloadedInfo, streamObserver, GetToken(token));
        }

        public Task<RecordRePackResult> DeviceRePackRecordAsync(DeviceRecordExporterInfo exporterInfo, CrossDomainCancelToken token)
        {
            return VendorImp.DeviceRePackRecordAsync(exporterInfo, GetToken(token));
        }

        public Task<StartDeviceOnlineRecordResult> DeviceOnlineRecordAsync(StartDeviceOnlineRecordInfo onlineInfo, IOnlineRecordStreamObserver streamObserver, CrossDomainCancelToken token)
        {
            // The observer receives the online record stream; stopping it and changing its speed
            // go through DeviceOnlineRecordStopAsync and DeviceOnlineRecordSpeedAsync below.
            return VendorImp.DeviceOnlineRecordAsync(onlineInfo, streamObserver, GetToken(token));
        }

        public Task<StopDeviceOnlineRecordResult> DeviceOnlineRecordStopAsync(StopDeviceOnlineRecordInfo stopInfo, CrossDomainCancelToken token)
        {
            return VendorImp.DeviceOnlineRecordStopAsync(stopInfo, GetToken(token));
        }

        public Task<SpeedDeviceOnlineRecordResult> DeviceOnlineRecordSpeedAsync(SpeedDeviceOnlineRecordInfo speedInfo, CrossDomainCancelToken token)
        {
            return VendorImp.DeviceOnlineRecordSpeedAsync(speedInfo, GetToken(token));
        }

        #endregion

        #region Abstract

        protected IBaseVendorImp VendorImp
        {
            // Resolved from the container on every access rather than cached in a field, so after
            // the shared container is replaced, later calls reach the new vendor implementation.
            get { return IoCPluginCore.Instance.Get<IBaseVendorImp>(); }
        }

        /// <summary>
        /// Subclasses supply the container that maps IBaseVendorImp to their vendor code;
        /// Initialization calls Register on it before any resolve.
        /// </summary>
        protected abstract IoCPluginCore GetIoc();

        #endregion
        public void Dispose()
        {
            // Disposal is forwarded to the vendor implementation; the unhandled-exception handler
            // and the shared container are left in place.
            VendorImp.Dispose();
        }

        /// <summary>
        /// "Cancel" token convertor
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        private CancellationToken GetToken(CrossDomainCancelToken token)
        {
            // A null token means no cancellation, so callers may pass null instead of building a
            // CrossDomainCancelToken.
            if (token == null)
                return CancellationToken.None;
            return token.Token;
        }


        /// <summary>
        /// Do not delete this code... If you want generate client you have add this code in the channel code! 
        /// </summary>
        /// <returns></returns>
        public override object InitializeLifetimeService()
        {
            // Returning null gives the remoting object an infinite lease, so a proxy held in
            // another AppDomain does not stop working after the default lease time passes.
            return null;
        }
    }
}
