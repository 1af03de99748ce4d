using System.Threading;
using System.Threading.Tasks;

using GARVOLIX.PluginCore.Base.SessionAutorization.Results;
using GARVOLIX.PluginCore.Base.VendorPartImp;
using GARVOLIX.PluginCore.Info.Connect;
using GARVOLIX.PluginCore.Info.Settings;
using GARVOLIX.PluginCore.Info.Ptz;
using GARVOLIX.PluginCore.Results.DeviceInformation;
using GARVOLIX.PluginCore.Results.Ptz;
using GARVOLIX.PluginCore.Results.Settings;

namespace GARVOLIX.PluginCore.Base.Settings
{
    /// <summary>
    /// Интерфейс - описывает общие методы настроек.
    /// </summary>
    public interface IBaseDeviceSettings<TSID> : System.IDisposable
    {
        /// <summary>
        /// Метод - получения информации об устройстве.
        /// </summary>
        /// <param name="informationInfo">данные - информация об устройстве.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - информация об устройстве.</returns>
#if NET35
        System.Threading.Tasks.Task<DeviceInformationResult> GetDeviceInformationAsync(
#else // NET451
        Task<DeviceInformationResult> GetDeviceInformationAsync(
#endif     
            DeviceInformationInfo informationInfo, CancellationToken token);

        /// <summary>
        /// Метод - получения информации об устройстве.
        /// </summary>
        /// <param name="session">данные - открытая сессия авторизации.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - информация об устройстве.</returns>
#if NET35
        System.Threading.Tasks.Task<DeviceInformationResult> GetDeviceInformationAsync(
#else // NET451
        Task<DeviceInformationResult> GetDeviceInformationAsync(
#endif        
            ISessionStartResult<TSID> session, 
            CancellationToken token);

        /// <summary>
        /// Метод - запрос информации об PTZ.
        /// </summary>
        /// <param name="ptzInfo">информация - общий запрос.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>данные характеристик PTZ.</returns>
#if NET35
        System.Threading.Tasks.Task<PtzInformationResult> GetPtzInformationAsync(
#else // NET451
        Task<PtzInformationResult> GetPtzInformationAsync(
#endif     
            PtzInformationInfo ptzInfo, 
            CancellationToken token);

        /// <summary>
        /// Метод - запрос информации об PTZ.
        /// </summary>
        /// <param name="session">данные - открытая сессия авторизации.</param>      
        /// <param name="ptzInfo">информация - общий запрос.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>данные характеристик PTZ.</returns>
#if NET35
        System.Threading.Tasks.Task<PtzInformationResult> GetPtzInformationAsync(
#else // NET451
        Task<PtzInformationResult> GetPtzInformationAsync(
#endif     
            ISessionStartResult<TSID> session,
            PtzInformationInfo ptzInfo, 
            CancellationToken token);

        /// <summary>
        /// Метод - получения настроек в устройстве.
        /// </summary>
        /// <param name="informationInfo">данные - информация для запроса настроек.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - данные настроек.</returns>
#if NET35
        System.Threading.Tasks.Task<SettingsInformationResult> GetSettingsInformationAsync(
#else // NET451
        Task<SettingsInformationResult> GetSettingsInformationAsync(
#endif     
            SettingsInformationInfo informationInfo,
            CancellationToken token);

        /// <summary>
        /// Метод - получения настроек в устройстве.
        /// </summary>
        /// <param name="session">данные - открытая сессия авторизации.</param>
        /// <param name="settingsInfo">данные - информация для запроса настроек.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - данные настроек.</returns>
#if NET35
        System.Threading.Tasks.Task<SettingsInformationResult> GetSettingsInformationAsync(
#else // NET451
        Task<SettingsInformationResult> GetSettingsInformationAsync(
#endif     
            ISessionStartResult<TSID> session,
            SettingsInformationInfo settingsInfo, 
            CancellationToken token);

        /// <summary>
        /// Метод - записи настроек в устройстве.
        /// </summary>
        /// <param name="setSettingsInfo">информация - запрос записи настроек.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - записанные данные.</returns>
#if NET35
        System.Threading.Tasks.Task<SetSettingsInformationResult> SetSettingsInformationAsync(
#else // NET451
        Task<SetSettingsInformationResult> SetSettingsInformationAsync(
#endif     
            SetSettingsInformationInfo setSettingsInfo,
            CancellationToken token);

        /// <summary>
        /// Метод - записи настроек в устройстве.
        /// </summary>
        /// <param name="session">данные - открытая сессия авторизации.</param>
        /// <param name="setSettingsInfo">информация - запрос записи настроек.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - записанные данные.</returns>
#if NET35
        System.Threading.Tasks.Task<SetSettingsInformationResult> SetSettingsInformationAsync(
#else // NET451
        Task<SetSettingsInformationResult> SetSettingsInformationAsync(
#endif     
            ISessionStartResult<TSID> session, SetSettingsInformationInfo setSettingsInfo, 
            CancellationToken token);

        /// <summary>
        /// Метод - запрос rtsp ссылки потока.
        /// </summary>
        /// <param name="rtspInformationInfo">данные - параметры rtsp запроса устройства.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - информация о rtsp ссылке.</returns>
#if NET35
        System.Threading.Tasks.Task<VendorPartImp.RtspInformationResult> GetStreamRtspLinkAsync(
#else // NET451
        Task<VendorPartImp.RtspInformationResult> GetStreamRtspLinkAsync(
#endif     
            VendorPartImp.RtspInformationInfo rtspInformationInfo,
            CancellationToken token);

        /// <summary>
        /// Метод - запрос rtsp ссылки потока.
        /// </summary>
        /// <param name="session">данные - открытая сессия авторизации.</param>
        /// <param name="rtspInformationInfo">данные - параметры rtsp запроса устройства.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - информация о rtsp ссылке.</returns>
#if NET35
        System.Threading.Tasks.Task<VendorPartImp.RtspInformationResult> GetStreamRtspLinkAsync(
#else // NET451
        Task<VendorPartImp.RtspInformationResult> GetStreamRtspLinkAsync(
#endif     
            ISessionStartResult<TSID> session,
            VendorPartImp.RtspInformationInfo rtspInformationInfo,
            CancellationToken token);

        /// <summary>
        /// Метод - закрытия устройства.
        /// </summary>
        /// <param name="disposeInfo">информация - данные принудительного закрытия устройства.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - данные закрытия подключения.</returns>
#if NET35
        System.Threading.Tasks.Task<bool> DisposeDeviceAsync(
#else // NET451
        Task<bool> DisposeDeviceAsync(
#endif     
            DisposeDeviceInfo disposeInfo,
            CancellationToken token);

        /// <summary>
        /// Метод - принудительно закрыть клиент с сессией
        /// </summary>          
        /// <param name="sesionId">уникальный идентификатор сесии.</param>
        void AutoCloseSessionId(TSID sesionId);
    }
}
