/*
 * Adapts a retranslator reader to the stream interface a player consumes: each buffer the reader
 * raises is passed on as a FrameDataEventArgs to the NewFrameData handlers. The custom event
 * accessors tie the reader's Start and Stop to changes in the handler list, under _lockObject.
 * Speed and stream type changes go straight to the reader. Hardware rendering and the connection
 * protocol come from the global ClientParameters.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using GARVOLIX.Client.Retranslator.Interfaces;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MediaSource.MediaSources.Args;
using GARVOLIX.TaskClient.Core;

namespace GARVOLIX.MediaSource.MediaSources.RetranslatorStreams
{
    /// <summary>
    /// Device stream relayed by the server and read by a retranslator reader. The reader runs while
    /// someone listens to NewFrameData: it starts with the first subscriber and stops with the last,
    /// which raises OnStopTranslator. There is no RTSP link: the frames are pushed into the player.
    /// </summary>
    internal class RetranslatorStream : IRetranslatorStream
    {
        private readonly IRetranslatorStreamReader _reader;
        private readonly object _lockObject = new object();
        private EventHandler<FrameDataEventArgs> _newFrameData;

        public RetranslatorStream(int deviceVendorType, IRetranslatorStreamReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            DeviceVendorType = deviceVendorType;
            _reader = reader;
            // This subscription is kept for the whole life of the object, so the reader holds a
            // reference to this stream.
            _reader.OnReadBuffer += Reader_OnReadBuffer;
        }

        public int DeviceVendorType { get; set; }

        public void IncreaseSpeed()
        {
            _reader.IncreaseSpeed();
        }

        public void DecreaseSpeed()
        {
            _reader.DecreaseSpeed();
        }

        public event EventHandler<FrameDataEventArgs> NewFrameData
        {
            add
            {
                lock (_lockObject)
                {
                    // Start runs only when the list goes from no handlers to one. Example: adding
                    // A starts the reader, adding B does nothing more, removing A does nothing,
                    // and removing B stops the reader and raises OnStopTranslator.
                    var wasEmpty = _newFrameData == null;
                    _newFrameData += value;
                    if (wasEmpty)
                    {
                        _reader.Start();
                    }
                }
            }
            remove
            {
                bool stopped;
                lock (_lockObject)
                {
                    // Checked before the removal, so removing from an empty list, or removing an
                    // unknown handler while others remain, neither stops the reader nor raises the
                    // event.
                    var wasListened = _newFrameData != null;
                    _newFrameData -= value;
                    stopped = wasListened && _newFrameData == null;
                    if (stopped)
                    {
                        _reader.Stop();
                    }
                }

                // Raised after the lock is released, so OnStopTranslator handlers do not run while
                // other threads wait to subscribe.
                if (stopped)
                {
                    RaiseOnStopTranslator();
                }
            }
        }

        public event EventHandler OnStopTranslator;

        public string GetRtspLinkForStream()
        {
            return null;
        }

        /// <summary>
        /// No link is produced here; the reader switches the stream type itself, and its result is
        /// returned.
        /// </summary>
        public bool ChangeStreamType(MarshalStreamTypes streamType, CancellationToken token, out string newRtspLink)
        {
            newRtspLink = null;
            return _reader.ChangeStreamType(streamType, token);
        }

        public int IsHardwareRender()
        {
            return ClientParameters.IsHardwareRender;
        }

        public ProtocolType GetRtspConnectionProtocol()
        {
            // The integer setting is cast straight to ProtocolType, without a range check.
            return (ProtocolType)ClientParameters.RtspConnectionProtocol;
        }

        private void Reader_OnReadBuffer(object sender, StreamerBufferEventArgs e)
        {
            // The handler is copied to a local, so a handler removed on another thread between the
            // test and the call cannot leave a null to invoke; this read takes no lock.
            var handler = _newFrameData;
            if (handler != null)
            {
                handler(this, new FrameDataEventArgs(e.Buffer));
            }
        }

        private void RaiseOnStopTranslator()
        {
            var handler = OnStopTranslator;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
