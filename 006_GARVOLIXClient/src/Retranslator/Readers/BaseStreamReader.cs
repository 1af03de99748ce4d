/*
 * The base lifecycle for retranslator stream readers. Start launches a background task that, if
 * the server is present and active, calls the subclass's RunTask to start a server-side
 * retranslation. It then connects a TCP or UDP client streamer to the returned endpoint and relays
 * every buffer the streamer reads through OnReadBuffer. Stop stops the server task and the
 * streamer first, then cancels and disposes the token source. When the start path returns while no
 * stop is in progress, it calls RestartIfServerError, which by default stops the reader. Dispose
 * sets _isDisposing so that Stop runs even when its usual guards would refuse.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.Client.Retranslator.Clients;
using GARVOLIX.Client.Retranslator.Interfaces;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks.Retranslator;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.Client.Retranslator.Readers
{
    internal abstract class BaseStreamReader : IRetranslatorStreamReader
    {
        #region Private Fields

        /// <summary>
        /// Set by Start and cleared in Stop's finally block; together with _isStopping it turns a
        /// second Start into a no-op until Stop has run.
        /// </summary>
        private volatile bool _isStarted;


        #endregion

        /// <summary>
        /// True only while Stop is running; StartInternal checks it in its finally block to skip
        /// the restart path when the stop came from outside.
        /// </summary>
        protected volatile bool _isStopping;
        /// <summary>
        /// Once Dispose sets this it is never cleared, and it lets Stop bypass CanStopInternal and
        /// the started and stopping checks.
        /// </summary>
        protected volatile bool _isDisposing;
        protected readonly string _serverId;

        protected CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// A new value for each instance, sent with the start and stop requests alongside the
        /// client IP and written into log messages.
        /// </summary>
        protected readonly Guid _threadId;

        /// <summary>
        /// Обработчик клиента
        /// </summary>
        protected BaseClientStreamer _clientStreamer;
        /// <summary>
        /// The player init bytes from the last successful start result; they are set on the start
        /// thread and Stop does not clear them.
        /// </summary>
        protected byte[] _initBytes;

        #region Events

        public event EventHandler<StreamerBufferEventArgs> OnReadBuffer;

        #endregion

        protected BaseStreamReader(string serverId)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(serverId, "serverId");

            _serverId = serverId;
            _threadId = Guid.NewGuid();
        }

        #region Implementation of IRetranslatorStreamReader

        public virtual void Start()
        {
            if (_isStarted || _isStopping)
            {
                return;
            }
            _isStarted = true;
            _isStopping = false;

            // A new source is needed for each start because Stop disposes the previous one and
            // sets it to null.
            _cancellationTokenSource = new CancellationTokenSource();
            var cancellationToken = _cancellationTokenSource.Token;

            // Runs the start path off the caller's thread. If the token is cancelled before the
            // task is scheduled, StartInternal never runs.
            System.Threading.Tasks.Task.Factory.StartNew(() => StartInternal(cancellationToken), cancellationToken);
        }

        public virtual void Stop()
        {
            // During disposal these checks are skipped, so Stop goes ahead even if the reader was
            // never started or CanStopInternal returns false.
            if (!_isDisposing)
            {
                if (!CanStopInternal() || !_isStarted || _isStopping)
                {
                    return;
                }
            }

            _isStopping = true;

            try
            {
                StopInternal();

                // Cancellation comes after StopInternal, so the server task and streamer are
                // already stopped. Setting the source to null keeps a repeat stop from touching
                // the disposed source.
                if (_cancellationTokenSource != null && !_cancellationTokenSource.IsCancellationRequested)
                {
                    _cancellationTokenSource.Cancel();
                    _cancellationTokenSource.Dispose();
                    _cancellationTokenSource = null;
                }
            }
            finally
            {
                // Clearing both flags here lets Start run again even if stopping threw.
                _isStarted = false;
                _isStopping = false;
            }
        }

        public virtual void IncreaseSpeed()
        {
        }

        public virtual void DecreaseSpeed()
        {
        }

        public virtual bool ChangeStreamType(MarshalStreamTypes streamType, CancellationToken token)
        {
            return true;
        }

        #endregion

        #region Implementation of IDisposable

        public void Dispose()
        {
            // Set before DisposeInternal and Stop so that Stop ignores its usual guards.
            _isDisposing = true;
            DisposeInternal();
            Stop();
        }

        #endregion

        #region Virtual Methods

        protected virtual void DisposeInternal()
        {
        }

        protected virtual void StartInternal(CancellationToken cancellationToken)
        {
            try
            {
                // When the server is missing or inactive, nothing is requested or connected, but
                // the finally block still runs.
                if (IsSendToServer(_serverId))
                {
                    StartRetranslatorResult searchResult;
                    try
                    {
                        // Any exception from the subclass task becomes a null result, which is
                        // logged below as a task that returned no result.
                        searchResult = RunTask();
                    }
                    catch
                    {
                        searchResult = null;
                    }

                    var isFail = false;
                    if (searchResult == null)
                    {
                        isFail = true;

                        Logger.Error(String.Format(Resource.BaseStreamReader_TaskNotReturnResult, _threadId));
                    }

                    if (searchResult != null && !searchResult.IsSuccessful)
                    {
                        isFail = true;

                        Logger.Error(searchResult.ErrorMessage);
                    }

                    if (!isFail)
                    {
                        _initBytes = searchResult.InitPlayerInfo;
                        var ip = searchResult.IPEndPoint;

                        if (searchResult.IsTcp)
                        {
                            var adr = GetServerIp(ip.Address.ToString());
                            ip = new IPEndPoint(adr, ip.Port);

                            _clientStreamer = CreateTcpStreamClient(ip, cancellationToken);
                        }
                        else
                        {
                            var adr = GetServerIp(searchResult.ServerIp);
                            _clientStreamer = CreateUdpStreamClient(cancellationToken, adr, ip);
                        }

                        // The handler is subscribed before StartWait, so buffers read once the
                        // streamer starts reach it.
                        _clientStreamer.OnReadBuffer += clientStreamer_OnReadBuffer;
                        _clientStreamer.StartWait();
                    }
                }
            }
            catch (OperationCanceledException)
            {
                Logger.Error(String.Format(Resource.BaseStreamReader_ClosingBroadcastClient, _threadId));
                // The exception is logged and rethrown, so the task ends as cancelled; the finally
                // block below still runs first.
                throw;
            }
            catch (Exception exc)
            {
                Logger.Error(exc.Message);
                Logger.Error(exc.StackTrace);
            }
            finally
            {
                // Skipped while Stop is running, so an outside stop does not lead to a second Stop
                // through RestartIfServerError.
                if (!_isStopping)
                {
                    RestartIfServerError(cancellationToken);
                }
            }
        }

        protected virtual Clients.Udp.UdpStreamClient CreateUdpStreamClient(CancellationToken cancellationToken, IPAddress serverIp, IPEndPoint endpoint)
        {
            return new Clients.Udp.UdpStreamClient(serverIp, endpoint, cancellationToken);
        }

        /// <summary>
        /// Subclasses can override this to return a different client, such as
        /// TcpStreamClientWithLargeRecieveBuffer, which uses a 1 MiB receive buffer.
        /// </summary>
        protected virtual BaseClientStreamer CreateTcpStreamClient(IPEndPoint ipEndPoint, CancellationToken cancellationToken)
        {
            return new Clients.Tcp.TcpStreamClient(ipEndPoint, cancellationToken);
        }

        /// <summary>
        /// Returning false makes Stop a no-op, except during Dispose.
        /// </summary>
        protected virtual bool CanStopInternal()
        {
            return true;
        }

        protected virtual void StopInternal()
        {
            try
            {
                // The server task is stopped before the streamer, and the handler is removed
                // before the streamer's Stop is called.
                StopTask();

                if (_clientStreamer != null)
                {
                    _clientStreamer.OnReadBuffer -= clientStreamer_OnReadBuffer;
                    _clientStreamer.Stop();
                }
            }
            catch (Exception exc)
            {
                Logger.Error(exc.Message);
                Logger.Error(exc.StackTrace);
            }
        }

        protected virtual void StopTask()
        {
            // Failures are logged here and not rethrown, so StopInternal still goes on to stop the
            // streamer.
            try
            {
                if (IsSendToServer(_serverId))
                {
                    var result = StopRetranslatorServerTask.RunSync(_serverId, ClientParameters.IP, _threadId);
                    Logger.Debug(String.Format(Resource.BaseStreamReader_ResultStoppingBroadcastServer, result, _threadId));
                }
            }
            catch (Exception exc)
            {
                Logger.Error(exc.Message);
                Logger.Error(exc.StackTrace);
            }
        }

        protected virtual void RaiseOnReadBuffer(byte[] buffer)
        {
            // The handler is copied to a local so that one removed on another thread between the
            // check and the call cannot cause a null reference.
            var handler = OnReadBuffer;
            if (handler != null)
            {
                handler(this, new StreamerBufferEventArgs(buffer));
            }
        }

        #endregion

        /// <summary>
        /// The default just stops the reader; subclasses can override it to do something else when
        /// the start path ends, using the same token.
        /// </summary>
        protected virtual void RestartIfServerError(CancellationToken cancellationToken)
        {
            Stop();
        }

        protected virtual bool IsSendToServer(string serverId)
        {
            var server = ServerHolder.Instance.GetServer(_serverId);
            // A server that is missing (null) and one that is inactive both count as not sendable.
            return server != null && server.IsActive;
        }

        protected abstract StartRetranslatorResult RunTask();

        #region Private Methods

        private IPAddress GetServerIp(string serverIp)
        {
            if (serverIp == "0.0.0.0")
            {
                var serverData = ServerHolder.Instance.Get(_serverId);

                if (serverData != null)
                {
                    return IPAddress.Parse(serverData.IP);
                }
            }

            // An unparsable string throws here; StartInternal catches the exception and logs it.
            return IPAddress.Parse(serverIp);
        }

        #endregion

        #region Event Handlers

        protected void clientStreamer_OnReadBuffer(object sender, StreamerBufferEventArgs args)
        {
            // Drops buffers once the token has been cancelled, so none are raised after
            // cancellation.
            if (_cancellationTokenSource.Token.IsCancellationRequested)
                return;

            RaiseOnReadBuffer(args.Buffer);
        }

        #endregion
    }
}
