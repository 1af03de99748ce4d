using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.RecordModesArchiveDialogs.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.RecordModesArchiveDialogs
{
	/// <summary>
	/// ChannelsSelectDialog window VM.
	/// </summary>
	public class ChannelsSelectDialogWindowVm : IChannelsSelectDialogWindowVm
	{
		#region Constructors
		
		/// <summary>
		/// Default ctor.
		/// </summary>
		/// <param name="controlVm">Модель дилоговой формы.</param>
		public ChannelsSelectDialogWindowVm(IChannelsSelectDialogControlVm controlVm)
		{
			ChannelsSelectDialogControlVm = controlVm;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Window's title.
		/// </summary>
		public string Title
		{
			// Title is a resource string, so it follows the client's localization.
			get { return Resources.ChannelsSelectDialogWindowVm_CopyingChannelSchedule; }
		}

		/// <summary>
		/// Dialog's control VM.
		/// </summary>
		public IChannelsSelectDialogControlVm ChannelsSelectDialogControlVm { get; private set; }

		#endregion
	}
}
