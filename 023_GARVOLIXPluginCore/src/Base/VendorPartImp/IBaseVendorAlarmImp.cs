using System;
using System.Threading;
using System.Threading.Tasks;

using GARVOLIX.PluginCore.Info.Connect;
using GARVOLIX.PluginCore.Info.Alarm;
using GARVOLIX.PluginCore.Results.Alarm;
using GARVOLIX.PluginCore.Results.Alarm.Actions;

namespace GARVOLIX.PluginCore.Base.VendorPartImp
{
    /// <summary>
    /// Интерфейс - базовое взаимодействие с тревожными уведомлениями от устройства.
    /// </summary>
    public interface IBaseVendorAlarmImp<TSID> : IBaseVendorPartImp
                                 , System.IDisposable
    {
        /// <summary>
        /// Метод - инициализация библиотеки тревог.
        /// </summary>
        void Initialization();

        /// <summary>
        /// Метод - старт подписки слушателя тревог устройства.
        /// </summary>
        /// <param name="token">токен отмены операции.</param>
        /// <param name="startInfo">информация - старт слушателя тревог.</param>
        /// <returns>результат - данные старта слушателя тревог.</returns>
#if NET35
        System.Threading.Tasks.Task<StartDeviceAlarmListenResult> StartDeviceAlarmListen(
#else // NET451
        Task<StartDeviceAlarmListenResult> StartDeviceAlarmListen(
#endif
            StartDeviceAlarmListenInfo startInfo, CancellationToken token);

        /// <summary>
        /// Метод - остановки подписки слушателя тревог устройства.
        /// </summary>
        /// <param name="token">токен отмены операции.</param>
        /// <param name="stopInfo">информация - остановки слушателя тревог.</param>
        /// <returns>информация - данные остановки слушателя тревог.</returns>
#if NET35
        System.Threading.Tasks.Task<StopDeviceAlarmListenResult> StopDeviceAlarmListen(
#else // NET451
        Task<StopDeviceAlarmListenResult> StopDeviceAlarmListen(
#endif
            StopDeviceAlarmListenInfo stopInfo, CancellationToken token);

        /// <summary>
        /// Метод - установки подписки слушателя тревог устройства.
        /// </summary>
        /// <param name="alarmAction">действие - уведомление от устройства тревоге.</param>
        /// <param name="alarmError">действие - уведомление от устройства об ошибки тревоги.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>информация - данные установки слушателя на тревоги.</returns>
#if NET35
        System.Threading.Tasks.Task<SubscribeAlarmListenResult> SubscribeAlarmListen(
#else // NET451
        Task<SubscribeAlarmListenResult> SubscribeAlarmListen(
#endif     
            Action<EventDeviceAlarm> alarmAction, 
            Action<EventDeviceError> alarmError,
            CancellationToken token);

        /// <summary>
        /// Метод - закрытия подключения устройства.
        /// </summary>
        /// <param name="disposeInfo">информация - данные принудительного закрытия устройства.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - статус закрытия устройства.</returns>
#if NET35
        System.Threading.Tasks.Task<bool> DisposeDeviceAsync(
#else // NET451
        Task<bool> DisposeDeviceAsync(
#endif
            DisposeDeviceInfo disposeInfo, CancellationToken token);

        /// <summary>
        /// Метод - закрыть принудительно клиент по идентификатору сессии
        /// </summary>
        /// <param name="sesionId">уникальный идентификатор сесии.</param>
        void AutoCloseSessionId(TSID sesionId);
    }
}
