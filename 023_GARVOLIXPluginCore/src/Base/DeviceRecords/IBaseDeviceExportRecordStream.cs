using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.PluginCore.Base.SessionAutorization.Results;
using GARVOLIX.PluginCore.Info.DeviceRecords;
using GARVOLIX.PluginCore.Results.DeviceRecords;
using GARVOLIX.PluginCore.Results.DeviceRecords.Observers;

namespace GARVOLIX.PluginCore.Base.DeviceRecords
{
    /// <summary>
    /// Device export stream interface for vendor
    /// </summary>
    public interface IBaseDeviceExportRecordStream<TSID>
    {
        /// <summary>
        /// Start export device records
        /// </summary>
        Task<StartDeviceExportRecordResult> StartAsync(ISessionStartResult<TSID> session, StartDeviceExportRecordInfo downloadedInfo, IExportRecordStreamObserver streamObserver, CancellationToken token);
    }
}
