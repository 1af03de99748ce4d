using DevExpress.Xpf.Mvvm;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.ViewModels.Configs.ConfigClient.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigClient
{
	/// <summary>
	/// Collapsing of the window title and footer after a time without user input. The interval is
	/// stored in milliseconds and shown in seconds; a stored zero means collapsing is off.
	/// </summary>
	public class ConfigFullscreenVm : ViewModelBase, IConfigFullscreenVm
	{
		private bool _fullscreenEnabled;
		private int _inactivityInterval;

		public bool FullscreenEnabled
		{
			get { return _fullscreenEnabled; }
			set
			{
				_fullscreenEnabled = value;
				RaisePropertyChanged("FullscreenEnabled");
			}
		}

		/// <summary>
		/// Seconds without input before the window collapses.
		/// </summary>
		public int InactivityInterval
		{
			get { return _inactivityInterval; }
			set
			{
				_inactivityInterval = value;
				RaisePropertyChanged("InactivityInterval");
			}
		}

		/// <summary>
		/// Compared against the live stored value, like the other client settings.
		/// </summary>
		public bool CanSave
		{
			get { return ClientParameters.UserInactivityIntervalMs != GetIntervalMs(); }
		}

		public void Initialization()
		{
			var intervalMs = ClientParameters.UserInactivityIntervalMs;
			FullscreenEnabled = intervalMs != 0;
			InactivityInterval = intervalMs / 1000;
		}

		public void Save()
		{
			ClientParameters.SetUserInactivityIntervalMs(GetIntervalMs());
		}

		private int GetIntervalMs()
		{
			return FullscreenEnabled ? InactivityInterval * 1000 : 0;
		}
	}
}
