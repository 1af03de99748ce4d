using System;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.RecordModesArchiveDialogs.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.RecordModesArchiveDialogs
{
	/// <summary>
	/// ChannelsSelectDialog arguments.
	/// </summary>
	public class ChannelsSelectDialogEventArgs : EventArgs
	{
		/// <summary>
		/// Dialog window VM.
		/// </summary>
		public IChannelsSelectDialogWindowVm WindowVm { get; private set; }

		/// <summary>
		/// Ctor.
		/// </summary>
		/// <param name="windowVm">Dialog window VM.</param>
		public ChannelsSelectDialogEventArgs(IChannelsSelectDialogWindowVm windowVm)
		{
			// Carries the window model so a handler can show the dialog and read the chosen
			// channels afterwards.
			WindowVm = windowVm;
		}
	}
}
