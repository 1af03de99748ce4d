/*
 * Drives ArchivePackBuilderBase through a test subclass that exposes its protected file-naming and
 * concat-chain methods. Three files give two ffmpeg steps, and the first step writes a temporary
 * file under the output directory. A name already taken gets a different one, and a single file
 * throws ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using GARVOLIX.MarshalObjects.Marshal.Export;
using GARVOLIX.TaskServer.BusinessLogic.Archive.ArchivePackBuilder;
using Xunit;

namespace GARVOLIX.Tests.TaskServerBusinessLogic
{
    // Export joins its files pairwise with ffmpeg's concat protocol: a+b into a temporary file,
    // that file + c into the final one; fewer than two files is an error.
    public class ArchiveConcatChainTests
    {
        /// <summary>
        /// Overrides only the output directory. Abstract members the tests never reach throw
        /// NotSupportedException.
        /// </summary>
        private class Builder : ArchivePackBuilderBase
        {
            private readonly string _outputDirectory = "pack";

            /// <summary>
            /// No pack info is passed here, so this form is only used by the concat-chain tests.
            /// </summary>
            public Builder() : base(null) { }

            public Builder(MarshalPackInfoBase packInfo, string outputDirectory) : base(packInfo)
            {
                _outputDirectory = outputDirectory;
            }

            public override string OutputDirectory { get { return _outputDirectory; } }

            public string FileIn(string subPath)
            {
                // Only the chosen file name matters here, so the other arguments are null and
                // DateTime.MinValue.
                return GetFileName(subPath, null, DateTime.MinValue, DateTime.MinValue);
            }

            public List<FFmpegArgument> Chain(params string[] files)
            {
                // The last step always writes "final.mpeg".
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
            var chain = new Builder().Chain("a", "b", "c");

            Assert.Equal(2, chain.Count);
            Assert.Equal(new[] { "a", "b" }, chain[0].TempFiles);
            // The intermediate file lies under OutputDirectory, so its path starts with "pack\".
            Assert.StartsWith(@"pack\", chain[0].File);
            Assert.Equal(new[] { chain[0].File, "c" }, chain[1].TempFiles);
            Assert.Equal("final.mpeg", chain[1].File);
            // The files are quoted inside the concat list, the list itself is quoted, and the
            // streams are copied without re-encoding.
            Assert.Equal("-i concat:\"\"a\"|\"b\"\" -codec copy \"" + chain[0].File + "\"", chain[0].Args);
        }

        // With "create a new file if it exists" on, a name already taken in the target sub-folder gets a number.
        [Fact]
        public void FileName_TakenInTheSubFolder_GetsANewName()
        {
            // A unique folder containing "sub", deleted in the finally block even if an assertion
            // fails.
            var folder = Path.Combine(Path.GetTempPath(), "garvolix-pack-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            try
            {
                var builder = new Builder(new MarshalLocalPackInfo { FileName = "clip.mkv", CreateNewFileIfExist = true }, folder);
                var first = builder.FileIn("sub");
                // Creates an empty file at the first name so the next call finds it taken.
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
            // One file cannot form a pair, so the chain throws ArgumentException.
            Assert.Throws<ArgumentException>(() => new Builder().Chain("a"));
        }
    }
}
