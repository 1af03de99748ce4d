/*
 * Window-level view model for the channel-selection dialog: it holds the control view model given
 * at construction and a fixed window title.
 */
using GARVOLIX.ViewModels.ConfigArchiveSystem.RecordModesArchiveDialogs.Interfaces;

namespace GARVOLIX.ViewModels.ConfigArchiveSystem.RecordModesArchiveDialogs
{
	public class ChannelsSelectDialogWindowVm : IChannelsSelectDialogWindowVm
	{
		public ChannelsSelectDialogWindowVm(IChannelsSelectDialogControlVm controlVm)
		{
			ChannelsSelectDialogControlVm = controlVm;
		}

		public string Title
		{
			get { return "Копирование расписания канала"; }
		}

		public IChannelsSelectDialogControlVm ChannelsSelectDialogControlVm { get; private set; }
	}
}
