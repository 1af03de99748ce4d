/*
 * Publishes RTSP sources and local files as RTSP URLs served from this host. Each source URI maps
 * to one proxy server in a dictionary guarded by a single lock. A repeated request for a live
 * source reuses its proxy; otherwise a new proxy gets a free or caller-chosen port and a GUID
 * stream name, and the caller blocks until it has started. Files go through one shared media
 * server, which is replaced once its thread has ended. Stops go through each proxy's request
 * count, a proxy's Stopped event removes and disposes it, and ports picked here stay reserved in a
 * static list until their server is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.IO;
using System.Runtime.InteropServices;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.Utils.Logger;

namespace Streaming
{
	/// <summary>
	/// Исключение, генерирующееся при невозможности запуска прокси-сервера
	/// </summary>
	public class StartServerException : Exception
	{
		public StartServerException()
		{
		}


		public StartServerException(string message)
			: base(message)
		{
		}

		public StartServerException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}

    public class StartStreamingException : Exception
    {
        public StartStreamingException() { }

        public StartStreamingException(string message) : base(message) { }
        public StartStreamingException(string message, Exception innerException) : base(message, innerException) { }
    }

    public class StreamingNotExist : Exception
    {
        public StreamingNotExist() { }
        public StreamingNotExist(string message) : base(message) { }
        public StreamingNotExist(string message, Exception innerException) : base(message, innerException) { }
    }

	/// <summary>
	/// Класс, предоставляющий средства для трансляции RTSP потоков и воспроизведениия файлов посредством собственного RTSP
	/// сервера на основе библиотеки LIVE555
	/// </summary>
	public partial class RtspStreamingServer : IDisposable
	{
		#region Fields

		private const ushort START_PORT_RANGE_VALUE = 20000;
		private const ushort END_PORT_RANGE_VALUE = 65535;
		/// <summary>
		/// Read and written only under _collectionAccessLock.
		/// </summary>
		private readonly Dictionary<Uri, ProxyServer> _proxyServers = new Dictionary<Uri, ProxyServer>();
		private readonly object _collectionAccessLock = new object();
		/// <summary>
		/// File-server starts use their own lock, so StartStreamingFile does not wait behind proxy
		/// starts.
		/// </summary>
		private readonly object _fileServerStartLock = new object();

		private MediaServer _fileServer;

		private readonly IPAddress _serverIpAddress;
        private bool _useTcpBackendStream;
	    private bool disposed;
        private static readonly object _getPortLocker = new object();
        /// <summary>
        /// Static, so all instances share the reservations. A chosen port is kept out of later
        /// picks until the owning server's Dispose calls ReleaseUsedPort, which covers the time
        /// before the native server binds it.
        /// </summary>
        private static readonly List<int> PendingPorts = new List<int>();
		#endregion

		#region Methods
        public RtspStreamingServer(IPAddress serverIpAddress, bool useTcpBackendStream)
        {
            _serverIpAddress = serverIpAddress;
            _useTcpBackendStream = useTcpBackendStream;
            // Mono waits at exit for the background threads, and a native server returns only once its stop flag is raised.
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => Dispose();
        }

        public IPAddress ServerIpAddress { get { return _serverIpAddress; } }

        /// <summary>
        /// Запускает трансляцию RTSP потока и возвращает строку с внешним URL на который можно ссылаться для просмотра RTSP потока
        /// </summary>
        /// <param name="sourceUri">URL, на котором располагается источник транслируемого потока</param>
        /// <param name="streamingProxyPort">Порт на котором будет производиться трансляция</param>
        /// <param name="login">Username для доступа к источнику</param>
        /// <param name="password">Password для доступа к источнику</param>
        /// <returns>RTSP поток</returns>
        public Uri StartStreaming(Uri sourceUri, ref ushort streamingProxyPort, string login = null, string password = null)
        {
            // The lock is held through the blocking start below, so requests run one at a time and
            // two calls for the same URI cannot both create a proxy.
            lock (_collectionAccessLock)
            {
                if (sourceUri == null)
                {
                    Logger.Debug(Resource.SourceArgumentNotBeNull);
                    throw new ArgumentNullException("sourceUri");
                }
                Logger.Debug(Resource.RequestStreamTranslationByReference, HideUserInfo(sourceUri));

                if (sourceUri.Scheme != "rtsp")
                {
                    Logger.Debug(Resource.SourceNotSupported, HideUserInfo(sourceUri));
                    throw new ArgumentException(Resource.SourceNotSupported2, "sourceUri");
                }

                ProxyServer proxyServer;

                // While the thread is alive, the request is counted, the timer is reset and the
                // existing URL and port are returned. A proxy whose thread has ended is disposed
                // and replaced.
                if (_proxyServers.TryGetValue(sourceUri, out proxyServer))
                {
                    if (proxyServer.RunTask.IsAlive)
                    {
                        proxyServer.ResetImmortalityTimer(true);
                        var streamingUrl = BuildStreamingUrl(proxyServer.StreamingName, proxyServer.Port);
                        streamingProxyPort = proxyServer.Port;

                        Logger.Debug(Resource.TranslationAlreadyRunning, HideUserInfo(sourceUri), streamingUrl);
                        return new Uri(streamingUrl);
                    }
                    else
                    {
                        Logger.Debug(Resource.BroadcastLaunchedButCompleted, HideUserInfo(sourceUri));
                        proxyServer.Dispose();
                        _proxyServers.Remove(sourceUri);
                    }
                }

                try
                {
                    Logger.Debug(Resource.StartBroadcastPort, HideUserInfo(sourceUri), streamingProxyPort);

                    // Zero asks for a free port, which is then reserved; any other value is used
                    // as given.
                    var portId = streamingProxyPort == 0 ? GetFreePortInRange(START_PORT_RANGE_VALUE, END_PORT_RANGE_VALUE) : streamingProxyPort;

                    // StopStreaming checks a proxy URL against this name.
                    var streamingName = Guid.NewGuid().ToString();
                    
                    var newProxy = new ProxyServer(sourceUri, streamingName, portId, _useTcpBackendStream, login, password);
                    // Subscribed before the start, so a server that ends, even during its start,
                    // is still disposed and its port released once this lock is free.
                    newProxy.Stopped += NewProxyOnStopped;
                    // Result blocks until native initialization completes the task. A positive
                    // native error makes Result throw an AggregateException, whose inner messages
                    // are logged below before it is rethrown. The proxy is added only after
                    // success.
                    if (newProxy.StartAsync().Result)
                    {
                        _proxyServers.Add(sourceUri, newProxy);
                        var streamingUrl = BuildStreamingUrl(streamingName, portId);
                        Logger.Debug(Resource.TranslationStarted, HideUserInfo(sourceUri), streamingUrl);

                        return new Uri(streamingUrl);
                    }

                    throw new Exception(Resource.UnknownBroadcastStartError);
                }
                catch (Exception exception)
                {
                    Logger.Debug(Resource.BroadcastStartError, exception.Message);
                    var aggregateException = exception as AggregateException;
                    if (aggregateException != null)
                    {
                        foreach (var innerException in aggregateException.InnerExceptions)
                        {
                            Logger.Debug(Resource.BroadcastStartError, innerException.Message);
                        }
                    }
                    throw;
                }
            }
        }

	    /// <summary>
	    /// Runs on the proxy's own thread after its native call has returned, and waits for the
	    /// lock, so it follows any StartStreaming in progress. Remove of a key that is absent does
	    /// nothing, which covers a proxy that failed before it was added.
	    /// </summary>
	    private void NewProxyOnStopped(object sender, EventArgs eventArgs)
		{
            lock (_collectionAccessLock)
		    {
		        var proxy = sender as ProxyServer;
		        if (proxy != null)
		        {
		            _proxyServers.Remove(proxy.RtspSource);
		            proxy.Stopped -= NewProxyOnStopped;
		            Logger.Debug(Resource.BroadcastingStopped, HideUserInfo(proxy.RtspSource));
		            proxy.Dispose();
		        }
            }
	    }
		/// <summary>
		/// Расшаривает по RTSP локальный MP4 файл и возвращает ссылку на него
		/// </summary>
		/// <param name="source">Путь к файлу</param>
		/// <returns>RTSP ссылка на поток файла</returns>
		public Uri StartStreamingFile(string source)
		{
            lock (_fileServerStartLock)
		    {
                Logger.Debug(Resource.ArchivFfileTranslationRequest);

                if (source == null)
                {
                    Logger.Debug(Resource.SourceArgumentNotBeNull);
                    throw new ArgumentNullException("source");
                }

                if (!System.IO.File.Exists(source))
                {
                    Logger.Debug(Resource.ErrorFileNotFound, source);
                    throw new ArgumentException(Resource.FileNotFound, "source");
                }

                RunFileServer();

                string streamingUrl = BuildStreamingUrl(source, _fileServer.Port);
                return new Uri(streamingUrl);
            }
		}

		/// <summary>
		/// The caller holds _fileServerStartLock. A new server is started when there is none or its
		/// thread has ended, and the old one is disposed first so its port is released. Wait
		/// rethrows a failed start as an AggregateException.
		/// </summary>
		private void RunFileServer()
		{
			if (_fileServer == null || !_fileServer.RunTask.IsAlive)
			{
				if (_fileServer != null)
				{
					_fileServer.Dispose();
				}
				var freePortInRange = GetFreePortInRange(START_PORT_RANGE_VALUE, END_PORT_RANGE_VALUE);
				_fileServer = new MediaServer(freePortInRange);
				_fileServer.StartAsync().Wait();
			}
		}
		
		/// <summary>
		/// False for an unknown source; otherwise true only after 30 seconds without a reset and
		/// with no clients reported by the native server.
		/// </summary>
		public bool CanBeStopped(Uri sourceRtsp)
		{
            lock (_collectionAccessLock)
            {
                ProxyServer proxy = null;
                if (!_proxyServers.TryGetValue(sourceRtsp, out proxy))
                {
                    return false;
                }
                return proxy.CanStopServer();
            }
        }

	    /// <summary>
		/// Останавливает трансляцию RTSP потока
		/// </summary>
		public void StopStreaming(Uri sourceRtsp, Uri proxiUri = null)
		{
			ExceptionHelper.ThrowIfArgumentIsNull(sourceRtsp, "");

            lock (_collectionAccessLock)
            {
                ProxyServer proxy = null;
                if (!_proxyServers.TryGetValue(sourceRtsp, out proxy))
                {
                    return;
                }

                // A proxy URL counts only if it carries this proxy's GUID stream name, so a URL
                // from a proxy that has since been replaced is ignored.
                if (proxiUri != null && !proxiUri.PathAndQuery.Contains(proxy.StreamingName))
                {
                    return;
                }
                
                // Without a proxy URL the stop is forced and immediate. With one, the request
                // count drops, and the stop happens or is scheduled only at zero. Either way only
                // the flag is raised; removal happens in NewProxyOnStopped.
                if (proxy.StopProxy(proxiUri == null))
                {
                    Logger.Debug(Resource.ScheduledBroadcastStop, HideUserInfo(sourceRtsp));
                }
            }
        }

        private string BuildStreamingUrl(string streamName, ushort port)
        {
           return string.Format("rtsp://{0}:{1}/{2}", _serverIpAddress, port, streamName);
        }

        private static string HideUserInfo(Uri uri)
        {
            if (uri == null)
            {
                return null;
            }
            if (!uri.IsAbsoluteUri || string.IsNullOrEmpty(uri.UserInfo))
            {
                return uri.ToString();
            }
            return uri.Scheme + "://" + uri.Authority + uri.PathAndQuery;
        }

        #region Free Port Finder
        /// <summary>
        /// Gathers the ports of TCP listeners, of TCP connections not in the Closed state and of
        /// pending reservations, then scans upward from a random start. With 20000 and 65535,
        /// Random.Next gives 20000 to 65434 because its upper bound is exclusive, and the scan
        /// tests up to 65534. Ports below the random start are never tried, and an exhausted scan
        /// throws.
        /// </summary>
        private static ushort GetFreePortInRange(ushort PortStartIndex, ushort PortEndIndex)
        {
            lock (_getPortLocker)
            {
                IPGlobalProperties properties = IPGlobalProperties.GetIPGlobalProperties();
                IPEndPoint[] tcpInfoListeners = properties.GetActiveTcpListeners();

                List<int> usedPorts = tcpInfoListeners.Select(p => p.Port).ToList();

                TcpConnectionInformation[] connections = properties.GetActiveTcpConnections();
                List<int> occupetedPorts = connections
                    .Where(p => p.State != TcpState.Closed)
                    .Select(p => p.LocalEndPoint.Port).ToList();

                occupetedPorts.AddRange(usedPorts.ToArray());

                occupetedPorts.AddRange(PendingPorts);

                int port = 0;
                ushort randomPortStart = (ushort)new Random().Next(PortStartIndex, PortEndIndex - 100);
                for (ushort i = randomPortStart; i < PortEndIndex; i++)
                {
                    if (!occupetedPorts.Contains(i))
                    {
                        port = i;
                        break;
                    }
                }

                if (port == 0)
                {
                    throw new ApplicationException("GetFreePortInRange, Out of ports");
                }

                // Kept until ReleaseUsedPort; a port supplied by the caller is never added here.
                PendingPorts.Add(port);
                return (ushort)port;
            }
        }

        private static void ReleaseUsedPort(ushort port)
        {
            lock (_getPortLocker)
            {
                PendingPorts.Remove(port);
            }
        }
        #endregion Free Port Finder
        /// <summary>
        /// Force-stops every proxy and the file server by raising their flags. Their threads then
        /// end, and each proxy disposes itself through Stopped once this lock is released. The file
        /// server reference is dropped, and later calls do nothing.
        /// </summary>
        public void Dispose()
        {
            lock (_collectionAccessLock)
            {
           
                if (!disposed)
                {
                    foreach (var item in _proxyServers.ToList())
                    {
                        item.Value.StopProxy(true);
                    }
                    if (_fileServer != null)
                    {
                        _fileServer.StopProxy(true);
                    }
                    _fileServer = null;
                    disposed = true;
                }
            }
        }
        #endregion

        ~RtspStreamingServer()
        {
            Dispose();
        }
    }
}
