/*
 * Tests for the archive cleaner's directory helper and its file queue holder, over a fresh
 * temporary directory with a sub folder that is deleted with its contents after each test. Write
 * creates a file whose content is its own name and sets its last write time, so ordering and age
 * depend only on the times the test gives.
 */
using System;
using System.IO;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.TaskServer.ArchiveService.Cleaner;
using GARVOLIX.TaskServer.ArchiveService.Cleaner.Holders;
using GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces;
using Xunit;
using QueuedFile = GARVOLIX.TaskServer.ArchiveService.Cleaner.Holders.ArchiveCleanerFile;

namespace GARVOLIX.Tests.TaskServer
{
    public class ArchiveCleanerTests : IDisposable
    {
        /// <summary>
        /// The GUID makes each test's directory unique, since xUnit creates a new instance of the
        /// class for each test.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "garvolix-cleaner-" + Guid.NewGuid().ToString("N"));

        public ArchiveCleanerTests()
        {
            // Creating the sub folder creates _dir along with it.
            Directory.CreateDirectory(Path.Combine(_dir, "sub"));
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        private FileInfo Write(string name, DateTime lastWrite)
        {
            var path = Path.Combine(_dir, name);
            File.WriteAllText(path, name);
            File.SetLastWriteTime(path, lastWrite);
            return new FileInfo(path);
        }

        [Fact]
        public void FilesToClean_OldestFirst_RecordingFilesLeftOut()
        {
            var now = DateTime.Now;
            Write("new.mkv", now.AddHours(-1));
            // The oldest file sits in the sub folder, so the helper must search subfolders to
            // return it first.
            Write(Path.Combine("sub", "oldest.mkv"), now.AddDays(-3));
            Write("middle.mkv", now.AddDays(-2));
            // Older than all the others, so its absence from the result shows the exclusion list
            // at work rather than the age ordering.
            var recording = Write("recording.mkv", now.AddDays(-4));

            var files = new ArchiveCleanerDirectoryHelper().GetFilesOrderedByLastWriteTime(_dir, new[] { recording });

            Assert.Equal(new[] { "oldest.mkv", "middle.mkv", "new.mkv" }, files.Select(f => f.Name).ToArray());
        }

        [Fact]
        public void FilesByAge_TakesOnlyFilesAtLeastThatOld()
        {
            var now = DateTime.Now;
            Write("old.mkv", now.AddDays(-3));
            Write("new.mkv", now.AddHours(-1));

            // With age 2, the file written three days ago qualifies and the one written an hour
            // ago does not.
            var files = new ArchiveCleanerDirectoryHelper().GetFilesByAge(_dir, 2);

            Assert.Equal(new[] { "old.mkv" }, files.Select(f => f.Name).ToArray());
        }

        [Fact]
        public void QueueHolder_Disposed_LeavesAnotherHoldersFilesQueued()
        {
            var file = new QueuedFile(new MarshalRecordFile(null) { Guid = Guid.NewGuid(), FilePath = Path.Combine(_dir, "a.mkv") });
            using (var holder = new ArchiveCleanerFileQueueHolder())
            {
                holder.Enqueue(file);

                // A second holder disposed at once must leave the first holder's queued file in
                // place.
                new ArchiveCleanerFileQueueHolder().Dispose();

                Assert.Equal(new IArchiveCleanerFile[] { file }, holder.Files);
            }
        }
    }
}
