using System;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.PluginCore.Info.DeviceSearch;
using GARVOLIX.PluginCore.Results.DeviceSearch;

namespace GARVOLIX.PluginCore.Base.DeviceSearch
{
    /// <summary>
    /// Base IBaseDeviceSearch interface 
    /// </summary>
    public interface IBaseDeviceSearch
    {
        /// <summary>
        /// Run search sessions and find devices
        /// </summary>
        Task<StartDeviceSearchResult> Start(StartDeviceSearchInfo startInfo, Action<IDeviceSearchResult> findDeviceAction, TimeSpan timeout, CancellationToken token);
    }
}
