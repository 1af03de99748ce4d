/*
 * Checks that the player service's data types survive a DataContractSerializer round trip through
 * memory. It also checks that the insufficient-memory fault carries a non-empty message when built
 * without one.
 */
using System.IO;
using System.Runtime.Serialization;
using GARVOLIX.PlayerServiceAPI;
using Xunit;

namespace GARVOLIX.Tests.PlayerServiceAPI
{
    public class PlayerServiceContractTests
    {
        [Fact]
        public void StreamParametersCrossTheWire()
        {
            var serializer = new DataContractSerializer(typeof(StreamParameters));
            var stream = new MemoryStream();
            // Distinct values in each field, so a field lost or swapped in transit changes the
            // copy.
            serializer.WriteObject(stream, new StreamParameters(1920, 1080, 4096, 25, CodecType.H265, 77));
            // The stream must be rewound after writing, or ReadObject would start at its end.
            stream.Position = 0;
            var copy = (StreamParameters)serializer.ReadObject(stream);
            Assert.Equal(CodecType.H265, copy.CodecType);
            Assert.Equal(77, copy.Position);
            Assert.Equal(1080u, copy.FrameHeight);
        }

        [Fact]
        public void InsufficientMemoryFaultDefaultsToResourceText()
        {
            // The constructor without arguments must still leave a readable message.
            Assert.False(string.IsNullOrEmpty(new InsufficientMemoryFault().Message));
        }

        [Fact]
        public void InsufficientMemoryFaultCrossesTheWire()
        {
            var serializer = new DataContractSerializer(typeof(InsufficientMemoryFault));
            var stream = new MemoryStream();
            serializer.WriteObject(stream, new InsufficientMemoryFault("no memory for the frame"));
            stream.Position = 0;
            // A message passed in must come back unchanged after deserialization.
            Assert.Equal("no memory for the frame", ((InsufficientMemoryFault)serializer.ReadObject(stream)).Message);
        }
    }
}
