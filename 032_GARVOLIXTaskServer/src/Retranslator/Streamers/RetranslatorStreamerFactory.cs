/*
 * Builds retranslator streamers, picking a concrete BaseStreamer by source: online node info
 * yields TCP or UDP, a record file yields RTSP or plain local-file streaming, and a device record
 * always yields the device file streamer. Each call makes a fresh CancellationTokenSource that the
 * factory keeps no reference to, so only the new streamer holds it.
 */
using System;
using System.Threading;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Retranslator.Nodes;
using GARVOLIX.TaskServer.Retranslator.Streamers.Archive;
using GARVOLIX.TaskServer.Retranslator.Streamers.Online;

namespace GARVOLIX.TaskServer.Retranslator.Streamers
{
    internal static class RetranslatorStreamerFactory
    {
        internal static BaseStreamer CreateStreamer(MarshalStartNodeOnlineInfo streamerInfo, bool isTcp)
        {
            var source = new CancellationTokenSource();

            if (isTcp)
            {
                return new OnlineTcpStreamer(streamerInfo, source);
            }

            return new OnlineUdpStreamer(streamerInfo, source);
        }

        /// <summary>
        /// Here the position is an absolute DateTime, unlike the TimeSpan offset used for device
        /// records below.
        /// </summary>
        internal static BaseStreamer CreateStreamer(MarshalRecordFile recordFile, DateTime positon, bool isRtsp)
        {
            var source = new CancellationTokenSource();

            if (isRtsp)
            {
                return new ArchiveTcpLocalRtspFileStreamer(recordFile, positon, source);
            }

            return new ArchiveTcpLocalFileStreamer(recordFile, positon, source);
        }

        internal static BaseStreamer CreateStreamer(MarshalDevice device, MarshalChannel channel, MarshalDeviceRecord record, TimeSpan positon)
        {
            var source = new CancellationTokenSource();
            return new ArchiveTcpDeviceFileStreamer(device, channel, record, positon, source);
        }
    }
}
