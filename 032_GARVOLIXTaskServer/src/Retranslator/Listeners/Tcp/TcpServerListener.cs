/*
 * Serves one TCP client on a system-chosen port. The constructor starts listening at once, so the
 * endpoint is known before Start, and Start begins an asynchronous accept. After the client
 * connects, each frame is written either synchronously or with BeginWrite. If the client has sent
 * data, at most one asynchronous read into the shared command buffer is started. A completed read
 * is decoded and raised through OnCommand unless it is Stop. The subclass sets a larger send
 * buffer on the accepted client.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GARVOLIX.MarshalObjects.Marshal.Retranslator.Commands;
using GARVOLIX.MarshalObjects.Marshal.Retranslator.Helpers;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.Retranslator.Listeners.Tcp
{
	class TcpServerListener : BaseListener
	{
		private readonly TcpListener _tcpListener;
		protected TcpClient _tcpClient;
		public NetworkStream _networkStream;
		private readonly bool _syncSend;
		private readonly byte[] _command = new byte[10 * 1024];
		/// <summary>
		/// 0 while no read is outstanding and 1 while one is; changed only through Interlocked.
		/// </summary>
		private int _readPending;

		public TcpServerListener(string ip, int port, CancellationTokenSource cancellationSource, bool syncSend = false) : base(cancellationSource)
		{			
			_syncSend = syncSend;

			IPAddress address;
			IPAddress.TryParse(ip, out address);
			// Port 0 lets the system pick a free port, which LocalEndpoint then reports.
			_tcpListener = new TcpListener(new IPEndPoint(address, 0));
			_tcpListener.Start();
			_ipEndPoint = (IPEndPoint)_tcpListener.LocalEndpoint;	
		}

		public void SendEndOfPartFileCommand()
		{
			byte[] command = CommandHelper.ToBytes(RetranslatorCommand.EndOfPartFile);
			NewFrameDataInternal(command);
		}

		protected override void StartInternal()
		{
			_tcpListener.BeginAcceptTcpClient(AcceptTcpClientCallback, _tcpListener);
		}

		protected override void StopInternal()
		{
			try
			{
				// The listener is stopped in finally, even when closing the client throws.
				if (_tcpClient != null)
				{
					_tcpClient.Close();
				}
			}
			finally
			{
				_tcpListener.Stop();
			}
		}

		public override void NewFrameDataInternal(byte[] buffer)
		{
			if (_networkStream != null)
			{
				if (_syncSend)
				{
					_networkStream.Write(buffer, 0, buffer.Length);
				}
				else
				{
					_networkStream.BeginWrite(buffer, 0, buffer.Length, WriteCallBack, _networkStream);
				}

				// If _readPending is 0, CompareExchange sets it to 1 and returns 0, so this caller
				// starts the read and a concurrent caller sees 1 and skips. The flag is reset in
				// ReadCallBack, or here if BeginRead throws.
				if (_networkStream.DataAvailable && Interlocked.CompareExchange(ref _readPending, 1, 0) == 0)
				{
					try
					{
						_networkStream.BeginRead(_command, 0, _command.Length, ReadCallBack, _networkStream);
					}
					catch
					{
						Interlocked.Exchange(ref _readPending, 0);
						throw;
					}
				}
			}			
		}

		private void WriteCallBack(IAsyncResult ar)
		{		
			try
			{
				_networkStream.EndWrite(ar);
			}
			catch
			{
				
			}			
		}

		private void ReadCallBack(IAsyncResult ar)
		{
			try
			{
				_networkStream.EndRead(ar);
				ReceiveCommand();
			}
			catch
			{
				
			}
			finally
			{
				Interlocked.Exchange(ref _readPending, 0);
			}
		}

		protected override void DisposeInternal()
		{			
			StopInternal();
		}

		private void AcceptTcpClientCallback(IAsyncResult ar)
		{
			try
			{
				var listener = (TcpListener)ar.AsyncState;	
			
				_tcpClient = listener.EndAcceptTcpClient(ar);
				ConfigTcpClient();

				_networkStream = _tcpClient.GetStream();
				RaseOnClientConnected();
			}
			catch (ObjectDisposedException)
			{
				// A failed accept, such as after Stop stops the listener, only clears the started
				// flag; OnClientConnected is not raised.
				_isStarted = false;
			}
			catch (Exception ex)
			{
				_isStarted = false;
				Logger.Error(ex.Message);
				Logger.Error(ex.StackTrace);
			}
		}

		protected virtual void ConfigTcpClient()
		{

		}

		private void ReceiveCommand()
		{
			int readLength = 0;

			RetranslatorCommand command = CommandHelper.ToRetranslatorCommand(_command, out readLength);

			//if Stop command. Streaming server receive Stop command but it is not used. Frames send to client and close socket.			
			if (command != RetranslatorCommand.Stop)
			{
				RaiseReceiveCommandEventArgs(command);
			}
		}

	}

	class TcpServerListenerWithLargeSendBuffer : TcpServerListener
	{
		public TcpServerListenerWithLargeSendBuffer(string ip, int port, CancellationTokenSource cancellationSource, bool syncSend = false)
			: base(ip, port, cancellationSource, syncSend)
		{
			
		}

		protected override void ConfigTcpClient()
		{
			// 1048576 bytes is 1 MiB, set before the stream is obtained.
			_tcpClient.SendBufferSize = 1048576;
		}
	}

}
