/*
 * Covers device record search, export, repack and online playback for ONVIF devices, and every
 * method here throws NotImplementedException at once. No Task is ever returned, so the exception
 * comes out of the call itself rather than out of an await on its result.
 */
using System.Threading;
using System.Threading.Tasks;

using GARVOLIX.Plugin5.Onvif.Interfaces;
using GARVOLIX.PluginCore.Base.DeviceRecords;
using GARVOLIX.PluginCore.Base.SessionAutorization.Results;
using GARVOLIX.PluginCore.Info.DeviceRecords;
using GARVOLIX.PluginCore.Results.DeviceRecords;
using GARVOLIX.PluginCore.Results.DeviceRecords.Observers;

namespace GARVOLIX.Plugin5.Onvif.DeviceRecords
{
    internal sealed class OnvifDeviceRecords : IOnvifDeviceRecords
    {
        /// <summary>
        /// The throw happens before any Task exists, so a caller that starts the operation and
        /// awaits it later fails at the start, not at the await.
        /// </summary>
        public Task<FindRecordResult> FindDeviceRecordsAsync(ISessionStartResult<string> session, FindRecordInfo findRecordInfo, CancellationToken token)
        {
            throw new System.NotImplementedException();
        }

        public Task<StartDeviceExportRecordResult> DeviceExportRecordStartAsync(ISessionStartResult<string> session, StartDeviceExportRecordInfo downloadedInfo, IExportRecordStreamObserver streamObserver, CancellationToken token)
        {
            throw new System.NotImplementedException();
        }

        public Task<RecordRePackResult> RecordRePackRecordAsync(DeviceRecordExporterInfo exporterInfo, CancellationToken token)
        {
            throw new System.NotImplementedException();
        }

        public Task<StartDeviceOnlineRecordResult> DeviceOnlineRecordStartAsync(ISessionStartResult<string> session, StartDeviceOnlineRecordInfo onlineInfo, IOnlineRecordStreamObserver streamObserver, CancellationToken token)
        {
            throw new System.NotImplementedException();
        }

        public Task<StopDeviceOnlineRecordResult> DeviceOnlineRecordStopAsync(StopDeviceOnlineRecordInfo stopInfo, CancellationToken token)
        {
            throw new System.NotImplementedException();
        }

        public Task<SpeedDeviceOnlineRecordResult> DeviceOnlineRecordSpeedAsync(SpeedDeviceOnlineRecordInfo speedInfo, CancellationToken token)
        {
            throw new System.NotImplementedException();
        }
    }
}
