#define NET451
using System.Threading;
using System.Threading.Tasks;

using GARVOLIX.PluginCore.Info.DeviceRecords;
using GARVOLIX.PluginCore.Results.DeviceRecords.Observers;
using GARVOLIX.PluginCore.Results.DeviceRecords;

namespace GARVOLIX.PluginCore.Base.VendorPartImp
{
    /// <summary>
    /// Интерфейс - описывает работу с архивом устройства.
    /// </summary>
    /// <typeparam name="TSID">тип уникального идентификатора сесии.</typeparam>
    public interface IBaseVendorDeviceRecordImp<TSID> : IBaseVendorPartImp
                                      , System.IDisposable
    {
        /// <summary>
        /// Метод - поиска видео архива устройства.
        /// </summary>
        /// <param name="findRecordInfo">информация - данные для поиска видео архива устройства.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - данные поиска видео архива устройства.</returns>
#if NET35
        System.Threading.Tasks.Task<FindRecordResult> FindDeviceRecordsAsync(
#else // NET451
        Task<FindRecordResult> FindDeviceRecordsAsync(
#endif     
            FindRecordInfo findRecordInfo, CancellationToken token);

        /// <summary>
        /// Метод - экспорт видео архива.
        /// </summary>
        /// <param name="downloadedInfo">информация - данные скачивания архива устройства.</param>
        /// <param name="streamObserver">сервис - подписки экспорта архива устройства.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - данные старта скачивания архива устройства.</returns>
#if NET35
        System.Threading.Tasks.Task<StartDeviceExportRecordResult> DeviceExportRecordStartAsync(
#else // NET451
        Task<StartDeviceExportRecordResult> DeviceExportRecordStartAsync(
#endif
            StartDeviceExportRecordInfo downloadedInfo,
            IExportRecordStreamObserver streamObserver,
            CancellationToken token);
   
        /// <summary>
        /// Метод - перемотка видео архива.
        /// </summary>
        /// <param name="exporterInfo">информация - данные перемотки видео архива устройства.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - данные перемотки файла экспорта устройства.</returns>
#if NET35
        System.Threading.Tasks.Task<RecordRePackResult> RecordRePackRecordAsync(
#else // NET451
        Task<RecordRePackResult> RecordRePackRecordAsync(
#endif
            DeviceRecordExporterInfo exporterInfo, CancellationToken token);

        /// <summary>
        /// Метод - запуск воспроизведения видео арива.
        /// </summary>
        /// <param name="onlineInfo">информация - данные запуска воспроизведения архива устройства.</param>
        /// <param name="streamObserver">сервис - подписки потока воспроизведения архива устройства.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - данные старта воспроизведения архива.</returns>
#if NET35
        System.Threading.Tasks.Task<StartDeviceOnlineRecordResult> DeviceOnlineRecordAsync(
#else // NET451
        Task<StartDeviceOnlineRecordResult> DeviceOnlineRecordAsync(
#endif     
            StartDeviceOnlineRecordInfo onlineInfo,
            IOnlineRecordStreamObserver streamObserver,
            CancellationToken token);
       
        /// <summary>
        /// Метод - остановка воспроизведения видео арива.
        /// </summary>
        /// <param name="stopInfo">информация - данные остановки воспроизведения архива устройства.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - данные остановки воспроизведения архива.</returns>
#if NET35
        System.Threading.Tasks.Task<StopDeviceOnlineRecordResult> DeviceOnlineRecordStopAsync(
#else // NET451
        Task<StopDeviceOnlineRecordResult> DeviceOnlineRecordStopAsync(
#endif     
            StopDeviceOnlineRecordInfo stopInfo,
            CancellationToken token);

        /// <summary>
        /// Метод - скорости воспроизведения видео арива.
        /// </summary>
        /// <param name="speedInfo">информация - данные скорости воспроизведения архива устройства.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - данные записи скорости архива.</returns>
#if NET35
        System.Threading.Tasks.Task<SpeedDeviceOnlineRecordResult> DeviceOnlineRecordSpeedAsync(
#else // NET451
        Task<SpeedDeviceOnlineRecordResult> DeviceOnlineRecordSpeedAsync(
#endif     
            SpeedDeviceOnlineRecordInfo speedInfo, CancellationToken token);
    }
}
