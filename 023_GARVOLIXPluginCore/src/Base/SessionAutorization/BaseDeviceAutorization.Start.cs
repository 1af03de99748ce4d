using System;
using System.Diagnostics;
using System.Threading;

using GARVOLIX.PluginCore.Base.SessionAutorization.Results;
using GARVOLIX.PluginCore.Results;

namespace GARVOLIX.PluginCore.Base.SessionAutorization
{
    public abstract partial class BaseDeviceAutorization<TH, TS, T>
    {
        /// <summary>
        /// Logs in with a fresh session object from the container. Runs under the key's lock after
        /// no opened or removed session was found for the key. Only a successful session is kept
        /// in the holder, already counted as used once by the caller that opened it; a failed
        /// one is disposed.
        /// </summary>
        private ISessionStartResult<T> StartInternal(SessionKey sessionKey, CancellationToken token)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();

            TS session = IoCPluginCore.Instance.Get<TS>();
            try
            {
                ISessionStartResult<T> result = session.StartAsync(VendorId, sessionKey, token).Result;
                if (token.IsCancellationRequested)
                {
                    session.Dispose();
                    string reason = string.Format(PluginCoreResources.BaseDeviceAutorization_AutorizationOperationCancel, sessionKey.DeviceInfo);
                    return new SessionStartResult<T>(VendorId, sessionKey, new TaskExecuteResult(sw.Elapsed, reason));
                }

                if (result.ExecuteResult.IsSuccess)
                {
                    session.StartUse();
                    _autorizationHolder.AddOrUpdate(sessionKey, session);
                }
                else
                {
                    session.Dispose();
                }
                return result;
            }
            catch (Exception ex)
            {
                _logger.Error("{0}, {1}. Message:{2}", sessionKey.DeviceInfo, sessionKey.StreamInfo, ex.Message);
                session.Dispose();
                string reason = ex is AggregateException && ex.InnerException is OperationCanceledException
                    ? string.Format(PluginCoreResources.BaseDeviceAutorization_AutorizationOperationCancel, sessionKey.DeviceInfo)
                    : (ex is AggregateException && ex.InnerException != null ? ex.InnerException.Message : ex.Message);
                return new SessionStartResult<T>(VendorId, sessionKey, new TaskExecuteResult(sw.Elapsed, reason));
            }
            finally
            {
                sw.Stop();
            }
        }
    }
}
