using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.PluginCore.Base.SessionAutorization.Results;
using GARVOLIX.PluginCore.Info.DeviceRecords;
using GARVOLIX.PluginCore.Results.DeviceRecords;
using GARVOLIX.PluginCore.Results.DeviceRecords.Observers;

namespace GARVOLIX.PluginCore.Base.DeviceRecords
{
    /// <summary>
    /// Device online stream interface for vendor
    /// </summary>
    public interface IBaseDeviceOnlineRecordStream<TSID>
    {
        /// <summary>
        /// Start export device records
        /// </summary>
        Task<StartDeviceOnlineRecordResult> StartAsync(ISessionStartResult<TSID> session, StartDeviceOnlineRecordInfo downloadedInfo, IOnlineRecordStreamObserver streamObserver, CancellationToken token);


        /// <summary>
        /// Stop device online records
        /// </summary>
        Task<StopDeviceOnlineRecordResult> StopAsync(StopDeviceOnlineRecordInfo stopInfo, CancellationToken token);

        /// <summary>
        /// Speed control device online records
        /// </summary>
        Task<SpeedDeviceOnlineRecordResult> SpeedAsync(SpeedDeviceOnlineRecordInfo speedInfo, CancellationToken token);
    }
}
