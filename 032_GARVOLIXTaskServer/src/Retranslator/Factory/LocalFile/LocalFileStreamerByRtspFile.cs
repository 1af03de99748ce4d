/*
 * Streams a recorded file through a streamer made by RetranslatorStreamerFactory and registers the
 * retranslator id as its client at construction. Start starts that streamer and returns its init
 * bytes and endpoint. Speed changes reach it only when it is a FileBaseStreamer. If the streamer
 * reports it has closed, the handler unsubscribes and stops it. Disposal unsubscribes and then
 * disposes it.
 */
using System;
using GARVOLIX.TaskServer.Retranslator.Streamers;
using GARVOLIX.TaskServer.Retranslator.Streamers.Archive;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Tasks.Retranslator;

namespace GARVOLIX.TaskServer.Retranslator.Factory.LocalFile
{
    internal class LocalFileStreamerByRtspFile : BaseLocalFileStreamer
    {
        private readonly BaseStreamer _streamer;

        public LocalFileStreamerByRtspFile(MarshalRecordFile recordFile, DateTime position, RetranslatorId retranslatorId)
            : base(recordFile, position, retranslatorId)
        {
            // Passing true as the third argument is the only difference from
            // LocalFileStreamerBySdk, which passes false.
            _streamer = RetranslatorStreamerFactory.CreateStreamer(recordFile, position, true);
            _streamer.OnStreamerClosed += newStreamer_OnStreamerClosed;
            _streamer.AddClient(_retranslatorId);
        }

        public override bool IsStart
        {
            get { return _streamer.IsStart; }
        }

        public override StartRetranslatorResult Start()
        {
            _streamer.Start();
            // Unlike the RTSP variant, this result carries init bytes and an endpoint, and its URI
            // is null.
            return new StartRetranslatorResult(_streamer.InitBytes, _streamer.IPEndPoint, _translatorIp, null, true);
        }

        public override void ChangeSpeed(bool isIncrease)
        {
            // Streamers that are not FileBaseStreamer ignore speed requests silently.
            var fileBaseStreamer = _streamer as FileBaseStreamer;
            if (fileBaseStreamer == null)
            {
                return;
            }

            if (isIncrease)
            {
                fileBaseStreamer.IncreaseSpeed();
            }
            else
            {
                fileBaseStreamer.DecreaseSpeed();
            }
        }

        protected override void DisposeInternal()
        {
            // Unsubscribing first keeps the close handler from calling Stop if Dispose raises
            // OnStreamerClosed.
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

            // Unsubscribing before Stop means the handler runs at most once per streamer, even if
            // Stop raises the event again.
            streamer.OnStreamerClosed -= newStreamer_OnStreamerClosed;
            streamer.Stop();
        }
    }
}
