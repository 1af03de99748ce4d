/*
 * Declares the client settings view model. It combines the video cell, stream and auto-login
 * sections, each with its own Save and CanSave, under one asynchronous SaveCommand.
 */
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.ProgressCommands;

namespace GARVOLIX.ViewModels.Configs.ConfigClient
{
	public interface IConfigClientVm
	{
		#region Props

		IConfigCellVideoVm ConfigCellVideoVm { get; }

		IConfigStreamSettingsVm ConfigStreamSettingsVm { get; }

		IConfigAutoLoginVm ConfigAutoLoginVm { get; }

		#endregion

		#region Commands

		AsyncProgressCommand SaveCommand { get; }
		
		#endregion

		#region Methods

		void Initialization();

		#endregion
	}
}
