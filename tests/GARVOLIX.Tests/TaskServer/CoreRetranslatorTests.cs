/*
 * Checks that a retranslator command written with ToBytes is found again by ToRetranslatorCommand
 * in a buffer where it follows other bytes, and that the reported position is where the command
 * starts. It also checks that the satellite cleaner queue hands each path out once, whether
 * StartSync or StartAsync queued it.
 */
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Retranslator.Commands;
using GARVOLIX.MarshalObjects.Marshal.Retranslator.Helpers;
using GARVOLIX.TaskServer.ArchiveService.Cleaner.SatelliteNode;
using Xunit;

namespace GARVOLIX.Tests.TaskServer
{
    public class CoreRetranslatorTests
    {
        [Theory]
        [InlineData(RetranslatorCommand.Stop)]
        [InlineData(RetranslatorCommand.EndOfPartFile)]
        [InlineData(RetranslatorCommand.ArchiveLastPackage)]
        [InlineData(RetranslatorCommand.ReplayFinish)]
        public void CommandSentAfterFrameData_IsFoundAtItsPosition(RetranslatorCommand command)
        {
            var frame = new byte[] { 1, 2, 3, 4, 5 };
            // The command follows five frame bytes, so the expected position is 5.
            var buffer = frame.Concat(command.ToBytes()).ToArray();

            int position;
            Assert.Equal(command, buffer.ToRetranslatorCommand(out position));
            Assert.Equal(frame.Length, position);
        }

        [Fact]
        public void CommandAfterTheTailOfAnEarlierFrame_IsFoundAtItsPosition()
        {
            // The tail is the closing tag of an earlier command, so the search must not match that
            // earlier end; the new command starts right after it, at the tail's length.
            var tail = System.Text.Encoding.UTF8.GetBytes("</RetranslatorCommand>");
            var buffer = tail.Concat(RetranslatorCommand.ArchiveLastPackage.ToBytes()).ToArray();

            int position;
            Assert.Equal(RetranslatorCommand.ArchiveLastPackage, buffer.ToRetranslatorCommand(out position));
            Assert.Equal(tail.Length, position);
        }

        [Fact]
        public void SatelliteCleanerQueue_HandsEachDeletedPathOnOnce()
        {
            var queue = new ArchiveCleanerCashFileQueueManager();
            // The first DequeueAll empties the queue, so only the two paths added below are
            // counted.
            queue.DequeueAll();
            queue.StartSync(@"D:\archive\a");
            queue.StartAsync(@"D:\archive\b");

            // The paths are sorted before comparing, so the check does not depend on the order in
            // which the two starts reach the queue.
            Assert.Equal(new[] { @"D:\archive\a", @"D:\archive\b" }, queue.DequeueAll().OrderBy(p => p));
            // A second drain is empty, so each path was handed out only once.
            Assert.Empty(queue.DequeueAll());
        }
    }
}
