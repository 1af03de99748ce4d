/*
 * Base for listeners that push frame data to a remote client and report connection, closing and
 * incoming commands through events. Start and Stop are guarded by volatile flags and delegate to
 * StartInternal and StopInternal. Stop also cancels the shared token and raises OnListenerClosed.
 * NewFrameData drops data while stopping, and on socket, I/O or disposal failures it queues Stop
 * on a task instead of throwing to the frame producer. Dispose runs DisposeInternal once.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.MarshalObjects.Marshal.Retranslator.Commands;
using GARVOLIX.TaskServer.Retranslator.Listeners.Args;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.Retranslator.Listeners
{
	abstract class BaseListener : IDisposable
	{
		#region Variables

		protected volatile bool _isDisposed;
		protected volatile bool _isStarted;
		protected volatile bool _isStopping;

		/// <summary>
		/// Supplied by the caller; Stop cancels it and the base DisposeInternal disposes it.
		/// </summary>
		protected readonly CancellationTokenSource _cancellationSource;
		protected IPEndPoint _ipEndPoint;

		#endregion

		#region Event

		public IPEndPoint IPEndPoint
		{
			get
			{
				return _ipEndPoint;
			}
		}		

		public event EventHandler OnClientConnected;

		public event EventHandler OnListenerClosed;

		public event EventHandler<ReceiveCommandEventArgs> OnCommand;		
		
		#endregion

		protected BaseListener(CancellationTokenSource cancellationSource)
		{
			_cancellationSource = cancellationSource;
		}

		public void Start()
		{
			// The flag is set before StartInternal and stays set if StartInternal throws.
			if (_isStarted) return;
			
			_isStopping = false;
			_isStarted = true;
			try
			{
				StartInternal();
			}
			catch (Exception ex)
			{
				Logger.Error(ex.Message);
				Logger.Error(ex.StackTrace);
				throw;
			}
		}

		public void Stop()
		{
			// The stopping check also ends re-entry: a closed handler that calls Stop again during
			// RaiseOnListenerClosed returns here.
			if (!_isStarted || _isStopping) return;

			try
			{
				_isStopping = true;
				CancelToken();
				StopInternal();
				RaiseOnListenerClosed();				
			}
			catch (ObjectDisposedException)
			{
				throw;
			}
			catch (System.Net.Sockets.SocketException)
			{
				throw;
			}
			catch (System.Runtime.Remoting.RemotingException)
			{
				throw;
			}
			catch (Exception ex)
			{				
				Logger.Error(ex.Message);
				Logger.Error(ex.StackTrace);
				throw;
			}
			finally
			{
				// Whether the stop succeeds or fails, the listener ends not started, so Start can
				// run again.
				_isStopping = false;
				_isStarted = false;
			}

		}

		public void NewFrameData(byte[] buffer)
		{
			try
			{
				if (_isStopping || buffer == null)
				{
					return;
				}

				NewFrameDataInternal(buffer);
			}
			catch (ObjectDisposedException)
			{
				// Stop is queued on another task so the frame producer is not blocked. Other
				// exceptions below are only logged, and the listener keeps its state.
				System.Threading.Tasks.Task.Factory.StartNew(() => Stop());
			}
			catch (System.Net.Sockets.SocketException)
			{
				System.Threading.Tasks.Task.Factory.StartNew(() => Stop());
			}
			catch (System.IO.IOException)
			{
				System.Threading.Tasks.Task.Factory.StartNew(() => Stop());
			}
			catch (Exception ex)
			{
				Logger.Error("SentToSocket");
				Logger.Error(ex.Message);
			}

		}

		protected abstract void StartInternal();
		protected abstract void StopInternal();
		public abstract void NewFrameDataInternal(byte[] buffer);

		private void CancelToken()
		{
			try
			{
				if (!_cancellationSource.IsCancellationRequested)
				{
					_cancellationSource.Cancel();
				}
			}
			catch (ObjectDisposedException)
			{

			}
		}

		protected virtual void RaseOnClientConnected()
		{
			EventHandler handler = OnClientConnected;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		protected virtual void DisposeInternal()
		{
			try
			{
				if (_cancellationSource != null)
				{
					_cancellationSource.Dispose();
				}
			}
			catch (ObjectDisposedException)
			{
			}
		}

		protected virtual void RaiseOnListenerClosed()
		{
			EventHandler handler = OnListenerClosed;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		protected virtual void RaiseReceiveCommandEventArgs(RetranslatorCommand command)
		{
			EventHandler<ReceiveCommandEventArgs> handler = OnCommand;
			if (handler != null)
			{
				handler(this, new ReceiveCommandEventArgs(command));
			}
		}

		public void Dispose()
		{
			// Disposal does not call Stop, so OnListenerClosed is not raised by it.
			if (_isDisposed) return;

			_isDisposed = true;

			DisposeInternal();
		}


	}
}
