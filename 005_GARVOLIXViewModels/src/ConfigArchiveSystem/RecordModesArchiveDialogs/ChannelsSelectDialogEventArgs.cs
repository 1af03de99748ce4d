/*
 * Event data that hands the channel-selection dialog's window view model to the event's handlers.
 */
using System;
using GARVOLIX.ViewModels.ConfigArchiveSystem.RecordModesArchiveDialogs.Interfaces;

namespace GARVOLIX.ViewModels.ConfigArchiveSystem.RecordModesArchiveDialogs
{
	public class ChannelsSelectDialogEventArgs : EventArgs
	{
		public IChannelsSelectDialogWindowVm WindowVm { get; private set; }

		public ChannelsSelectDialogEventArgs(IChannelsSelectDialogWindowVm windowVm) : base()
		{
			WindowVm = windowVm;
		}
	}
}
