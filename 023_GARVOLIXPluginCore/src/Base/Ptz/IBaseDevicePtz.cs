using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.PluginCore.Base.SessionAutorization.Results;
using GARVOLIX.PluginCore.Info.Ptz;
using GARVOLIX.PluginCore.Results.Ptz;

namespace GARVOLIX.PluginCore.Base.Ptz
{
    /// <summary>
    /// Interface PTZ
    /// </summary>
    public interface IBaseDevicePtz<TSID>
    {
        /// <summary>
        /// Synchronizes preset
        /// </summary>
        Task<PtzPresetResult> SetPtzPresetAsync(ISessionStartResult<TSID> session, PtzPresetInfo ptzInfo, CancellationToken token);
        
        /// <summary>
        /// Synchronizes tour
        /// </summary>
        Task<PtzTourResult> SetPtzTourAsync(ISessionStartResult<TSID> session, PtzTourInfo ptzInfo, CancellationToken token);

        /// <summary>
        /// Synchronizes line scan
        /// </summary>
        Task<PtzLineScanResult> SetPtzLineScanAsync(ISessionStartResult<TSID> session, PtzLineScanInfo ptzInfo, CancellationToken token);

        /// <summary>
        /// Lock ptz control operation
        /// </summary>
        Task<PtzMoveOperationResult> SetMoveOperationAsync(ISessionStartResult<TSID> session, PtzMoveOperationInfo ptzInfo, CancellationToken token);
        
        /// <summary>
        /// Lock ptz control operation
        /// </summary>
        PtzMoveOperationResult SetMoveOperation(ISessionStartResult<TSID> session, PtzMoveOperationInfo ptzInfo, CancellationToken token);
        /// <summary>
        /// Synchronizes speed
        /// </summary>
        Task<PtzSpeedResult> SetPtzSpeedAsync(ISessionStartResult<TSID> session, PtzSpeedInfo ptzInfo, CancellationToken token);
    }
}
