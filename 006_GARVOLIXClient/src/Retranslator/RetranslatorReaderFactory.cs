using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Archive;
using GARVOLIX.Client.Retranslator.Interfaces;
using GARVOLIX.Client.Retranslator.Readers.Archive;
using GARVOLIX.Client.Retranslator.Readers.Online;
using GARVOLIX.Client.Retranslator.Readers.Online.Observers;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.Client.Retranslator
{
    /// <summary>
    /// Creates the readers of streams the server relays, and keeps, per observer, which channel
    /// stream it watches, so a cell can tell whether another cell still watches the same stream.
    /// </summary>
    public static class RetranslatorReaderFactory
    {
        private sealed class StreamReaderInfo
        {
            public Guid Channel;
            public MarshalStreamTypes StreamType;
            public object Reader;
        }

        private static readonly object SyncRoot = new object();

        /// <summary>
        /// The stream each observer watches, by the observer's identificator.
        /// </summary>
        private static readonly Dictionary<Guid, StreamReaderInfo> Readers = new Dictionary<Guid, StreamReaderInfo>();

        /// <summary>
        /// A reader of the channel's live stream relayed by the server; the observer now watches
        /// that stream.
        /// </summary>
        public static IRetranslatorStreamReader CreateReader(Guid channel, MarshalStreamTypes streamType, string serverId, IStreamObserver observer)
        {
            var reader = new OnlineStreamReader(channel, streamType, serverId, observer);
            Register(observer, channel, streamType, reader);
            return reader;
        }

        /// <summary>
        /// An RTSP stream is opened by the media source itself: only the observer's stream is
        /// noted, and the returned info holds no reader.
        /// </summary>
        public static object CreateRtspReader(Guid channel, MarshalStreamTypes streamType, string serverId, IStreamObserver observer)
        {
            return Register(observer, channel, streamType, null);
        }

        /// <summary>
        /// A reader of an archive file on the server from the given position; a download reads
        /// through a large receive buffer.
        /// </summary>
        public static IRetranslatorStreamReader CreateReader(string path, DateTime position, string serverId, bool isDownload)
        {
            return new ArchiveFileStreamReader(path, position, serverId, isDownload);
        }

        /// <summary>
        /// A reader of a device record relayed by the server from the given offset.
        /// </summary>
        public static IRetranslatorStreamReader CreateReader(clPlayBackDeviceRecord record, TimeSpan position, string serverId)
        {
            return new ArchiveRecordStreamReader(record, position, serverId);
        }

        /// <summary>
        /// How many observers other than the given one watch the channel's stream of that type.
        /// </summary>
        public static int GetCountReader(Guid channel, MarshalStreamTypes streamType, Guid identificator)
        {
            lock (SyncRoot)
            {
                return Readers.Count(pair => pair.Key != identificator && pair.Value.Channel == channel && pair.Value.StreamType == streamType);
            }
        }

        /// <summary>
        /// The observer now watches the other stream of its channel.
        /// </summary>
        public static void UpdateStreamReaderInfo(IStreamObserver observer, MarshalStreamTypes streamType)
        {
            lock (SyncRoot)
            {
                StreamReaderInfo info;
                if (Readers.TryGetValue(observer.GetIdentificator, out info))
                {
                    info.StreamType = streamType;
                    Logger.Debug(Resource.RetranslatorReaderFactory_UpdateOnlyOneSourceChanged);
                }
            }
        }

        /// <summary>
        /// A disposed reader no longer counts, unless its observer has moved on to another reader.
        /// </summary>
        internal static void Remove(OnlineStreamReader reader)
        {
            lock (SyncRoot)
            {
                StreamReaderInfo info;
                if (Readers.TryGetValue(reader.Observer.GetIdentificator, out info) && ReferenceEquals(info.Reader, reader))
                {
                    Readers.Remove(reader.Observer.GetIdentificator);
                }
            }
        }

        private static StreamReaderInfo Register(IStreamObserver observer, Guid channel, MarshalStreamTypes streamType, object reader)
        {
            var info = new StreamReaderInfo { Channel = channel, StreamType = streamType, Reader = reader };
            lock (SyncRoot)
            {
                Readers[observer.GetIdentificator] = info;
            }
            return info;
        }
    }
}
