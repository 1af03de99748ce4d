using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.Plugin3.Sunell.Streams;
using GARVOLIX.SdkWrapper.Sunell;
using Xunit;

namespace GARVOLIX.Tests.PluginCore
{
    public class EncodeModeTests
    {
        /// <summary>
        /// The recorder casts a stream's encode mode, as the plug-in reports it, to the archive's
        /// (RecordingPackageSdk): a codec both name, and one the plug-in doesn't know, keep their
        /// meaning across.
        /// </summary>
        [Theory]
        [InlineData(SunellEncoderType.MJpeg, MarshalEncodeModes.Mjpg)]
        [InlineData(SunellEncoderType.Unknown, MarshalEncodeModes.Unknown)]
        public void StreamEncodeModeCrossesToTheArchivesMode(SunellEncoderType sdk, MarshalEncodeModes archive)
        {
            Assert.Equal(archive, (MarshalEncodeModes)SunellStream.ToVideoEncodeMode(sdk));
        }
    }
}
