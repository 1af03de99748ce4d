using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.PluginCore.Base.DeviceRecords;
using GARVOLIX.PluginCore.Base.SessionAutorization;
using GARVOLIX.PluginCore.Base.SessionAutorization.Info;
using GARVOLIX.PluginCore.Base.SessionAutorization.Results;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Info.DeviceRecords;
using GARVOLIX.PluginCore.Results;
using GARVOLIX.PluginCore.Results.DeviceRecords;
using GARVOLIX.PluginCore.Results.DeviceRecords.Observers;

namespace GARVOLIX.PluginCore.Base.VendorPartImp
{
    /// <summary>
    /// The base vendor device record imp.
    /// </summary>
    public abstract class BaseVendorDeviceRecordImp<TA, TDS, TSID> : BaseVendorPartImp, IBaseVendorDeviceRecordImp<TSID>
        where TA : class, IBaseDeviceAutorization<TSID> where TDS : class, IBaseDeviceRecords<TSID>
    {
        #region Readonly & Static Fields

        /// <summary>
        ///     The device autorization.
        /// </summary>
        protected readonly TA _deviceAutorization;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseVendorDeviceRecordImp{TA,TDS,TSID}"/> class.
        /// </summary>
        /// <param name="deviceAutorization">The device autorization.</param>
        protected BaseVendorDeviceRecordImp( TA deviceAutorization)
        {
            // Only the authorization part is injected. The records implementation TDS is fetched
            // from the container on each call, so every call may get a different instance,
            // depending on how TDS is bound.
            _deviceAutorization = deviceAutorization;
        }

        #endregion

        #region DeviceRecords

        /// <summary>
        /// The find device records async.
        /// </summary>
        /// <param name="findRecordInfo">
        ///     The find record info.
        /// </param>
        /// <param name="token">
        ///     The token.
        /// </param>
        /// <returns>
        /// The <see cref="Task{T}"/>.
        /// </returns>
        public System.Threading.Tasks.Task<FindRecordResult> FindDeviceRecordsAsync(FindRecordInfo findRecordInfo, CancellationToken token)
        {
            // Searching needs a device-level session (null stream). The session is stopped again
            // once the search returns.
            var sessionInfo = new StartSessionInfo(findRecordInfo.DeviceInfo, null);
            // A cancelled token skips the continuation, so no search runs and no session stop is
            // issued from this path.
            return _deviceAutorization.StartAsync(sessionInfo, token).ContinueWith(task => ReadFindDeviceRecordResult(task, findRecordInfo, token), token);
        }

        /// <summary>
        /// The device record start async.
        /// </summary>
        /// <param name="downloadedInfo">
        /// The download info.
        /// </param>
        /// <param name="streamObserver">
        /// The stream observer.
        /// </param>
        /// <param name="token">
        /// The token.
        /// </param>
        /// <returns>
        /// The <see cref="Task{T}"/>.
        /// </returns>
        public System.Threading.Tasks.Task<StartDeviceExportRecordResult> DeviceExportRecordStartAsync(StartDeviceExportRecordInfo downloadedInfo, IExportRecordStreamObserver streamObserver, CancellationToken token)
        {
            var sessionInfo = new StartSessionInfo(downloadedInfo.DeviceInfo, null);
            return _deviceAutorization.StartAsync(sessionInfo, token).ContinueWith(task => ReadDeviceExportRecordStartResult(task, downloadedInfo, streamObserver, token), token);
        }

        /// <summary>
        /// The re pack record async.
        /// </summary>
        /// <param name="exporterInfo">
        /// The exporter info.
        /// </param>
        /// <param name="token">
        /// The token.
        /// </param>
        /// <returns>
        /// The <see cref="Task{T}"/>.
        /// </returns>
        public System.Threading.Tasks.Task<RecordRePackResult> RecordRePackRecordAsync(DeviceRecordExporterInfo exporterInfo, CancellationToken token)
        {
            // Repacking does not open a device session; it goes straight to the records
            // implementation.
            var deviceRecords = IoCPluginCore.Instance.Get<TDS>();
            return deviceRecords.RecordRePackRecordAsync(exporterInfo, token);
        }

        /// <summary>
        /// The device online record async.
        /// </summary>
        /// <param name="onlineInfo">
        /// The online info.
        /// </param>
        /// <param name="streamObserver">
        /// The stream observer.
        /// </param>
        /// <param name="token">
        /// The token.
        /// </param>
        /// <returns>
        /// The <see cref="Task{T}"/>.
        /// </returns>
        public System.Threading.Tasks.Task<StartDeviceOnlineRecordResult> DeviceOnlineRecordAsync(StartDeviceOnlineRecordInfo onlineInfo, IOnlineRecordStreamObserver streamObserver, CancellationToken token)
        {
            // Online playback opens a session and keeps it open. It is closed later via
            // DeviceOnlineRecordStopAsync or by the session cleanup, not by this call.
            var sessionInfo = new StartSessionInfo(onlineInfo.DeviceInfo, null);
            return _deviceAutorization.StartAsync(sessionInfo, token).ContinueWith(task => ReadDeviceOnlineRecordStartResult(task, onlineInfo, streamObserver, token), token);
        }

        /// <summary>
        /// The device online stop async.
        /// </summary>
        /// <param name="stopInfo">
        /// The stop info.
        /// </param>
        /// <param name="token">
        /// The token.
        /// </param>
        /// <returns>
        /// The <see cref="Task{T}"/>.
        /// </returns>
        public System.Threading.Tasks.Task<StopDeviceOnlineRecordResult> DeviceOnlineRecordStopAsync(StopDeviceOnlineRecordInfo stopInfo, CancellationToken token)
        {
            // Stopping playback uses no authorization call here; any session release is up to the
            // records implementation.
            var deviceRecords = IoCPluginCore.Instance.Get<TDS>();
            return deviceRecords.DeviceOnlineRecordStopAsync(stopInfo, token);
        }

        /// <summary>
        /// The device online speed async.
        /// </summary>
        /// <param name="speedInfo">
        /// The speed info.
        /// </param>
        /// <param name="token">
        /// The token.
        /// </param>
        /// <returns>
        /// The <see cref="Task{T}"/>.
        /// </returns>
        public System.Threading.Tasks.Task<SpeedDeviceOnlineRecordResult> DeviceOnlineRecordSpeedAsync(SpeedDeviceOnlineRecordInfo speedInfo, CancellationToken token)
        {
            var deviceRecords = IoCPluginCore.Instance.Get<TDS>();
            return deviceRecords.DeviceOnlineRecordSpeedAsync(speedInfo, token);
        }

        /// <summary>
        /// The read find device record result.
        /// </summary>
        /// <param name="sessionTask">
        /// The session task.
        /// </param>
        /// <param name="findRecordInfo">
        /// The find record info.
        /// </param>
        /// <param name="token">
        /// The token.
        /// </param>
        private FindRecordResult ReadFindDeviceRecordResult(Task<ISessionStartResult<TSID>> sessionTask, FindRecordInfo findRecordInfo, CancellationToken token)
        {
            var startSession = sessionTask.Result;
            var deviceInfo = startSession.SessionKey.DeviceInfo;
            var taskName = String.Format(PluginCoreResources.BaseVendorDeviceRecordImp_ReadFindDeviceRecordAsync,
                                            deviceInfo, findRecordInfo.ChannelNumber, findRecordInfo.Start, findRecordInfo.Stop);

            return ReadTemplateResult(taskName, sessionTask,
                                        sessTask =>
                                            {
                                                // The container is resolved inside the lambda, so
                                                // the lookup happens only after the session start
                                                // has been read.
                                                var deviceRecords = IoCPluginCore.Instance.Get<TDS>();
                                                // Result blocks the continuation thread until the
                                                // search ends, and it rethrows a fault as an
                                                // AggregateException.
                                                var findRecord = deviceRecords.FindDeviceRecordsAsync(sessTask, findRecordInfo, token).Result;
                                                // The session is stopped before the result is
                                                // checked, so it is released on both success and
                                                // failure. The stop is not awaited and may still be
                                                // running when this method returns.
                                                StopSession(findRecordInfo.DeviceInfo, token);
                                                if (!findRecord.ExecuteResult.IsSuccess)
                                                {
                                                    // Throwing hands the error to the failure branch of
                                                    // ReadTemplateResult, which returns an empty file
                                                    // list with that error.
                                                    throw new Exception(findRecord.ExecuteResult.Error);
                                                }

                                                // The session start result is merged into the search
                                                // result, so the caller sees both steps in a single
                                                // status.
                                                findRecord.ExecuteResult.AddResult(sessTask.ExecuteResult);
                                                return findRecord;
                                            },
                                        (sessTask, errorResult) => new FindRecordResult(findRecordInfo, new List<DeviceRecordFile>(), errorResult), token);
        }

        /// <summary>
        /// The read device export record start result.
        /// </summary>
        /// <param name="sessionTask">
        /// The session task.
        /// </param>
        /// <param name="downloadedInfo">
        /// The download info.
        /// </param>
        /// <param name="streamObserver">
        /// The stream observer.
        /// </param>
        /// <param name="token">
        /// The token.
        /// </param>
        private StartDeviceExportRecordResult ReadDeviceExportRecordStartResult(Task<ISessionStartResult<TSID>> sessionTask, StartDeviceExportRecordInfo downloadedInfo, IExportRecordStreamObserver streamObserver, CancellationToken token)
        {
            var startSession = sessionTask.Result;
            var deviceInfo = startSession.SessionKey.DeviceInfo;
            var taskName = String.Format(PluginCoreResources.BaseVendorDeviceRecordImp_DeviceRecordStartAsync,
                                            deviceInfo, downloadedInfo.ChannelNumber, downloadedInfo.Start, downloadedInfo.Stop);

            return ReadTemplateResult(taskName, sessionTask,
                                        sessTask =>
                                            {
                                                var deviceRecords = IoCPluginCore.Instance.Get<TDS>();
                                                // Result blocks until the export call ends; that
                                                // call receives the observer, so its data delivery
                                                // is up to the records implementation.
                                                var downloaded = deviceRecords.DeviceExportRecordStartAsync(sessTask, downloadedInfo, streamObserver, token).Result;
                                                // As with the search, the session stop is issued
                                                // before the success check, so a failed export still
                                                // releases the device session.
                                                StopSession(downloadedInfo.DeviceInfo, token);
                                                if (!downloaded.ExecuteResult.IsSuccess)
                                                {
                                                    // This is converted into a
                                                    // StartDeviceExportRecordResult that carries the
                                                    // error.
                                                    throw new Exception(downloaded.ExecuteResult.Error);
                                                }
                                                downloaded.ExecuteResult.AddResult(sessTask.ExecuteResult);
                                                return downloaded;
                                            },
                                        (sessTask, errorResult) => new StartDeviceExportRecordResult(downloadedInfo, errorResult), token);
        }

        /// <summary>
        /// The read device online record start result.
        /// </summary>
        /// <param name="sessionTask">
        /// The session task.
        /// </param>
        /// <param name="onlineInfo">
        /// The online info.
        /// </param>
        /// <param name="streamObserver">
        /// The stream observer.
        /// </param>
        /// <param name="token">
        /// The token.
        /// </param>
        private StartDeviceOnlineRecordResult ReadDeviceOnlineRecordStartResult(Task<ISessionStartResult<TSID>> sessionTask, StartDeviceOnlineRecordInfo onlineInfo, IOnlineRecordStreamObserver streamObserver, CancellationToken token)
        {
            var startSession = sessionTask.Result;
            var deviceInfo = startSession.SessionKey.DeviceInfo;
            var taskName = String.Format(PluginCoreResources.BaseVendorDeviceRecordImp_DeviceOnlineRecordStartAsync,
                                            deviceInfo, onlineInfo.ChannelNumber, onlineInfo.Start, onlineInfo.Stop);

            return ReadTemplateResult(taskName, sessionTask,
                                        sessTask =>
                                            {
                                                var deviceRecords = IoCPluginCore.Instance.Get<TDS>();
                                                // Unlike search and export, no StopSession follows:
                                                // playback needs the session to stay open after
                                                // start.
                                                var onlined = deviceRecords.DeviceOnlineRecordStartAsync(sessTask, onlineInfo, streamObserver, token).Result;
                                                if (!onlined.ExecuteResult.IsSuccess)
                                                {
                                                    // A failed start leaves the session open; releasing
                                                    // it is left to the session cleanup.
                                                    throw new Exception(onlined.ExecuteResult.Error);
                                                }
                                                // The start result is merged only on success; the
                                                // failure branch carries just the error result.
                                                onlined.ExecuteResult.AddResult(sessTask.ExecuteResult);
                                                return onlined;
                                            },
                                        (sessTask, errorResult) => new StartDeviceOnlineRecordResult(onlineInfo, errorResult), token);
        }

        #endregion

        #region Helpers
        /// <summary>
        /// The stop session.
        /// </summary>
        /// <param name="deviceInfo">
        /// The device info.
        /// </param>
        /// <param name="token">
        /// The token.
        /// </param>
        private void StopSession(DeviceInfo deviceInfo, CancellationToken token)
        {
            var stopSession = new StopSessionInfo(deviceInfo, null);
            // The authorization instance comes from the container, not from _deviceAutorization,
            // so it is a different object whenever TA is not bound as a single instance.
            var deviceAutorization = IoCPluginCore.Instance.Get<TA>();
            // The returned task is neither awaited nor observed, so a failed stop stays silent to
            // the caller. The shared token can cancel the stop as well.
            deviceAutorization.StopAsync(stopSession, token);
        }
        #endregion

        #region Implementation of IDisposable

        /// <summary>
        /// The dispose.
        /// </summary>
        public override void Dispose()
        {
        }
        #endregion
    }
}
