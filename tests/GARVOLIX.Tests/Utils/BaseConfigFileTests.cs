/*
 * Writes app settings through a BaseConfigFile subclass into a fresh temp folder. It reads them
 * back through a new instance, so the values must come from the file.
 */
using System;
using System.IO;
using GARVOLIX.Utils.FileSystem;
using Xunit;

namespace GARVOLIX.Tests.Utils
{
    public class BaseConfigFileTests
    {
        private class TestConfigFile : BaseConfigFile
        {
            /// <summary>
            /// The folder starts empty, so Test.config does not exist when the first instance is
            /// built.
            /// </summary>
            public TestConfigFile(string folder) : base(GetPath(folder, "Test.config")) { }
        }

        [Fact]
        public void SettingsAreWrittenToTheFileAndReadBack()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            try
            {
                var config = new TestConfigFile(folder);
                Assert.Null(config.GetAppSetting("port"));
                // A missing key gives null as text and the given default as a number.
                Assert.Equal(300, config.GetAppSettingAsInt("port", 300));

                config.SetAppSetting("port", 8080);
                config.SetAppSetting("sound", true);
                // Setting port again replaces its entry instead of adding one.
                config.SetAppSetting("port", 8081);

                var reread = new TestConfigFile(folder);
                Assert.Equal(8081, reread.GetAppSettingAsInt("port", 300));
                Assert.True(reread.GetAppSettingAsBool("sound", false));
                // Counts the "<add " entries in the file; there are two, port and sound, so
                // rewriting port left no duplicate.
                Assert.Equal(2, File.ReadAllText(Path.Combine(folder, "Test.config")).Split(new[] { "<add " }, StringSplitOptions.None).Length - 1);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
