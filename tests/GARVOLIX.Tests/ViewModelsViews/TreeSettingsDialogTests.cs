using System;
using System.Collections.Generic;
using System.Windows.Input;
using GARVOLIX.Client.ConfigClient.ConfigSettings;
using GARVOLIX.Client.ConfigClient.ConfigSettings.Settings;
using GARVOLIX.Client.ConfigClient.ConfigSettings.Settings.ArchiveTreeSettings;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.ViewModels.TreeSettingsDialog;
using Xunit;

namespace GARVOLIX.Tests.ViewModelsViews
{
    /// <summary>
    /// The player's tree settings dialog (opened by the tree settings control of the archive tab):
    /// what Apply writes back to the settings and what closing the dialog drops.
    /// </summary>
    public class TreeSettingsDialogTests
    {
        private class SettingsSet : ISettingsSet
        {
            public readonly List<CustomSettingBase> All = new List<CustomSettingBase>();
            public readonly List<CustomSettingBase> Updated = new List<CustomSettingBase>();

            public event EventHandler<SettingsUpdatedEventArgs> SettingUpdated;

            public T GetSetting<T>() where T : CustomSettingBase
            {
                return All.Find(setting => setting is T) as T;
            }

            public void UpdateSetting(CustomSettingBase setting)
            {
                Updated.Add(setting);
            }
        }

        // Apply is offered only for a change it can store: a gap outside MinGapValue..MaxGapValue
        // alone leaves it off and is never written, even when another change is applied with it;
        // closing the dialog (RestorePrevSettings) then returns the gap to its stored value.
        [Fact]
        public void ApplyStoresOnlyValidChangesAndClosingDropsTheRest()
        {
            // The client's parameters (the gap's maximum) read the program's config file.
            TestConfigFile.Get();
            var settings = new SettingsSet();
            var gap = new RecordsMinimumGapValue(new MarshalCustomSetting { Value = "0" });
            var rtsp = new RtspAcceleratedPlayback(new MarshalCustomSetting { Value = "1" });
            settings.All.Add(new ChannelNameFormat(new MarshalCustomSetting { Value = "{0}" }));
            settings.All.Add(new TreeBuildingScenario(new MarshalCustomSetting { Value = "False" }));
            settings.All.Add(gap);
            settings.All.Add(rtsp);
            var vm = (ITreeSettingsDialogVm)Activator.CreateInstance(
                typeof(ITreeSettingsDialogVm).Assembly.GetType("GARVOLIX.ViewModels.TreeSettingsDialog.TreeSettingsDialogVm"), settings);
            var apply = (ICommand)vm.GetType().GetProperty("ApplyCommand").GetValue(vm);
            var gapCurrent = vm.GetType().GetProperty("RecordsMinimumGapValueCurrent");
            var applied = 0;
            vm.OnApply += (sender, e) => applied++;
            Assert.False(apply.CanExecute(null));

            gapCurrent.SetValue(vm, ClientParameters.MaximumGapBetweenRecordFilesInSequence + 1);
            Assert.False(apply.CanExecute(null));

            vm.RtspAcceleratedPlaybackValueCurrent = 4;
            apply.Execute(null);

            Assert.Equal(1, applied);
            Assert.Equal(new CustomSettingBase[] { rtsp }, settings.Updated);
            Assert.Equal(4, rtsp.TypedValue);
            Assert.Equal(0, gap.TypedValue);

            vm.RestorePrevSettings();
            Assert.Equal(0, gapCurrent.GetValue(vm));
            Assert.Equal(4, vm.RtspAcceleratedPlaybackValueCurrent);
            Assert.False(apply.CanExecute(null));
        }

        // Settings without a channel name format still open: Apply is offered once another setting changes.
        [Fact]
        public void ApplyWorksWithoutAChannelNameFormat()
        {
            TestConfigFile.Get();
            var settings = new SettingsSet();
            settings.All.Add(new RtspAcceleratedPlayback(new MarshalCustomSetting { Value = "1" }));
            var vm = (ITreeSettingsDialogVm)Activator.CreateInstance(
                typeof(ITreeSettingsDialogVm).Assembly.GetType("GARVOLIX.ViewModels.TreeSettingsDialog.TreeSettingsDialogVm"), settings);
            var apply = (ICommand)vm.GetType().GetProperty("ApplyCommand").GetValue(vm);

            Assert.False(apply.CanExecute(null));
            vm.RtspAcceleratedPlaybackValueCurrent = 4;
            Assert.True(apply.CanExecute(null));
        }
    }
}
