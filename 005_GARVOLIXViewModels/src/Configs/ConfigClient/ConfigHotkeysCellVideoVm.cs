/*
 * Chooses two keyboard hotkeys for video cells, one for recording and one for screenshots, from
 * the HotKeysForCellVideo enum names kept in the application config file. Each selection setter
 * rebuilds the other list without the chosen key, so the lists never offer the same key to both.
 * Initialization snapshots the selections as a baseline and CanSave compares against it. Save
 * writes both settings, moves the baseline and raises OnVideoPanelSettingHotkeysChanged.
 */
using System;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.TaskClient.Core.CustomConfigFile;
using Constants = GARVOLIX.TaskClient.Core.CustomConfigFile.Constants;
using GARVOLIX.ViewModels.Configs.ConfigClient.Interfaces;
using GARVOLIX.ViewModels.Helpers;


namespace GARVOLIX.ViewModels.Configs.ConfigClient
{
	public class ConfigHotkeysCellVideoVm : ViewModelBase, IConfigHotkeysCellVideoVm
	{
        /// <summary>
        /// Raised after a completed Save so listeners can pick up the new hotkeys.
        /// </summary>
        public event EventHandler OnVideoPanelSettingHotkeysChanged;

		private string _oldHotKeysForRecord;

		private string _oldHotKeysForScreenshot;

		private string _selectedHotKeysForRecord;

		private string _selectedHotKeysForForScreenshot;

		private AsyncObservableCollection<string> _hotKeysForRecord;

		private AsyncObservableCollection<string> _hotKeysForScreenshot;

		/// <summary>
		/// Order matters: setting the record key rebuilds the screenshot list without it, then
		/// setting the screenshot key rebuilds the record list without that key. Example with empty
		/// settings: record becomes Space, the screenshot list lacks Space, screenshot becomes
		/// LeftShift, and the record list lacks LeftShift. The baseline is not taken here, only in
		/// Initialization.
		/// </summary>
		public ConfigHotkeysCellVideoVm()
		{
			Load();
			SelectedHotKeysForRecord = GetActiveHotKeysForRecord();
			SelectedHotKeysForScreenshot = GetActiveHotKeysForScreenshot();
		}

		public AsyncObservableCollection<string> HotKeysForRecord
		{
			get { return _hotKeysForRecord; }
			set
			{
				_hotKeysForRecord = value;
				RaisePropertyChanged(() => HotKeysForRecord);
			}
		}

		public AsyncObservableCollection<string> HotKeysForScreenshot
		{
			get { return _hotKeysForScreenshot; }
			set
			{
				_hotKeysForScreenshot = value;
				RaisePropertyChanged(() => HotKeysForScreenshot);
			}
		}

		public string SelectedHotKeysForRecord
		{
			get { return _selectedHotKeysForRecord; }
			set
			{
				_selectedHotKeysForRecord = value;
				RaisePropertyChanged(() => SelectedHotKeysForRecord);

				// A new collection replaces the old one on each change, so views bound to
				// HotKeysForScreenshot get every enum name except the record key.
				HotKeysForScreenshot = new AsyncObservableCollection<string>(Enum.GetNames(typeof(HotKeysForCellVideo)));
				HotKeysForScreenshot.Remove(_selectedHotKeysForRecord);
			}
		}

		public string SelectedHotKeysForScreenshot
		{
			get { return _selectedHotKeysForForScreenshot; }
			set
			{
				_selectedHotKeysForForScreenshot = value;
				RaisePropertyChanged(() => SelectedHotKeysForScreenshot);

				HotKeysForRecord = new AsyncObservableCollection<string>(Enum.GetNames(typeof(HotKeysForCellVideo)));
				HotKeysForRecord.Remove(_selectedHotKeysForForScreenshot);
			}
		}

		public bool CanSave
		{
			get { return CanSaveInternal(); }
		}

		public void Initialization()
		{
			InitializeOldValues();
		}

		public void Save()
		{
			SaveInternal();
		}

		private string GetActiveHotKeysForRecord()
		{
			var hotKeyForRecord = ConfigFileDispatcher.Instance.ConfigFile.GetAppSetting(Constants.AppSettingConstants.HotKeyForRecord);
			// An empty or missing setting falls back to Space.
			return string.IsNullOrEmpty(hotKeyForRecord) ? HotKeysForCellVideo.Space.ToString() : hotKeyForRecord;
		}

		private string GetActiveHotKeysForScreenshot()
		{
			var hotKeyForScreenshot = ConfigFileDispatcher.Instance.ConfigFile.GetAppSetting(Constants.AppSettingConstants.HotKeyForScreenshot);
			// An empty or missing setting falls back to LeftShift.
			return string.IsNullOrEmpty(hotKeyForScreenshot) ? HotKeysForCellVideo.LeftShift.ToString() : hotKeyForScreenshot;
		}

		private void Load()
		{
			HotKeysForRecord = new AsyncObservableCollection<string>(Enum.GetNames(typeof(HotKeysForCellVideo)));
			HotKeysForScreenshot = new AsyncObservableCollection<string>(Enum.GetNames(typeof(HotKeysForCellVideo)));
		}

		private void InitializeOldValues()
		{
			_oldHotKeysForRecord = SelectedHotKeysForRecord;
			_oldHotKeysForScreenshot = SelectedHotKeysForScreenshot;
		}

		private bool CanSaveInternal()
		{
            if (SelectedHotKeysForRecord == null || SelectedHotKeysForScreenshot == null)
                return false;

		    // True when either key differs from the baseline taken by Initialization or by the
		    // last Save.
		    return !Equals(SelectedHotKeysForRecord, _oldHotKeysForRecord) || !Equals(SelectedHotKeysForScreenshot, _oldHotKeysForScreenshot);
		}

		private void SaveInternal()
		{
			// Nothing is written unless both keys are set.
			if (string.IsNullOrEmpty(SelectedHotKeysForRecord) || string.IsNullOrEmpty(SelectedHotKeysForScreenshot))
				return;

			ConfigFileDispatcher.Instance.ConfigFile.SetAppSetting(Constants.AppSettingConstants.HotKeyForRecord, SelectedHotKeysForRecord);
			ConfigFileDispatcher.Instance.ConfigFile.SetAppSetting(Constants.AppSettingConstants.HotKeyForScreenshot, SelectedHotKeysForScreenshot);
			InitializeOldValues();
		    if (OnVideoPanelSettingHotkeysChanged != null)
		    {
		        OnVideoPanelSettingHotkeysChanged.Invoke(this, EventArgs.Empty);
		    }
		}
	}
}
