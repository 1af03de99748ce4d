/*
 * Declares the view model for one record folder. It wraps a clRecordFolder with its path, selected
 * channels and a relocation command. It exposes drive and archive space figures in gigabytes, next
 * to ArchiveSpace and UsedArchiveSpace without the InGb suffix, a saved archive space and a
 * temporary override. RaiseFieldsPropertyChanged and InitializeSpaceOnDisk let callers refresh
 * those figures.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.ArchiveSystemSettings;
using GARVOLIX.Client.Device;

namespace GARVOLIX.ViewModels.ConfigArchiveSystem.Interfaces
{
	public interface IRecordFolderVm
	{
		clRecordFolder RecordFolder { get; }

		ObservableCollection<clChannel> SelectedChannels { get; }

		DelegateCommand RelocationCommand { get; }
        string DevicesCount { get; set; }
        int RecordedChannelsCount { get; set; }
		string Path { get; set; }
		long TotalDriveSpaceInGb { get; }
		long UsedDriveSpaceInGb { get; }
		long ArchiveSpaceInGb { get; set; }
		long FreeArchiveSpaceInGb { get; }
		long ArchiveSpace { get; set; }
		long UsedArchiveSpaceInGb { get; }
		long UsedArchiveSpace { get; }
		long FreeDriveSpaceInGb { get; }
		long SavedArchiveSpace { get; set; }
		bool IsTemporarilyChangedArchiveSpace { get; set; }
		long TemporarilyArchiveSpace { get; set; }
		List<clChannel> SavedChannels { get; set; }

		void RaiseFieldsPropertyChanged();
		bool IsAvailableForChanges { get; }
		void InitializeSpaceOnDisk();
	}
}
