using System;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.PluginCore.Base.DeviceSearch;
using GARVOLIX.PluginCore.Info.DeviceSearch;
using GARVOLIX.PluginCore.Results.DeviceSearch;

namespace GARVOLIX.PluginCore.Base.VendorPartImp
{
    /// <summary>
    /// Базовый класс имплементации поиска устройства
    /// </summary>
    /// <typeparam name="TDeviceSearch">Тип компонента поиска устройства</typeparam>
    public class BaseVendorSearchDeviceImp<TDeviceSearch> : BaseVendorPartImp, IBaseVendorSearchDeviceImp
        where TDeviceSearch : IBaseDeviceSearch
    {
        /// <summary>
        /// Компонент поиска устройства
        /// </summary>
        protected readonly TDeviceSearch _deviceSearch;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="deviceSearch">компонент поиска устройства устройства</param>
        protected BaseVendorSearchDeviceImp(TDeviceSearch deviceSearch)
        {
            _deviceSearch = deviceSearch;
        }

        /// <summary>
        /// Запустить поиск
        /// </summary>
        /// <param name="startInfo">Информация запуска поиска устройства</param>
        /// <param name="findDeviceAction">Действие для наити устройство</param>
        /// <param name="timeout">Таймаут</param>
        /// <param name="token">Токен отмены</param>
        /// <returns>Результат операции</returns>
        public Task<StartDeviceSearchResult> StartDeviceSearchs(StartDeviceSearchInfo startInfo, Action<IDeviceSearchResult> findDeviceAction, TimeSpan timeout, CancellationToken token)
        {
            // Hands the search straight to the component; findDeviceAction may be called once per
            // device found, and timeout and token are handled by the component.
            return _deviceSearch.Start(startInfo, findDeviceAction, timeout, token);
        }

        public override void Dispose()
        {
        }
    }
}
