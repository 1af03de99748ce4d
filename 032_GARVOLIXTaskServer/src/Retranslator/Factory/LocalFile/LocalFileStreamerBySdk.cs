/*
 * Streams a recorded file through a factory-built streamer created with its third flag set to
 * false, and adds the retranslator id as a client in the constructor. Start starts that streamer
 * and returns its init bytes and endpoint without a URI. ChangeSpeed works only when the streamer
 * is a FileBaseStreamer. A close event from the streamer unsubscribes the handler and stops it.
 * DisposeInternal unsubscribes and then disposes it.
 */
using System;
using GARVOLIX.TaskServer.Retranslator.Streamers;
using GARVOLIX.TaskServer.Retranslator.Streamers.Archive;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Tasks.Retranslator;

namespace GARVOLIX.TaskServer.Retranslator.Factory.LocalFile
{
    internal class LocalFileStreamerBySdk : BaseLocalFileStreamer
    {
        private readonly BaseStreamer _streamer;

        public LocalFileStreamerBySdk(MarshalRecordFile recordFile, DateTime position, RetranslatorId retranslatorId)
            : base(recordFile, position, retranslatorId)
        {
            // The false argument here is the only difference from LocalFileStreamerByRtspFile,
            // which passes true.
            _streamer = RetranslatorStreamerFactory.CreateStreamer(recordFile, position, false);
            _streamer.OnStreamerClosed += newStreamer_OnStreamerClosed;
            // The client is registered right after construction, before Start is called.
            _streamer.AddClient(_retranslatorId);
        }

        public override bool IsStart
        {
            get { return _streamer.IsStart; }
        }

        public override StartRetranslatorResult Start()
        {
            _streamer.Start();
            return new StartRetranslatorResult(_streamer.InitBytes, _streamer.IPEndPoint, _translatorIp, null, true);
        }

        public override void ChangeSpeed(bool isIncrease)
        {
            // For any other streamer type, speed requests are dropped without error.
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
            // The handler is removed first, so disposing the streamer cannot trigger its Stop
            // call.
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

            // Removing the handler before Stop prevents a second run if Stop raises
            // OnStreamerClosed again.
            streamer.OnStreamerClosed -= newStreamer_OnStreamerClosed;
            streamer.Stop();
        }
    }
}
