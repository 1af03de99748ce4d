using System;
using System.Linq;
using GARVOLIX.IntegrationInterface.Exceptions;
using GARVOLIX.IntegrationInterface.XmlSchemas;
using Xunit;

namespace GARVOLIX.Tests.IntegrationInterface
{
    public class IntegrationProtocolTests
    {
        [Fact]
        public void EveryExceptionCodeIsADistinctMessageCode()
        {
            // The service turns ex.Code back into a MessageError to pick the error text.
            var codes = typeof(IntegrationBaseException).Assembly.GetTypes()
                .Where(t => typeof(IntegrationBaseException).IsAssignableFrom(t) && !t.IsAbstract)
                .Select(t => ((IntegrationBaseException)Activator.CreateInstance(t)).Code)
                .ToList();
            Assert.Equal(21, codes.Count);
            Assert.Equal(codes.Count, codes.Distinct().Count());
            Assert.All(codes, c => Assert.True(Enum.IsDefined(typeof(MessageEnum.MessageError), c), c.ToString()));
        }

        [Theory]
        [InlineData(typeof(VideoFileStreamingOut))]
        [InlineData(typeof(VideoFileStreamingByEventOut))]
        [InlineData(typeof(ChannelVideoFragmentStreamingFromLocalArchiveOut))]
        [InlineData(typeof(ChannelVideoFragmentStreamingFromDeviceArchiveOut))]
        public void StreamedRepliesCarryTheVideoAsAStreamBody(Type reply)
        {
            // WCF streaming sends the body as it is read only when the body member is a Stream.
            Assert.Equal(typeof(System.IO.Stream), reply.GetField("FileContent").FieldType);
        }
    }
}
