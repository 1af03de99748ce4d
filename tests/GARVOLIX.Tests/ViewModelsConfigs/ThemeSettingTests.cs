using System;
using GARVOLIX.TaskClient.Core.CustomConfigFile;
using GARVOLIX.TaskClient.Core.CustomConfigFile.Constants;
using GARVOLIX.ViewModels;
using GARVOLIX.ViewModels.Configs.ConfigClient;
using Xunit;

namespace GARVOLIX.Tests.ViewModelsConfigs
{
    /// <summary>
    /// The theme the operator's settings dialog saves is the one setting the player and web
    /// settings load their theme by.
    /// </summary>
    public class ThemeSettingTests
    {
        [Fact]
        public void ThemeSavedInTheOperatorSettingsIsTheOneThePlayerAndWebSettingsLoad()
        {
            var file = TestConfigFile.Get();
            var before = file.GetAppSetting(AppSettingConstants.ThemeName);
            try
            {
                var vm = new ConfigDisplayedThemeVm();
                vm.Initialization();
                vm.SelectedTheme = "LightGray";
                vm.Save();

                // The player's App loads Themes/<ThemeName>.xaml; web settings loads
                // Themes/<ApplicationThemeNameUser>.xaml.
                Assert.Equal("LightGray", file.GetAppSetting(AppSettingConstants.ThemeName));
                Assert.Equal("LightGray", ApplicationSettings.Instance.ApplicationThemeNameUser);
            }
            finally
            {
                file.SetAppSetting(AppSettingConstants.ThemeName, before);
            }
        }
    }
}
