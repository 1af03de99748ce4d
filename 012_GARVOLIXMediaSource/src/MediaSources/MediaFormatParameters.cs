/*
 * Holds the frame width and height, codec name, bit rate and frame rate of a media stream. All
 * five are set in the constructor, and afterwards only code in the same assembly can change them.
 */
namespace GARVOLIX.MediaSource.MediaSources
{
    public class MediaFormatParameters
    {
        public MediaFormatParameters(int frameWidth, int frameHeight, string codec, int bitRate, int fps)
        {
            FrameWidth = frameWidth;
            FrameHeight = frameHeight;
            Codec = codec;
            BitRate = bitRate;
            Fps = fps;
        }

        public int FrameWidth { get; internal set; }
        public int FrameHeight { get; internal set; }
        public string Codec { get; internal set; }
        public int BitRate { get; internal set; }
        public int Fps { get; internal set; }
    }
}
