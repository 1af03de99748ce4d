/*
 * Relays one device channel through a shared RTSP streaming server rather than a per-channel
 * streamer. Start picks the RTSP link of the requested stream type, asks the server to restream
 * it, and returns the server endpoint with the resulting RTSP address. Clients are only counted
 * here. CanStop reports true once that count reaches zero, or when the server says the source can
 * be stopped. Disposal stops the restream if Start got as far as setting the source address.
 */
using System;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Retranslator.Nodes;
using GARVOLIX.MarshalObjects.Tasks.Retranslator;
using GARVOLIX.TaskServer.Core;
using Streaming;
using Strings = GARVOLIX.TaskServer.Core.Resource;

namespace GARVOLIX.TaskServer.Retranslator.Factory.Online
{
	class OnlineChannelStreamerByRtsp : BaseOnlineChannelStreamer
	{
		private readonly RtspStreamingServer _streamer;
		
		private Uri _streamingSourceUri;
		private Uri _rtspUri;

		private bool _isStart;
		private bool _streamerReleased;
		private int _clientCount;

		private bool _disposed;

		public OnlineChannelStreamerByRtsp(MarshalStartNodeOnlineInfo startOnlineInfo,
										  RetranslatorId retranslatorId,
										  bool isTcp)
			: base(startOnlineInfo, retranslatorId, isTcp)
		{
			// Throws if the shared server already exists with the other backend protocol setting.
			_streamer = RtspStreamingServerSinglenton.GetInstance(startOnlineInfo.UseTcpBackendRtspStreaming);
			// The client that starts the relay is its first client, as in the SDK streamer.
			_clientCount = 1;
			_streamerReleased = false;
		}

		public override bool IsStart
		{
			get
			{
				return _isStart;
			}
		}

		public override StartRetranslatorResult Start()
		{
			if (_disposed)
				throw new ObjectDisposedException("Object is disposed");

			var channel = _startOnlineInfo.Channel;
			var streamType = _startOnlineInfo.StreamType;
			// First throws InvalidOperationException when no stream has the requested type, before
			// the address check runs.
			var rtspLink = channel.Streams.First(x => x.Type == streamType).RtspLink;

			if (String.IsNullOrEmpty(rtspLink) || !rtspLink.Contains("rtsp://"))
			{
				var message = String.Format(Strings.OnlineChannelStreamerByRtsp_InvalidChannelAddress, channel.CoupledDevice.Name, channel.Name);
				throw new ArgumentException(message);
			}
			
			var port = (ushort)_startOnlineInfo.Port;
			_streamingSourceUri = new Uri(rtspLink);

			var user = channel.CoupledDevice.Login;
			var password = channel.CoupledDevice.Password;
			// The port is passed by reference, and the value left after the call goes into the
			// returned endpoint.
			_rtspUri = _streamer.StartStreaming(_streamingSourceUri, ref port, user, password);

			
			_isStart = true;
			var ipe = new System.Net.IPEndPoint(_streamer.ServerIpAddress, port);
			// The null first argument and the filled fourth one are the reverse of the SDK
			// streamer, which returns init bytes and no RTSP address.
			return new StartRetranslatorResult(null, ipe, _translatorIp, _rtspUri.ToString(), _isTcp);
		}

		public override void AddClient(RetranslatorId retranslatorId)
		{
			_clientCount++;
			_streamerReleased = false;
		}

		public override void RemoveClient(RetranslatorId retranslatorId)
		{
			// The relay is marked released once every added client has been removed.
			_clientCount--;
			_streamerReleased = _clientCount <= 0;
		}

		public override bool CanStop()
		{
			return _streamerReleased || _streamer.CanBeStopped(_streamingSourceUri);
		}

		public override void ChangeSpeed(bool isIncrease)
		{
		}

		public override void ChangeStream(MarshalStreamTypes streamTypes)
		{
		}

		protected override void DisposeInternal()
		{
			if (!_disposed)
			{

				if (_streamingSourceUri != null)
				{
					_streamer.StopStreaming(_streamingSourceUri, _rtspUri);
				}

				_isStart = false;
				_disposed = true;
			}
		}
	}

}
