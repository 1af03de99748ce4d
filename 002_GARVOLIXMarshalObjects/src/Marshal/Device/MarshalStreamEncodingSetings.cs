/*
 * Describes a stream's video and audio encoding. MarshalImageSize turns any invalid width or
 * height into a 0x0 size, and MarshalStreamEncodingSetings bundles that size with the video and
 * audio codecs, frame rate, bitrate mode, bitrate and I-frame value, all set once by its
 * constructor.
 */
using GARVOLIX.MarshalObjects.Marshal.Archive;

namespace GARVOLIX.MarshalObjects.Marshal.Device
{
    [System.Serializable]
    public class MarshalImageSize
    {
        private const int InvalidWidth = 0;
        private const int InvalidHeight = 0;

        public int Width { get; private set; }
        public int Height { get; private set; }

        /// <summary>
        /// If either side is zero or negative, both become 0, so (1920, -1) yields 0x0 and never a
        /// half-valid size.
        /// </summary>
        public MarshalImageSize(int width, int height)
        {
            if (width <= 0 || height <= 0)
            {
                Width = InvalidWidth;
                Height = InvalidHeight;
            }
            else
            {
                Width = width;
                Height = height;
            }
        }

        /// <summary>
        /// Prints width x height, such as 1280x720; a rejected size prints 0x0.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}x{1}", Width, Height);
        }
    }

    [System.Serializable]
    public class MarshalStreamEncodingSetings : MarshalObject
    {
        public MarshalEncodeModes VideoEncodeMode { get; private set; }
        public MarshalImageSize Resolution { get; private set; }
        public int Framerate { get; private set; }
        public MarshalBitrateModes BitrateMode { get; private set; }
        public int Bitrate { get; private set; }
        public int IFrame { get; private set; }
        public MarshalAudioEncodeModes AudioEncodeMode { get; private set; }

        /// <summary>
        /// Each argument is stored as given, with no range checks on framerate, bitrate or iframe.
        /// </summary>
        public MarshalStreamEncodingSetings(
            MarshalEncodeModes videoEncodeMode
            , MarshalImageSize resolution
            , int framerate
            , MarshalBitrateModes bitrateMode
            , int bitrate
            , int iframe
            , MarshalAudioEncodeModes audioEncodeMode)
        {
            VideoEncodeMode = videoEncodeMode;
            Resolution = resolution;
            Framerate = framerate;
            BitrateMode = bitrateMode;
            Bitrate = bitrate;
            IFrame = iframe;
            AudioEncodeMode = audioEncodeMode;
        }
    }
}
