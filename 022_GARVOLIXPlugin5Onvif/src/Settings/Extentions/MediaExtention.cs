/*
 * Translates media settings between the ONVIF types found in device profiles and the strings kept
 * in settings, with one converter class each for audio codec, video resolution and video codec.
 * Each pair of extension methods runs in opposite directions. Any value without a mapping throws
 * NotImplementedException. Reading a video codec string also writes the H.264 or MPEG-4 profile it
 * implies into the configuration object passed in.
 */
using GARVOLIX.Plugin5.MediaManagment;
using GARVOLIX.PluginCore.Results.Streams.Enums;

namespace GARVOLIX.Plugin5.Onvif.Settings.Extentions
{
    public static class AudioCodecConverter
    {
        /// <summary>
        /// Maps each codec to a settings name: G711 is written under the mpG726 name, G726 as the
        /// literal "G726", and any other encoding throws.
        /// </summary>
        public static string ConvertAudioCodec(this AudioEncoding encoding)
        {
            switch (encoding)
            {
                case AudioEncoding.AAC:
                    return AudioEncodeModes.AAC.ToString();
                case AudioEncoding.G711:
                    return AudioEncodeModes.mpG726.ToString();
                case AudioEncoding.G726:
                    return "G726";
                default:
                    throw new System.NotImplementedException("Audio codec from profile not implemented");
            }
        }

        /// <summary>
        /// Reverses the mapping above using exact, case-sensitive comparison. Both mpG726 and A_LAW
        /// read back as G711, so G711 round-trips through mpG726, while A_LAW is only accepted on
        /// input.
        /// </summary>
        public static AudioEncoding ConvertAudioCodec(this string encoding)
        {
            if (encoding == AudioEncodeModes.AAC.ToString()) return AudioEncoding.AAC;
            if (encoding == AudioEncodeModes.mpG726.ToString() || encoding == AudioEncodeModes.A_LAW.ToString())
                return AudioEncoding.G711;
            if (encoding == "G726") return AudioEncoding.G726;

            throw new System.NotImplementedException("Audio codec from settings not implemented");
        }
    }

    public static class VideoResolutionConverter
    {
        /// <summary>
        /// Writes width and height joined by a semicolon, so 1280 by 720 becomes "1280;720".
        /// </summary>
        public static string ConvertResolution(this VideoResolution resolution)
        {
            return string.Format("{0};{1}", @resolution.Width, resolution.Height);
        }

        public static VideoResolution ConvertResolution(this string value)
        {
            // The string must split into exactly two parts. "1280;720" gives width 1280 and height
            // 720, "1280x720" is a single part and throws NotImplementedException, and a
            // non-numeric part makes int.Parse throw.
            var values = value.Split(';');
            if (values.Length == 2)
                return new VideoResolution { Width = int.Parse(values[0]), Height = int.Parse(values[1]) };

            throw new System.NotImplementedException("video resolution from settings not implemented");
        }
    }

    public static class VideoCodecConverter
    {
        /// <summary>
        /// GOV length given to a configuration only when none is passed in.
        /// </summary>
        private const int defaultIFrame = 25;

        /// <summary>
        /// For H264 the profile picks the name: Baseline gives H264BASE, High gives H264HIGH, and
        /// any other profile or a null configuration gives the plain H264 mode name.
        /// </summary>
        public static string ConverVideoCodec(this VideoEncoding encoding, H264Configuration h264Configuration)
        {
            switch (encoding)
            {
                case VideoEncoding.H264:
                    if (h264Configuration != null)
                    {
                        if (h264Configuration.H264Profile == H264Profile.Baseline)
                            return "H264BASE";

                        if (h264Configuration.H264Profile == H264Profile.High)
                            return "H264HIGH";
                    }
                    return VideoEncodeModes.H264.ToString();
                case VideoEncoding.MPEG4:
                    return VideoEncodeModes.MPEG4.ToString();
                case VideoEncoding.JPEG:
                    return VideoEncodeModes.Motion_JPEG.ToString();
                default:
                    throw new System.NotImplementedException("video codec from profile not implemented");
            }
        }

        /// <summary>
        /// Besides returning the encoding, writes the profile implied by the string onto the
        /// configuration passed in and keeps its GOV length. For example, an H264 configuration
        /// with GovLength 50 and profile Main, read with "H264HIGH", ends with GovLength 50 and
        /// profile High. Changes reach the caller only through a non-null configuration, which is
        /// updated in place, and Motion JPEG touches neither configuration.
        /// </summary>
        public static VideoEncoding ConvertVideoCodec(this string value, H264Configuration h264Configuration, Mpeg4Configuration mpeg4Configuration)
        {
            if (value == "H264BASE")
            {
                var iFrame = GetGovLength(h264Configuration);
                CreateOrUpdateH264Configuration(h264Configuration, iFrame, H264Profile.Baseline);
                return VideoEncoding.H264;
            }

            if (value == "H264HIGH")
            {
                var iFrame = GetGovLength(h264Configuration);
                CreateOrUpdateH264Configuration(h264Configuration, iFrame, H264Profile.High);
                return VideoEncoding.H264;
            }

            // The plain mode name maps back to Main, so any profile that ConverVideoCodec wrote as
            // plain H264 reads back as Main.
            if (value == VideoEncodeModes.H264.ToString())
            {
                var iFrame = GetGovLength(h264Configuration);
                CreateOrUpdateH264Configuration(h264Configuration, iFrame, H264Profile.Main);
                return VideoEncoding.H264;
            }

            if (value == VideoEncodeModes.MPEG4.ToString())
            {
                // MPEG-4 always gets the ASP profile, keeping the existing GOV length, or 25 when
                // there is no configuration.
                var iFrame = GetGovLength(mpeg4Configuration);
                CreateOrUpdateMpeg4Configuration(mpeg4Configuration, iFrame, Mpeg4Profile.ASP);
                return VideoEncoding.MPEG4;
            }

            if (value == VideoEncodeModes.Motion_JPEG.ToString())
            {
                return VideoEncoding.JPEG;
            }

            throw new System.NotImplementedException("video codec from settings not implemented");
        }

        private static int GetGovLength(H264Configuration h264Configuration)
        {
            if (h264Configuration != null) return h264Configuration.GovLength;
            return defaultIFrame;
        }

        private static int GetGovLength(Mpeg4Configuration mpeg4Configuration)
        {
            if (mpeg4Configuration != null) return mpeg4Configuration.GovLength;
            return defaultIFrame;
        }

        /// <summary>
        /// Returns the same object, with both fields overwritten, when one is given; otherwise it
        /// returns a new object holding the given values.
        /// </summary>
        private static H264Configuration CreateOrUpdateH264Configuration(H264Configuration current, int govLength, H264Profile profile)
        {
            if (current != null)
            {
                current.GovLength = govLength;
                current.H264Profile = profile;
                return current;
            }
            return new H264Configuration { GovLength = govLength, H264Profile = profile };
        }

        private static Mpeg4Configuration CreateOrUpdateMpeg4Configuration(Mpeg4Configuration current, int govLength, Mpeg4Profile profile)
        {
            if (current != null)
            {
                current.GovLength = govLength;
                current.Mpeg4Profile = profile;
                return current;
            }
            return new Mpeg4Configuration { GovLength = govLength, Mpeg4Profile = profile };
        }
    }
}
