/*
 * Wraps a BaseStreamer built from the start info and forwards start, client, stop-check and
 * stream-change calls to it. The constructor registers the creating retranslator as the first
 * client and subscribes to the closed event, whose handler unsubscribes and stops the streamer.
 * Disposal unsubscribes and disposes it.
 */
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Retranslator.Commands;
using GARVOLIX.MarshalObjects.Marshal.Retranslator.Nodes;
using GARVOLIX.MarshalObjects.Tasks.Retranslator;
using GARVOLIX.TaskServer.Retranslator.Streamers;
using GARVOLIX.TaskServer.Retranslator.Streamers.Archive;
using System;

namespace GARVOLIX.TaskServer.Retranslator.Factory.Online
{
	class OnlineChannelStreamerBySdk : BaseOnlineChannelStreamer
	{
		private readonly BaseStreamer _streamer;

		public OnlineChannelStreamerBySdk(MarshalStartNodeOnlineInfo startOnlineInfo,
										  RetranslatorId retranslatorId,
										  bool isTcp)
			: base(startOnlineInfo, retranslatorId, isTcp)
		{
			_streamer = RetranslatorStreamerFactory.CreateStreamer(_startOnlineInfo, _isTcp);

			_streamer.OnStreamerClosed += newStreamer_OnStreamerClosed;
			// With BaseStreamer's own AddClient, which allows one client, any further AddClient
			// throws until this one is removed.
			_streamer.AddClient(_retranslatorId);
		}

		public override bool IsStart
		{
			get
			{
				return _streamer.IsStart;
			}
		}

		public override StartRetranslatorResult Start()
		{
			_streamer.Start();
			return new StartRetranslatorResult(_streamer.InitBytes, _streamer.IPEndPoint, _translatorIp, null, _isTcp);
		}

		public override void AddClient(RetranslatorId retranslatorId)
		{
			_streamer.AddClient(retranslatorId);
		}

		public override void RemoveClient(RetranslatorId retranslatorId)
		{
			_streamer.RemoveClient(retranslatorId);
		}

		public override bool CanStop()
		{
			return _streamer.CanStop();
		}

		public override void ChangeSpeed(bool isIncrease)
		{
			// Only file-based streamers change speed; for any other streamer the call does
			// nothing.
			var streamer = _streamer as FileBaseStreamer;
			if (streamer == null)
			{
				return;
			}

			if (isIncrease)
			{
				streamer.IncreaseSpeed();
			}
			else
			{
				streamer.DecreaseSpeed();
			}
		}

		public override void ChangeStream(MarshalStreamTypes streamTypes)
		{
			_streamer.ChangeStream(streamTypes);
		}

		protected override void DisposeInternal()
		{
			//обработчик onClose
			_streamer.OnStreamerClosed -= newStreamer_OnStreamerClosed;
			_streamer.Dispose();
		}

		private void newStreamer_OnStreamerClosed(object sender, EventArgs e)
		{
			var streamer = sender as BaseStreamer;
			if (streamer == null)
			{
				return;
			}

			// When BaseStreamer raises this event, its own Stop has already run, so this call
			// returns at its started check.
			streamer.OnStreamerClosed -= newStreamer_OnStreamerClosed;
			streamer.Stop();
		}
	}
}
