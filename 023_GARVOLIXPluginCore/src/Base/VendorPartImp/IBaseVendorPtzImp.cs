#define NET451
using System.Threading;
using System.Threading.Tasks;

using GARVOLIX.PluginCore.Info.Ptz;
using GARVOLIX.PluginCore.Results.Ptz;

namespace GARVOLIX.PluginCore.Base.VendorPartImp
{
    /// <summary>
    /// Интерфейс - описывает базовое управление PTZ.
    /// </summary>
    public interface IBaseVendorPtzImp : IBaseVendorPartImp
                              , System.IDisposable
    {
        /// <summary>
        /// Метод - смена пресета.
        /// </summary>
        /// <param name="ptzInfo">информация - данные пресета.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - данные PTZ.</returns>
#if NET35
        System.Threading.Tasks.Task<PtzPresetResult> SetPtzPresetAsync(
#else // NET451
        Task<PtzPresetResult> SetPtzPresetAsync(
#endif
            PtzPresetInfo ptzInfo, CancellationToken token);

        /// <summary>
        /// Метод - запуск слежения.
        /// </summary>
        /// <param name="ptzInfo">информация - данные слежения.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - данные PTZ.</returns>
#if NET35
        System.Threading.Tasks.Task<PtzTourResult> SetPtzTourAsync(
#else // NET451
        Task<PtzTourResult> SetPtzTourAsync(
#endif
            PtzTourInfo ptzInfo, CancellationToken token);

        /// <summary>
        /// Метод - запуск сканирования.
        /// </summary>
        /// <param name="ptzInfo">информация - данные сканирования.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - данные PTZ.</returns>
#if NET35
        System.Threading.Tasks.Task<PtzLineScanResult> SetPtzLineScanAsync(
#else // NET451
        Task<PtzLineScanResult> SetPtzLineScanAsync(
#endif
            PtzLineScanInfo ptzInfo, CancellationToken token);

        /// <summary>
        /// Метод - управление PTZ.
        /// </summary>
        /// <param name="ptzInfo">информация - данные PTZ.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - данные операции PTZ.</returns>
#if NET35
        System.Threading.Tasks.Task<PtzMoveOperationResult> SetMoveOperationAsync(
#else // NET451
        Task<PtzMoveOperationResult> SetMoveOperationAsync(
#endif
            PtzMoveOperationInfo ptzInfo, CancellationToken token);

        /// <summary>
        /// Метод - управление PTZ.
        /// </summary>
        /// <param name="ptzInfo">информация - данные PTZ.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - данные операции PTZ.</returns>
        PtzMoveOperationResult SetMoveOperation(
            PtzMoveOperationInfo ptzInfo, CancellationToken token);

        /// <summary>
        /// Метод - установка скорости управления PTZ.
        /// </summary>
        /// <param name="ptzInfo">информация - данные PTZ.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - данные установки скорости PTZ.</returns>
#if NET35
        System.Threading.Tasks.Task<PtzSpeedResult> SetPtzSpeedAsync(
#else // NET451
        Task<PtzSpeedResult> SetPtzSpeedAsync(
#endif
            PtzSpeedInfo ptzInfo, CancellationToken token);
    }
}
