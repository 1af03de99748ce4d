using System;
using System.Threading;
using System.Threading.Tasks;

using GARVOLIX.PluginCore.Info.DeviceSearch;
using GARVOLIX.PluginCore.Results.DeviceSearch;

namespace GARVOLIX.PluginCore.Base.VendorPartImp
{
    /// <summary>
    /// Интерфейс - описывает базовое взаимодействия поиска устройств.
    /// </summary>
    public interface IBaseVendorSearchDeviceImp : IBaseVendorPartImp
                                  , System.IDisposable
    {
        /// <summary>
        /// Метод - запуск поиска устройств.
        /// </summary>
        /// <param name="findDeviceAction">действия при нахождении устройств.</param>
        /// <param name="startInfo">информация - данные для поиска.</param>
        /// <param name="timeout">таймаут.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - информация об операции устройств.</returns>
#if NET35
        System.Threading.Tasks.Task<StartDeviceSearchResult> StartDeviceSearchs(
#else // NET451
        Task<StartDeviceSearchResult> StartDeviceSearchs(
#endif
            StartDeviceSearchInfo startInfo, Action<IDeviceSearchResult> findDeviceAction,
            TimeSpan timeout, CancellationToken token);
    }
}
