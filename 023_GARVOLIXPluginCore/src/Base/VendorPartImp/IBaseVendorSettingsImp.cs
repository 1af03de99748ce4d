using System.Threading;
using System.Threading.Tasks;

using GARVOLIX.PluginCore.Info.Connect;
using GARVOLIX.PluginCore.Info.Settings;
using GARVOLIX.PluginCore.Info.Ptz;
using GARVOLIX.PluginCore.Results.DeviceInformation;
using GARVOLIX.PluginCore.Results.Ptz;
using GARVOLIX.PluginCore.Results.Settings;

namespace GARVOLIX.PluginCore.Base.VendorPartImp
{
    /// <summary>
    /// Интерфейс - описывает базовые взаимодействия с настройками устройств.
    /// </summary>
    /// <typeparam name="TSID">тип уникального идентификатора сесии.</typeparam>
    public interface IBaseVendorSettingsImp<TSID> : IBaseVendorPartImp
                                      , System.IDisposable
    {
        /// <summary>
        /// Метод - получения информации об устройстве.
        /// </summary>
        /// <param name="informationInfo">данные - информация для выборки информации об устройстве.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - информация об устройстве.</returns>
#if NET35
        System.Threading.Tasks.Task<DeviceInformationResult> GetDeviceInformationAsync(
#else // NET451
        Task<DeviceInformationResult> GetDeviceInformationAsync(
#endif
            DeviceInformationInfo informationInfo, CancellationToken token);

        /// <summary>
        /// Метод - получения информации об характеристиках PTZ.
        /// </summary>
        /// <param name="ptzInformation">данные - информация для выборки информации об характеристиках PTZ.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - информация об характеристики PTZ.</returns>
#if NET35
        System.Threading.Tasks.Task<PtzInformationResult> GetPtzInformation(
#else // NET451
        Task<PtzInformationResult> GetPtzInformation(
#endif
            PtzInformationInfo ptzInformation, CancellationToken token);

        /// <summary>
        /// Метод - получения настроек в устройстве.
        /// </summary>
        /// <param name="settingsInfo">данные - информация для запроса настроек.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - данные настроек.</returns>
#if NET35
        System.Threading.Tasks.Task<SettingsInformationResult> GetSettingsIformationAsync(
#else // NET451
        Task<SettingsInformationResult> GetSettingsIformationAsync(
#endif
            SettingsInformationInfo settingsInfo, CancellationToken token);

        /// <summary>
        /// Метод - записи настроек в устройстве.
        /// </summary>
        /// <param name="setSettingsInfo">данные - информация для записи настроек.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - записанные данные.</returns>
#if NET35
        System.Threading.Tasks.Task<SetSettingsInformationResult> SetSettingsIformationAsync(
#else // NET451
        Task<SetSettingsInformationResult> SetSettingsIformationAsync(
#endif
            SetSettingsInformationInfo setSettingsInfo, CancellationToken token);

        /// <summary>
        /// Метод - запрос rtsp ссылки потока.
        /// </summary>
        /// <param name="rtspInformationInfo">данные запроса устройства.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - информация о rtsp ссылке.</returns>
#if NET35
        System.Threading.Tasks.Task<RtspInformationResult> GetStreamRtspLinkAsync(
#else // NET451
        Task<RtspInformationResult> GetStreamRtspLinkAsync(
#endif
            RtspInformationInfo rtspInformationInfo,
            CancellationToken token);

        /// <summary>
        /// Метод - закрытия подключения устройства.
        /// </summary>
        /// <param name="disposeInfo">информация - данные принудительного закрытия устройства.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - данные закрытия подключения.</returns>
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
