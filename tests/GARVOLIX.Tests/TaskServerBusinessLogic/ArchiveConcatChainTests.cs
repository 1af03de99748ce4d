/*
 * Tests of the archive pack builders. A small subclass of ArchivePackBuilderBase gives the tests
 * access to GetFileName and GetConcatChain. A subclass of LocalArchivePackingBuilderSimple sends
 * its output to a temporary folder so that GenerateArguments can run on one event. The tests cover
 * the chain of ffmpeg arguments for three inputs, the error for a single input, the renaming of a
 * taken file name, and the naming of an event that has no stop time. Each test that touches disk
 * makes a uniquely named temporary folder and deletes it in finally, even when an assertion fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Export;
using GARVOLIX.TaskServer.BusinessLogic.Archive.ArchivePackBuilder;
using GARVOLIX.TaskServer.BusinessLogic.EntitySystemPerimeter;
using GARVOLIX.TaskServer.Core;
using Xunit;

namespace GARVOLIX.Tests.TaskServerBusinessLogic
{
    // Export joins its files pairwise with ffmpeg's concat protocol: a+b into a temporary file,
    // that file + c into the final one; fewer than two files is an error. The local builder cuts
    // an event out of its record files.
    public class ArchiveConcatChainTests
    {
        /// <summary>
        /// The parameterless constructor passes null pack info and keeps the relative output folder
        /// "pack". The concat test expects temporary files under that folder. The abstract members
        /// these tests do not use throw NotSupportedException, so an unexpected call fails the test
        /// instead of passing silently.
        /// </summary>
        private class Builder : ArchivePackBuilderBase
        {
            /// <summary>
            /// Used by the parameterless constructor;
            /// GetConcatChain_JoinsPairwiseThroughTemporaryFiles expects the temporary file path to
            /// start with "pack\".
            /// </summary>
            private readonly string _outputDirectory = "pack";

            public Builder() : base(null) { }

            public Builder(MarshalPackInfoBase packInfo, string outputDirectory) : base(packInfo)
            {
                _outputDirectory = outputDirectory;
            }

            public override string OutputDirectory { get { return _outputDirectory; } }

            /// <summary>
            /// Passes null and DateTime.MinValue for the remaining arguments. The test only checks
            /// that two results differ, so how those arguments shape the name is not checked here.
            /// </summary>
            public string FileIn(string subPath)
            {
                return GetFileName(subPath, null, DateTime.MinValue, DateTime.MinValue);
            }

            /// <summary>
            /// ToList enumerates the chain at once. An exception raised while the chain is produced
            /// therefore surfaces inside this call, which keeps it inside Assert.Throws even if the
            /// chain is built lazily.
            /// </summary>
            public List<FFmpegArgument> Chain(params string[] files)
            {
                return GetConcatChain(files.ToList(), "final.mpeg").ToList();
            }

            public override void CheckStart() { }
            public override IEnumerable<FFmpegArgument> GenerateArguments(CancellationTokenSource cancellationTokenSource) { throw new NotSupportedException(); }
            public override int GetCountFragments() { throw new NotSupportedException(); }
            public override List<MarshalPackFragment> GetFragments() { throw new NotSupportedException(); }
            public override List<string> GetTempFiles() { throw new NotSupportedException(); }
        }

        [Fact]
        public void GetConcatChain_JoinsPairwiseThroughTemporaryFiles()
        {
            // Three inputs give two steps: "a" and "b" go into a temporary file under "pack", then
            // that file and "c" go into "final.mpeg".
            var chain = new Builder().Chain("a", "b", "c");

            Assert.Equal(2, chain.Count);
            Assert.Equal(new[] { "a", "b" }, chain[0].TempFiles);
            Assert.StartsWith(@"pack\", chain[0].File);
            Assert.Equal(new[] { chain[0].File, "c" }, chain[1].TempFiles);
            Assert.Equal("final.mpeg", chain[1].File);
            // Each input is quoted and joined by "|", and the whole list is quoted again. "-codec
            // copy" joins the inputs without re-encoding, and the output path is quoted.
            Assert.Equal("-i concat:\"\"a\"|\"b\"\" -codec copy \"" + chain[0].File + "\"", chain[0].Args);
        }

        // With "create a new file if it exists" on, a name already taken in the target sub-folder gets a number.
        [Fact]
        public void FileName_TakenInTheSubFolder_GetsANewName()
        {
            // The "N" format gives 32 hex digits without dashes, so parallel or repeated runs
            // never share a folder.
            var folder = Path.Combine(Path.GetTempPath(), "garvolix-pack-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            try
            {
                var builder = new Builder(new MarshalLocalPackInfo { FileName = "clip.mkv", CreateNewFileIfExist = true }, folder);
                var first = builder.FileIn("sub");
                // An empty file at the first name marks that name as taken, so the next call with
                // the same sub-folder must return a different path.
                File.WriteAllText(first, "");

                Assert.NotEqual(first, builder.FileIn("sub"));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void GetConcatChain_LessThanTwoFiles_Throws()
        {
            Assert.Throws<ArgumentException>(() => new Builder().Chain("a"));
        }

        /// <summary>
        /// Only the output folder is redirected; everything else comes from the local builder under
        /// test.
        /// </summary>
        private class LocalBuilder : LocalArchivePackingBuilderSimple
        {
            private readonly string _outputDirectory;

            public LocalBuilder(MarshalLocalPackInfo packInfo, string outputDirectory) : base(packInfo)
            {
                _outputDirectory = outputDirectory;
            }

            public override string OutputDirectory { get { return _outputDirectory; } }
        }

        // An event still being recorded has no stop time: it is exported to the end of its finished record files,
        // and the file is named up to there.
        [Fact]
        public void LocalExport_OfAnEventWithNoStopTimeYet_EndsWithItsFinishedRecordFiles()
        {
            ServerNodeParameters.Instance.InitializeFromConfigFile(false);
            var folder = Path.Combine(Path.GetTempPath(), "garvolix-pack-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                var channel = new MarshalChannel { Guid = Guid.NewGuid(), Name = "ch1", CoupledDevice = new MarshalDevice(null) { Name = "cam", RtspEnabled = true, Vendor = MarshalVendor.Dahua } };
                // The fake returns this channel for any arguments. Its device name "cam" and
                // channel name "ch1" become the prefix of the exported file name.
                TestServer.Instance.Fake<ISystemPerimeter>(TestServer.Call("GetChannel", args => channel));
                var start = new DateTime(2024, 3, 5, 10, 0, 0);
                var file = Path.Combine(folder, "1.mkv");
                File.WriteAllText(file, "");
                // The event starts ten seconds into the first record file and is given no
                // StopTime.
                var archiveEvent = new MarshalArchiveEvent(new MarshalConfigServer()) { ChannelGuid = channel.Guid, StartTime = start.AddSeconds(10) };
                archiveEvent.RecordFiles.Add(new MarshalRecordFile(new MarshalConfigServer()) { ChannelGuid = channel.Guid, FilePath = file, StartRecord = start, StopRecord = start.AddMinutes(1) });
                // This second record file has no StopRecord, so it is still being written. Both
                // record files point at the same empty file on disk.
                archiveEvent.RecordFiles.Add(new MarshalRecordFile(new MarshalConfigServer()) { ChannelGuid = channel.Guid, FilePath = file, StartRecord = start.AddMinutes(1) });
                var builder = new LocalBuilder(new MarshalLocalPackInfo { ArchiveEvents = new List<MarshalArchiveEvent> { archiveEvent } }, folder);

                // A single event yields exactly one ffmpeg argument; no cancellation source is
                // passed.
                var argument = Assert.Single(builder.GenerateArguments(null));

                Assert.DoesNotContain("-t ", argument.Args);
                // The name is the device, the channel, then start and end as
                // day.month.year_hour-minute-second. The start is 10-00-10, the event start. The
                // end is 10-01-00, the StopRecord of the first file, which is the last finished
                // file.
                Assert.Contains("cam_ch1_05.03.2024_10-00-10_05.03.2024_10-01-00", argument.File);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
