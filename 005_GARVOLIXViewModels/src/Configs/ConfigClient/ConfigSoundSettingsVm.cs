/*
 * Edits whether sound plays from all cells. Initialization copies the stored flag, CanSave
 * compares the edited flag directly with the stored one rather than with a snapshot, and Save
 * writes it back.
 */
using DevExpress.Xpf.Mvvm;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.ViewModels.Configs.ConfigClient.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigClient
{
	public class ConfigSoundSettingsVm : ViewModelBase, IConfigSoundSettingsVm
	{
		private bool _isSoundFromAllCells;

		public bool IsSoundFromAllCells
		{
			get { return _isSoundFromAllCells; }
			set
			{
				_isSoundFromAllCells = value;
				RaisePropertyChanged();
			}
		}

		public bool CanSave
		{
			get { return ClientParameters.IsSoundFromAllCells != IsSoundFromAllCells; }
		}

		public void Initialization()
		{
			IsSoundFromAllCells = ClientParameters.IsSoundFromAllCells;
		}

		public void Save()
		{
			ClientParameters.SetIsSoundFromAllCells(IsSoundFromAllCells);
		}
	}
}
