/*
 * Chooses how a channel's files are joined. An RTSP-based provider is returned when the channel's
 * coupled device has RTSP enabled, and an ffmpeg-based provider otherwise, with a new instance
 * built on each call.
 */
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Processors;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.PipelineBuilders
{
    public static class ConcatenatorProviderFactory
    {
        public static IConcatenatorProvider GetConcatenatorProvider(MarshalChannel channel)
        {
            if (channel.CoupledDevice.RtspEnabled)
                return new RtspConcatenatorProvider();

            return new FFmpegConcatenatorProvider();
        }
    }
}
