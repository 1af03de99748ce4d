/*
 * Picks the UI theme name stored in the application config file. Initialization fills Themes with
 * the ThemesNames enum names, selects the stored theme or Generic when none is set, and records
 * that as the baseline. CanSave is true when a non-null selection differs from the baseline, and
 * Save writes it to the config file and moves the baseline.
 */
using System;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.TaskClient.Core.CustomConfigFile;
using Constants = GARVOLIX.TaskClient.Core.CustomConfigFile.Constants;
using GARVOLIX.ViewModels.Configs.ConfigClient.Interfaces;
using GARVOLIX.ViewModels.Helpers;


namespace GARVOLIX.ViewModels.Configs.ConfigClient
{
	public class ConfigDisplayedThemeVm : ViewModelBase, IConfigDisplayedThemeVm
	{
		private string _oldTheme;

		private string _selectedTheme;

		private AsyncObservableCollection<string> _themes;

		public ConfigDisplayedThemeVm()
		{
			Themes = new AsyncObservableCollection<string>();
		}

		public AsyncObservableCollection<string> Themes
		{
			get { return _themes; }
			set
			{
				_themes = value;
				RaisePropertyChanged(() => Themes);
			}
		}

		public string SelectedTheme
		{
			get { return _selectedTheme; }
			set
			{
				// Skips notification when the same theme is set again; a null current value always
				// takes the new one.
				if (_selectedTheme != null && _selectedTheme.Equals(value)) return;

				_selectedTheme = value;
				RaisePropertyChanged(() => SelectedTheme);
			}
		}

		public bool CanSave
		{
			get { return CanSaveInternal(); }
		}

		public void Initialization()
		{
			LoadThemesList();
			// Must follow LoadThemesList and precede InitializeOldValues, so the baseline captures
			// the active theme.
			SelectedTheme = GetActiveTheme();
			InitializeOldValues();
		}

		public void Save()
		{
			SaveInternal();
		}

		private string GetActiveTheme()
		{
			var applicationTheme = ConfigFileDispatcher.Instance.ConfigFile.GetAppSetting(Constants.AppSettingConstants.ThemeName);
			return applicationTheme ?? ThemesNames.Generic.ToString();
		}

		private void LoadThemesList()
		{
			Themes = new AsyncObservableCollection<string>(Enum.GetNames(typeof(ThemesNames)));
		}

		private void InitializeOldValues()
		{
			_oldTheme = SelectedTheme;
		}

		private bool CanSaveInternal()
		{
		    if (SelectedTheme == null)
                return false;

		    return !Equals(SelectedTheme, _oldTheme);
		}

		private void SaveInternal()
		{
            if (SelectedTheme == null)
                return;

			ConfigFileDispatcher.Instance.ConfigFile.SetAppSetting(Constants.AppSettingConstants.ThemeName, SelectedTheme);
			InitializeOldValues();
		}
	}
}
