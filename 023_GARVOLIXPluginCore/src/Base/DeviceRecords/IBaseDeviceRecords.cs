/*
 * Declares the record operations of a vendor plugin: finding records, exporting them, repacking an
 * export, and online playback with stop and speed control. Find, export start and online start
 * take an ISessionStartResult<TSID>, and both starts also take an observer. Stop, speed and repack
 * take only their info object and the token. Export start and online start repeat the StartAsync
 * signatures of IBaseDeviceExportRecordStream and IBaseDeviceOnlineRecordStream.
 */
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.PluginCore.Base.SessionAutorization.Results;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Info.DeviceRecords;
using GARVOLIX.PluginCore.Results.DeviceRecords;
using GARVOLIX.PluginCore.Results.DeviceRecords.Observers;

namespace GARVOLIX.PluginCore.Base.DeviceRecords
{
    public interface IBaseDeviceRecords<TSID>
    {
        Task<FindRecordResult> FindDeviceRecordsAsync(ISessionStartResult<TSID> session, FindRecordInfo findRecordInfo, CancellationToken token);

        Task<StartDeviceExportRecordResult> DeviceExportRecordStartAsync(ISessionStartResult<TSID> session, StartDeviceExportRecordInfo downloadedInfo, IExportRecordStreamObserver streamObserver, CancellationToken token);
        Task<RecordRePackResult> RecordRePackRecordAsync(DeviceRecordExporterInfo exporterInfo,
            CancellationToken token);
        Task<StartDeviceOnlineRecordResult> DeviceOnlineRecordStartAsync(ISessionStartResult<TSID> session, StartDeviceOnlineRecordInfo onlineInfo,
            IOnlineRecordStreamObserver streamObserver, CancellationToken token);
        Task<StopDeviceOnlineRecordResult> DeviceOnlineRecordStopAsync(StopDeviceOnlineRecordInfo stopInfo,
            CancellationToken token);
        Task<SpeedDeviceOnlineRecordResult> DeviceOnlineRecordSpeedAsync(SpeedDeviceOnlineRecordInfo speedInfo,
            CancellationToken token);
    }
}
