/*
 * Runs a native RTSP server on its own background thread so managed code can start it, await its
 * start and stop it. StartAsync starts one thread, which blocks inside the subclass's native run
 * call. The native side completes the start task through the initialization callback, and once the
 * call returns the Stopped event is raised. A stop is only a request: a byte flag is passed by
 * reference into the native call and set to 1. Stops that are not forced are counted per request
 * and held back by a 30-second timer that every new request restarts.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using GARVOLIX.Utils.Logger;

namespace Streaming
{
	public partial class RtspStreamingServer
	{
		private abstract class RtspServerBase : IDisposable
		{
			private bool disposed;
			/// <summary>
			/// Handed by reference to the native run call; Stop only ever sets it to 1.
			/// </summary>
			protected byte _stopFlag;
			private readonly ushort _port;
			/// <summary>
			/// The two callback delegates are kept in fields so they stay reachable while native
			/// code holds their function pointers.
			/// </summary>
			private readonly OnInitializationCompletedHandler _onInitializationCompletedHandler;
			private readonly LoggingCallback _loggingCallback;
			protected TaskCompletionSource<bool> StartCompletionSource;
			/// <summary>
			/// Outstanding uses of the server: the first run and each reuse add one, and each
			/// non-forced StopProxy takes one away.
			/// </summary>
			private int _requestsCount;
			/// <summary>
			/// False for 30 seconds after every reset, and while it is false CanStopServer reports
			/// false whatever the clients are.
			/// </summary>
			private bool _canCheckForClients;
			/// <summary>
			/// Set when the last request let the server go before it could be stopped; the timer
			/// callback then stops it, and any reset cancels this.
			/// </summary>
			private bool _plannedStop;
			private Timer _afterStartTimer;
			private IntPtr _serverPtr = IntPtr.Zero;
			private readonly TimeSpan _immortalityInterval = TimeSpan.FromSeconds(30);

			public event EventHandler Stopped;

			protected abstract string ThreadName { get; }

			protected abstract string ProxyId { get; }

			protected abstract int RunServer(OnInitializationCompletedHandler handler, LoggingCallback logger, ref IntPtr serverPtr);

			protected abstract bool ServerHasClients();

			protected RtspServerBase(ushort port)
			{
				_onInitializationCompletedHandler = InitializationCompletedHandler;
				_loggingCallback = LoggerCallback;
				_port = port;
			}

			public Thread RunTask { get; private set; }

			public ushort Port
			{
				get { return _port; }
			}

			protected IntPtr ServerPtr
			{
				get { return _serverPtr; }
			}

			/// <summary>
			/// Repeated calls return the same task, so only the first call starts a thread. The
			/// task becomes true when native initialization calls back, and it faults if the native
			/// run returns a positive code.
			/// </summary>
			public Task<bool> StartAsync()
			{
				if (StartCompletionSource != null)
				{
					return StartCompletionSource.Task;
				}

				StartCompletionSource = new TaskCompletionSource<bool>();
				RunTask = new Thread(() => RunServerInternal());
				RunTask.Name = ThreadName;
				RunTask.IsBackground = true;
				RunTask.Start();
				return StartCompletionSource.Task;
			}

			private void LoggerCallback(string strLog)
			{
				Logger.Debug("ProxyServer for {0} log: {1}", ProxyId, strLog);
			}

			private void InitializationCompletedHandler(IntPtr clientData)
			{
				StartCompletionSource.TrySetResult(true);
			}

			private void RaiseStopped()
			{
				var handler = Stopped;
				if (handler != null)
				{
					handler(this, EventArgs.Empty);
				}
			}

			/// <summary>
			/// Counts the first request and arms the timer before the native call blocks. The
			/// pointer is cleared afterwards so clients are no longer queried through it.
			/// TrySetException does nothing if initialization already completed the task.
			/// </summary>
			private int RunServerInternal()
			{
				ResetImmortalityTimer(true);
				int errorCode = RunServer(_onInitializationCompletedHandler, _loggingCallback, ref _serverPtr);
				_serverPtr = IntPtr.Zero;
				if (errorCode > 0)
				{
					StartCompletionSource.TrySetException(new Exception(string.Format("Proxy server start failed. error code={0}", errorCode)));
				}
				RaiseStopped();
				return errorCode;
			}

			/// <summary>
			/// Each call halts the pending timer and starts a new one-shot timer of 30 seconds, so
			/// the server lives at least that long after its latest request or release.
			/// </summary>
			public void ResetImmortalityTimer(bool newRequest = false)
			{
				_canCheckForClients = false;
				if (_plannedStop)
				{
					Logger.Debug(Resource.ScheduledStopCanceled);
				}
				_plannedStop = false;
				if (newRequest)
				{
					_requestsCount++;
				}
				if (_afterStartTimer != null)
				{
					_afterStartTimer.Change(Timeout.Infinite, Timeout.Infinite);
				}
				_afterStartTimer = new Timer(AfterStartTimerCallback, null, (int)_immortalityInterval.TotalMilliseconds, Timeout.Infinite);
			}

			/// <summary>
			/// Runs on a thread-pool thread once the interval has passed with no reset, and it
			/// performs a planned stop without asking ServerHasClients.
			/// </summary>
			private void AfterStartTimerCallback(object state)
			{
				_canCheckForClients = true;
				if (_plannedStop)
				{
					Stop();
				}
			}

			public bool CanStopServer()
			{
				return _canCheckForClients && !ServerHasClients();
			}

			/// <summary>
			/// Cancels the timer, raises the stop flag and takes the port out of the pending list
			/// that GetFreePortInRange keeps.
			/// </summary>
			public void Dispose()
			{
				if (!disposed)
				{
					disposed = true;
					if (_afterStartTimer != null)
					{
						_afterStartTimer.Dispose();
					}
					Stop();
					ReleaseUsedPort(Port);
				}
			}

			/// <summary>
			/// With force set, the server stops at once and the count is ignored. Otherwise, with
			/// two requests, the first call leaves one and returns false. The second reaches zero,
			/// and its reset clears _canCheckForClients, so CanStopServer returns false and the
			/// stop is planned for the timer 30 s later unless another request arrives.
			/// </summary>
			public bool StopProxy(bool force = false)
			{
				if (force)
				{
					Stop();
					return true;
				}

				_requestsCount--;
				if (_requestsCount > 0)
				{
					return false;
				}

				// Must come before _plannedStop is set, because the reset clears that flag.
				ResetImmortalityTimer(false);
				if (CanStopServer())
				{
					Stop();
				}
				else
				{
					_plannedStop = true;
				}
				return true;
			}

			/// <summary>
			/// Only a signal: the thread ends, and Stopped fires, when the native call returns.
			/// </summary>
			private void Stop()
			{
				_stopFlag = 1;
			}

			~RtspServerBase()
			{
				Dispose();
			}

            #region Imported methods
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            protected delegate void LoggingCallback(string logStr);
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            protected delegate void OnInitializationCompletedHandler(IntPtr clientData);
            #endregion
        }

		private class ProxyServer : RtspServerBase
		{
			private string _username;
			private string _password;
			private string _url;
			private bool _useTcpBackendStream;

			[DllImport("Dll\\proxyServerLib.dll", EntryPoint = "runProxyServer", CallingConvention = CallingConvention.StdCall)]
			private static extern int runProxyServer(string rtspPath, string username, string password, string streamingName, ushort port, ref byte stopFlag, OnInitializationCompletedHandler handler, LoggingCallback loggingCallback, bool streamOverTcp, out IntPtr serverPtr);

			[DllImport("Dll\\proxyServerLib.dll", EntryPoint = "isServerHasClients", CallingConvention = CallingConvention.StdCall)]
			private static extern bool isServerHasClients(IntPtr serverPtr);

			public ProxyServer(Uri rtspSource, string streamingName, ushort port, bool useTcpBackendStream, string login = null, string password = null)
				: base(port)
			{
				RtspSource = rtspSource;
				StreamingName = streamingName;
				_useTcpBackendStream = useTcpBackendStream;
				_username = login;
				_password = password;
				ParseRtspSource();
			}

			private void ParseRtspSource()
			{
				if (string.IsNullOrEmpty(RtspSource.ToString()))
				{
					throw new ArgumentNullException();
				}

				string[] userInfo = RtspSource.UserInfo.Split(':');
				if (userInfo.Length == 2)
				{
					var builder = new StringBuilder();
					builder.Append(RtspSource.Scheme).Append("://").Append(RtspSource.Authority).Append(RtspSource.PathAndQuery);
					_url = builder.ToString();
					_username = userInfo[0];
					_password = userInfo[1];
					return;
				}

				_url = RtspSource.ToString();
			}

			public string StreamingName { get; private set; }

			public Uri RtspSource { get; private set; }

			protected override string ThreadName
			{
				get { return "Thread executing rtsp proxy for " + RtspSource.ToString(); }
			}

			protected override string ProxyId
			{
				get { return HideUserInfo(RtspSource); }
			}

			protected override int RunServer(OnInitializationCompletedHandler handler, LoggingCallback logCb, ref IntPtr serverPtr)
			{
				return runProxyServer(_url, _username, _password, StreamingName, Port, ref _stopFlag, handler, logCb, _useTcpBackendStream, out serverPtr);
			}

			protected override bool ServerHasClients()
			{
				return isServerHasClients(ServerPtr);
			}
        }

		private class MediaServer : RtspServerBase
		{
			[DllImport("Dll\\mediaServerLib.dll", EntryPoint = "runMediaServer", CallingConvention = CallingConvention.StdCall)]
			private static extern int runMediaServer(int port, ref byte stopFlag, OnInitializationCompletedHandler handler, out IntPtr serverPtr);

			[DllImport("Dll\\mediaServerLib.dll", EntryPoint = "isServerHasClients", CallingConvention = CallingConvention.StdCall)]
			private static extern bool isServerHasClients(IntPtr serverPtr);

			public MediaServer(ushort port)
				: base(port)
			{
			}

			protected override string ThreadName
			{
				get { return "Thread executing MediaServer"; }
			}

			protected override string ProxyId
			{
				get { return "MediaServer"; }
			}

			/// <summary>
			/// This library is not given the logging callback.
			/// </summary>
			protected override int RunServer(OnInitializationCompletedHandler handler, LoggingCallback logCb, ref IntPtr serverPtr)
			{
				return runMediaServer(Port, ref _stopFlag, handler, out serverPtr);
			}

			protected override bool ServerHasClients()
			{
				return isServerHasClients(ServerPtr);
			}
        }
	}
}
