using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace GARVOLIX.Tests.InstallScripts
{
    public class ScriptFilesManagerTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "garvolix-scripts-" + Guid.NewGuid());

        public ScriptFilesManagerTests()
        {
            foreach (var version in new[] { "2.0.0", "1.0.0", "1.1.0" })
            {
                Directory.CreateDirectory(Path.Combine(_root, version));
                File.WriteAllText(Path.Combine(_root, version, "02.sql"), "");
                File.WriteAllText(Path.Combine(_root, version, "01.sql"), "");
            }
        }

        public void Dispose()
        {
            Directory.Delete(_root, true);
        }

        private SortedList<string, IList<string>> GetFiles(string version)
        {
            var type = Assembly.Load("GARVOLIX.InstallScripts").GetType("GARVOLIX.InstallScripts.Utils.ScriptFilesManager");
            var method = type.GetMethod("GetFiles", BindingFlags.NonPublic | BindingFlags.Static, null,
                new[] { typeof(string), typeof(string) }, null);
            return (SortedList<string, IList<string>>)method.Invoke(null, new object[] { _root, version });
        }

        [Theory]
        [InlineData("1.1.0", "1.1.0 2.0.0")]
        [InlineData("2.0.0", "2.0.0")]
        [InlineData("0.0.0", "1.0.0 1.1.0 2.0.0")]
        [InlineData("", "1.0.0 1.1.0 2.0.0")]
        public void FoldersRunInOrderFromTheCurrentVersion(string version, string expected)
        {
            Assert.Equal(expected, string.Join(" ", GetFiles(version).Keys));
        }

        [Fact]
        public void ScriptsOfAFolderRunInNameOrder()
        {
            var scripts = GetFiles("2.0.0")["2.0.0"];
            Assert.Equal(new[] { "01.sql", "02.sql" }, scripts.Select(Path.GetFileName));
        }
    }
}
