/*
 * Builds media sources for live and recorded video by taking a reader from
 * RetranslatorReaderFactory, wrapping it in a stream and handing that stream to a source class.
 * Live channels go either through a RetranslatorStream inside an SdkStreamMediaSource or through
 * an RtspStreamStub inside an RtspStreamMediaSource. Server files go either straight to an
 * RtspFileMediaSource or through a RetranslatorStream inside an SdkFileMediaSource. A
 * FakeMediaSource over a start, end and initial time can also be created. All methods are static
 * and keep no state between calls.
 */
using System;
using GARVOLIX.Client.Archive;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Retranslator;
using GARVOLIX.Client.Retranslator.Readers.Online.Observers;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MediaSource.MediaSources.FakeSource;
using GARVOLIX.MediaSource.MediaSources.RetranslatorStreams;
using GARVOLIX.MediaSource.MediaSources.Rtsp;
using GARVOLIX.MediaSource.MediaSources.Sdk;

namespace GARVOLIX.MediaSource.MediaSources
{
    public class MediaSourceFactory
    {
        public static IStreamMediaSource CreateFromRetranslatorStream(
            Guid channel, 
            MarshalStreamTypes streamType, 
            int vendorId, 
            string serverId, 
            IStreamObserver observer,
            int userdata = 0)
        {
            var reader = RetranslatorReaderFactory.CreateReader(channel, streamType, serverId, observer);
            var stream = new RetranslatorStream(vendorId, reader);

            return new SdkStreamMediaSource(stream, userdata);
        }
        
        public static IStreamMediaSource CreateFromRtspStream(
            Guid channel, 
            MarshalStreamTypes streamType, 
            int vendorId, 
            string serverId, 
            IStreamObserver observer,
            int userdata = 0)
        {
            RetranslatorReaderFactory.CreateRtspReader(channel, streamType, serverId, observer);
            var stream = new RtspStreamStub(channel, streamType, serverId, observer);

            return new RtspStreamMediaSource(stream, userdata);
        }

        public static IFileMediaSource CreateFromServerFileStream(
            string path,
            clChannel channel,
            string serverId, 
            DateTime dateCurrent,
            bool isRtspEnabled,
            DateTime start,
            DateTime end)
        {
            // When RTSP is enabled, serverId and channel are not used, and the source gets only
            // the path, the time range and the current date.
            if (isRtspEnabled)
            {
                return new RtspFileMediaSource(path, start, end, dateCurrent);
            }
            
            var reader = RetranslatorReaderFactory.CreateReader(path, dateCurrent, serverId, false);
            var stream = new RetranslatorStream(channel.Vendor.Id, reader);

            // The current date becomes the initial position, and the path is passed along with the
            // stream. The last argument is fixed at 0.
            return new SdkFileMediaSource(stream, start, end, dateCurrent, path, 0);
        }

        public static IMediaSource CreateFromServerFileStream(clPlayBackDeviceRecord record, int vendorId, string serverId, TimeSpan timeSeek)
        {
            var reader = RetranslatorReaderFactory.CreateReader(record, timeSeek, serverId);
            var stream = new RetranslatorStream(vendorId, reader);

            // The record's start time serves as both the range start and the initial position, and
            // no path is given. timeSeek reaches only the reader.
            return new SdkFileMediaSource(stream, record.StartTime, record.EndTime, record.StartTime, null, 0);
        }
        
        public static IMediaSource GetFakeMediaSource(DateTime start, DateTime end, DateTime initial)
        {
            return new FakeMediaSource(start, end, initial);
        }
    }
}
