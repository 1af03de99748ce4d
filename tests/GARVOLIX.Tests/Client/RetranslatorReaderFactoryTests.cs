/*
 * Checks how RetranslatorReaderFactory counts RTSP readers per channel and stream type when one
 * observer is left out of the count. It also checks how that count follows an observer moved to
 * another stream.
 */
using System;
using GARVOLIX.Client.Retranslator;
using GARVOLIX.Client.Retranslator.Readers.Online.Observers;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.TaskClient.Perimeters;
using Xunit;

namespace GARVOLIX.Tests.Client
{
    public class RetranslatorReaderFactoryTests
    {
        /// <summary>
        /// A minimal observer with a fixed id; it ignores status reports.
        /// </summary>
        private sealed class Observer : IStreamObserver
        {
            private readonly Guid _id = Guid.NewGuid();

            public Guid GetIdentificator
            {
                get { return _id; }
            }

            public void SendStatus(Guid channel, MarshalStreamTypes type, StreamStatus status)
            {
            }
        }

        [Fact]
        public void CountLeavesOutTheAskingObserverAndFollowsStreamChanges()
        {
            // The factory is static and shared, so a fresh channel guid keeps this test's readers
            // apart from any others.
            var channel = Guid.NewGuid();
            var first = new Observer();
            var second = new Observer();
            RetranslatorReaderFactory.CreateRtspReader(channel, MarshalStreamTypes.MainStream, "server", first);
            RetranslatorReaderFactory.CreateRtspReader(channel, MarshalStreamTypes.MainStream, "server", second);

            // Two readers are on MainStream, and leaving out the asking observer gives 1.
            Assert.Equal(1, RetranslatorReaderFactory.GetCountReader(channel, MarshalStreamTypes.MainStream, first.GetIdentificator));

            RetranslatorReaderFactory.UpdateStreamReaderInfo(second, MarshalStreamTypes.ExtraStream1);

            // Once the second observer moves to ExtraStream1, none is left on MainStream apart
            // from the first, and one is counted on ExtraStream1.
            Assert.Equal(0, RetranslatorReaderFactory.GetCountReader(channel, MarshalStreamTypes.MainStream, first.GetIdentificator));
            Assert.Equal(1, RetranslatorReaderFactory.GetCountReader(channel, MarshalStreamTypes.ExtraStream1, first.GetIdentificator));
        }
    }
}
