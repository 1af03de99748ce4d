/*
 * Runs a device discovery in the background for a fixed time window and reports each find through
 * a callback. Start stores the token and the callback, then starts a pool task that calls
 * StartInternal, waits until the timeout passes or the token is cancelled, and then calls
 * StopInternal. Start itself returns a completed success result with zero time right away, without
 * waiting for the search.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using GARVOLIX.PluginCore.Helpers;
using GARVOLIX.PluginCore.Info.DeviceSearch;
using GARVOLIX.PluginCore.Results;
using GARVOLIX.PluginCore.Results.DeviceSearch;

namespace GARVOLIX.PluginCore.Base.DeviceSearch
{
    /// <summary>
    /// Базовая реализация поиска устройств
    /// </summary>
    public abstract class BaseDeviceSearch : IBaseDeviceSearch
    {
        protected static Logger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Событие присылающие данные о найденном устройстве
        /// </summary>
        private Action<IDeviceSearchResult> _findDeviceAction;

        private CancellationToken _token;

        /// <summary>
        /// Уникальный идентификатор производителя устройства
        /// </summary>
        protected abstract Int32 VendorId { get; }

        /// <summary>
        /// If the token is already cancelled, StartNew never runs the delegate, so neither
        /// StartInternal nor StopInternal is called, yet the success result is still returned.
        /// </summary>
        public Task<StartDeviceSearchResult> Start(StartDeviceSearchInfo startInfo, Action<IDeviceSearchResult> findDeviceAction, TimeSpan timeout, CancellationToken token)
        {
            _token = token;
            _findDeviceAction = findDeviceAction;
            Task.Factory.StartNew(() =>
            {
                try
                {
                    StartInternal(startInfo, findDeviceAction, token);
                    // This event is never set, so Wait serves only as a delay. With a 5-second
                    // timeout, StopInternal runs about 5 seconds after StartInternal returns.
                    // Cancellation throws OperationCanceledException, which still reaches the
                    // finally.
                    var wait = new ManualResetEventSlim();
                    wait.Wait(timeout, _token);
                }
                finally
                {
                    StopInternal();
                }
            }, token);

            var taskExecuteResult = new TaskExecuteResult(TimeSpan.Zero);
            return new StartDeviceSearchResult(startInfo, taskExecuteResult).InTask();
        }

        protected abstract Boolean StartInternal(StartDeviceSearchInfo startInfo, Action<IDeviceSearchResult> findDeviceAction, CancellationToken token);
        protected abstract void StopInternal();

        /// <summary>
        /// Уведомление о найденном устройстве
        /// </summary>
        /// <param name="findResult">Параметры подключения к устройству</param>
        protected void RaiseOnFindDevice(IDeviceSearchResult findResult)
        {
            // Devices found after cancellation are not reported.
            if (_token.IsCancellationRequested)
            {
                return;
            }

            // Reads the field once, so the null check and the call use the same delegate.
            var handler = _findDeviceAction;
            if (handler != null)
            {
                handler(findResult);
            }
        }
    }
}
