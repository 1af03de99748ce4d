/*
 * Exercises the client's per-program config files in a temp folder that is made for each test and
 * deleted with its contents on Dispose. Each program writes to its own file name in the given
 * folder. Values are read back through fresh config objects, so they cannot have come from the
 * object that set them.
 */
using System;
using System.IO;
using GARVOLIX.TaskClient.Core.CustomConfigFile;
using GARVOLIX.TaskClient.Core.CustomConfigFile.Constants;
using GARVOLIX.TaskClient.Core.VideoCellConfiguration;
using GARVOLIX.Utils.FileSystem;
using Xunit;

namespace GARVOLIX.Tests.TaskClient
{
    public class ConfigFileTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "garvolix-clientcore-" + Guid.NewGuid().ToString("N"));

        public ConfigFileTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Theory]
        [InlineData("operator", "GARVOLIX.Operator.config")]
        [InlineData("player", "GARVOLIX.Player.config")]
        [InlineData("websettings", "GARVOLIX.WebSettings.config")]
        public void AppSettingIsKeptInTheProgramsOwnFile(string program, string fileName)
        {
            // Makes a new config object on every call, so each read below goes through a different
            // instance from the one that wrote.
            Func<BaseConfigFile> open = () => program == "operator" ? new OperatorConfigFile(_folder)
                : program == "player" ? (BaseConfigFile)new PlayerConfigFile(_folder) : new WebSettingsConfigFile(_folder);

            open().SetAppSetting(AppSettingConstants.SystemConfigServerList, "net.tcp://srv-a:8000");

            Assert.True(File.Exists(Path.Combine(_folder, fileName)));
            Assert.Equal("net.tcp://srv-a:8000", open().GetAppSetting(AppSettingConstants.SystemConfigServerList));
            // FastExportBaseOffset is never set here, so the supplied default of 300 comes back.
            Assert.Equal(300, open().GetAppSettingAsInt(AppSettingConstants.FastExportBaseOffset, 300));
        }

        [Fact]
        public void VideoCellSectionIsWrittenAndReadBack()
        {
            var file = new OperatorConfigFile(_folder);
            // On a file without this section yet, the defaults come back, with Codec.Show true.
            var section = file.GetSection<VideoCellConfigurationSection>("videoCellConfiguration");
            Assert.True(section.TopPanel.Codec.Show);

            section.TopPanel.Show = false;
            section.TopPanel.Codec.Show = false;
            file.Save(section, "videoCellConfiguration");
            // An app setting written after the section is saved must leave the saved section
            // intact; Bitrate.Show, never touched, keeps its default true.
            file.SetAppSetting(AppSettingConstants.ThemeName, "Dark");

            var read = new OperatorConfigFile(_folder).GetSection<VideoCellConfigurationSection>("videoCellConfiguration");
            Assert.False(read.TopPanel.Show);
            Assert.False(read.TopPanel.Codec.Show);
            Assert.True(read.TopPanel.Bitrate.Show);
            Assert.Equal("Dark", new OperatorConfigFile(_folder).GetAppSetting(AppSettingConstants.ThemeName));
        }
    }
}
