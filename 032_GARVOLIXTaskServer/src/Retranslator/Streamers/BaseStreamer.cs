/*
 * Ties a listener to a streamer lifecycle with a single client slot. Start and Stop run under a
 * lock and delegate to StartInternal and StopInternal, which by default start and stop the
 * listener. Stop also unhooks the listener events and cancels the shared token. When the listener
 * closes, the streamer stops itself and raises OnStreamerClosed. A client connecting calls the
 * ClientConnected hook.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading;
using GARVOLIX.MarshalObjects.Tasks.Retranslator;
using GARVOLIX.TaskServer.Retranslator.Listeners;
using Strings = GARVOLIX.TaskServer.Core.Resource;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.Retranslator.Streamers
{	
	abstract class BaseStreamer : IDisposable
	{
		protected volatile bool _isDisposed;
		protected volatile bool _isStarted;
		/// <summary>
		/// Set by Stop so a second Stop returns early; cleared by Start and when StopInternal
		/// throws.
		/// </summary>
		private volatile bool _isStopped;
		protected readonly object _lockObject = new object();
		protected readonly BaseListener _serverListener;
		protected readonly List<RetranslatorId> _clients = new List<RetranslatorId>();
		protected readonly CancellationTokenSource _tokenSource;		
	
		#region Event
		
		public event EventHandler OnStreamerClosed;
		
		#endregion

		public virtual byte[] InitBytes
		{
			get
			{
				return null;
			}
		}

		public IPEndPoint IPEndPoint
		{
			get
			{
				return _serverListener != null ? _serverListener.IPEndPoint : null;
			}
		}

		protected BaseStreamer(BaseListener serverListener, CancellationTokenSource tokenSource)
		{			
			// The listener events are hooked here, before Start, so a connection made as soon as
			// the listener starts is still reported.
			ExceptionHelper.ThrowIfArgumentIsNull(serverListener, "serverListener");
			ExceptionHelper.ThrowIfArgumentIsNull(tokenSource, "tokenSource");
			_serverListener = serverListener;
			_tokenSource = tokenSource;
			_serverListener.OnClientConnected += _serverListener_OnClientConnected;
			_serverListener.OnListenerClosed += _serverListener_OnListenerClosed;
		}

		public ReadOnlyCollection<RetranslatorId> Clients
		{
			get
			{
				// AsReadOnly wraps the live list rather than copying it, so later adds and removes
				// show through.
				return _clients.AsReadOnly();
			}
		}

		public void Start()
		{
		    lock (_lockObject)
		    {
				if (_isStarted)
				{
				    return;
				}

				_isStarted = true;
                _isStopped = false;
				try
				{
				    StartInternal();
				}
				catch (Exception ex)
				{
				    // A failed start is undone so a later Start can retry.
				    _isStarted = false;
				    Logger.Error(ex.Message);
				    Logger.Error(ex.StackTrace);
				    throw;
				}
			}
		}

		public void Stop()
		{					
			lock (_lockObject)
			{
				if (!_isStarted || _isStopped)
				{
					return;
				}

                // If StopInternal throws, _isStopped returns to false, but finally still leaves
                // _isStarted false, so the next Stop returns at the first check.
                _isStopped = true;
			    try
			    {
			        StopInternal();
			        _serverListener.OnClientConnected -= _serverListener_OnClientConnected;
			        _serverListener.OnListenerClosed -= _serverListener_OnListenerClosed;
			        CancelToken();
			    }
			    catch (Exception ex)
			    {
			        _isStopped = false;
			        Logger.Error(ex.Message);
			        Logger.Error(ex.StackTrace);
			        throw;
			    }
			    finally
			    {
			        _isStarted = false;
			    }
			}
		}

		public bool IsStart
		{
			get
			{
				return _isStarted;
			}
		}

		private void CancelToken()
		{
			try
			{
				if (!_tokenSource.IsCancellationRequested)
				{
					_tokenSource.Cancel();
				}
			}
			catch (ObjectDisposedException)
			{

			}
		}

		protected virtual void StartInternal()
		{
			_serverListener.Start();
		}

		protected virtual void StopInternal()
		{
			_serverListener.Stop();
		}

		public virtual void AddClient(RetranslatorId retranslatorId)
		{
			lock (_lockObject)
			{
				// Only one client is allowed: a second AddClient throws, even for the same id,
				// until RemoveClient frees the slot.
				if (_clients.Count > 0)
				{
					var ex = new Exception(Strings.BaseStreamer_TranslatorCanNotHaveMoreThanOneCustomer);
					throw ex;
				}
				_clients.Add(retranslatorId);
			}
		}

		public virtual void RemoveClient(RetranslatorId retranslatorId)
		{
			lock (_lockObject)
			{
				// Removing an unknown id does nothing. Matching uses Equals, so any equal id frees
				// the slot.
				if (!ContainsClient(retranslatorId))
				{
					return;
				}

				_clients.Remove(retranslatorId);				
			}
		}

		public virtual bool ContainsClient(RetranslatorId retranslatorId)
		{
			return _clients.Any(id => id.Equals(retranslatorId));
		}

		public virtual bool CanStop()
		{			
			return _clients.Count == 0;
		}


		protected virtual void DisposeInternal()
		{
			// Calls StopInternal directly, not Stop, so the listener stop is attempted even if
			// Start never ran, and the token is not cancelled here.
			StopInternal();
		    _serverListener.OnClientConnected -= _serverListener_OnClientConnected;
		    _serverListener.OnListenerClosed -= _serverListener_OnListenerClosed;
		}

		protected virtual void RaiseOnStreamerClosed()
		{
			EventHandler handler = OnStreamerClosed;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		protected virtual void ClientConnected()
		{
		}

		public virtual void ChangeStream(MarshalObjects.Marshal.Device.MarshalStreamTypes streamType)
		{			
		}

		#region Implementation of IDisposable

		public void Dispose()
		{
			if (_isDisposed) return;

			_isDisposed = true;
			// DisposeInternal stops the streamer first, while the listener and token source are
			// still live; they are disposed after it, even when the stop throws.
			_clients.Clear();

			try
			{
				DisposeInternal();
			}
			finally
			{
				_serverListener.Dispose();
				_tokenSource.Dispose();
			}
		}

		#endregion

		private void _serverListener_OnClientConnected(object sender, EventArgs e)
		{
			ClientConnected();
		}

		private void _serverListener_OnListenerClosed(object sender, EventArgs e)
		{
            // Inside the listener's Stop, this call re-enters it through StopInternal. That inner
            // call returns because the listener is already stopping. Subscribers are then told the
            // streamer closed.
            Stop();
			RaiseOnStreamerClosed();
		}
	}
}
