using System;
using System.Collections.Generic;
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
        private class Builder : ArchivePackBuilderBase
        {
            public Builder() : base(null) { }

            public override string OutputDirectory { get { return "pack"; } }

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
            var chain = new Builder().Chain("a", "b", "c");

            Assert.Equal(2, chain.Count);
            Assert.Equal(new[] { "a", "b" }, chain[0].TempFiles);
            Assert.StartsWith(@"pack\", chain[0].File);
            Assert.Equal(new[] { chain[0].File, "c" }, chain[1].TempFiles);
            Assert.Equal("final.mpeg", chain[1].File);
            Assert.Equal("-i concat:\"\"a\"|\"b\"\" -codec copy " + chain[0].File, chain[0].Args);
        }

        [Fact]
        public void GetConcatChain_LessThanTwoFiles_Throws()
        {
            Assert.Throws<ArgumentException>(() => new Builder().Chain("a"));
        }
    }
}
