using System;
using System.Runtime.InteropServices;

namespace GARVOLIX.NativePlayerWrap
{
    /// <summary>
    /// The decoded frame size reported by the native player.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct FrameSize
    {
        public uint Width;
        public uint Height;

        public FrameSize(uint width, uint height)
        {
            Width = width;
            Height = height;
        }
    }

    /// <summary>
    /// Bitrate kinds of the native player; it reports the others by number.
    /// </summary>
    public enum BitrateType
    {
        NoBitrate
    }

    /// <summary>
    /// Codecs of the native player; it reports the others by number.
    /// </summary>
    public enum CodecType
    {
        UnknownCodec
    }

    /// <summary>
    /// Containers of the native player; it reports the others by number.
    /// </summary>
    public enum ContainerType
    {
        UnknownContainerType
    }

    /// <summary>
    /// The stream description the native player fills in (GetStreamInfo) or sends as the payload
    /// of its stream info event. A negative Fps means the frame rate is not known yet.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class StreamInfo
    {
        public FrameSize FrameSize;
        public uint Bitrate;
        public BitrateType BitrateType;
        public CodecType CodecType;
        public ContainerType ContainerType;
        [MarshalAs(UnmanagedType.I1)]
        public bool HasVideo;
        [MarshalAs(UnmanagedType.I1)]
        public bool HasAudio;
        public int Fps;
        private long _naturalDurationMilliseconds;

        /// <summary>
        /// Used when the structure is read from native memory.
        /// </summary>
        private StreamInfo()
        {
        }

        public StreamInfo(uint width, uint height, uint bitrate, BitrateType bitrateType, CodecType codecType,
            ContainerType containerType, bool hasVideo, bool hasAudio, int fps, long naturalDurationMilliseconds)
        {
            FrameSize = new FrameSize(width, height);
            Bitrate = bitrate;
            BitrateType = bitrateType;
            CodecType = codecType;
            ContainerType = containerType;
            HasVideo = hasVideo;
            HasAudio = hasAudio;
            Fps = fps;
            _naturalDurationMilliseconds = naturalDurationMilliseconds;
        }

        public TimeSpan NaturalDuration
        {
            get { return TimeSpan.FromMilliseconds(_naturalDurationMilliseconds); }
        }
    }
}
