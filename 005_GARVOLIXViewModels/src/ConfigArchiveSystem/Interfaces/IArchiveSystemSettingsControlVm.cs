/*
 * Declares the contract for the archive settings screen. It groups the video archive, snapshot
 * archive and record modes child view models behind a selected tab index, an initialization step,
 * an initialized flag and a refresh.
 */
using GARVOLIX.ViewModels.ConfigArchiveSystem.SnapshotArchiveDialogs.Interfaces;

namespace GARVOLIX.ViewModels.ConfigArchiveSystem.Interfaces
{
	public interface IArchiveSystemSettingsControlVm
	{
		#region Props

		/// <summary>
		/// Индекс выделенной вкладки
		/// </summary>
		int SelectedIndex { get; set; }
		
		IVideoArchiveViewModel VideoArchiveViewModel { get; }
		
		ISnapshotArchiveViewModel SnapshotArchiveViewModel { get; }
		
		IRecordModesViewModel RecordModesViewModel { get; }

		#endregion

		#region Methods

		/// <summary>
		/// Начальная инициализация
		/// </summary>
		void Initialization();

        bool IsInitialized { get; }

	    void Refresh();
		#endregion
	}
}
